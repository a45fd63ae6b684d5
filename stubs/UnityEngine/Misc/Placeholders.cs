// Stand-ins for UnityEngine namespaces the game's files import but whose types it does not use
// (the Unity engine is not on this machine): one inert type in each so the imports compile.
namespace UnityEngine.Video { public sealed class VideoPlayer : Behaviour { } }
namespace UnityEngine.AI { public sealed class NavMeshAgent : Behaviour { } }
namespace UnityEngine.UIElements { public sealed class UIDocument : MonoBehaviour { } }
namespace UnityEngine.SocialPlatforms { public interface ISocialPlatform { } }
