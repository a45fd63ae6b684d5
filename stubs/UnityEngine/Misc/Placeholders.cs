// Stand-ins for UnityEngine namespaces the game's files import but whose types it does not use
// (the Unity engine is not on this machine): one inert type in each so the imports compile.
namespace UnityEngine.Video
{
    /// <summary>Placeholder: plays nothing.</summary>
    public sealed class VideoPlayer : Behaviour { }
}

namespace UnityEngine.AI
{
    /// <summary>Placeholder: navigates nowhere.</summary>
    public sealed class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.UIElements
{
    /// <summary>Placeholder: shows no UI Toolkit document.</summary>
    public sealed class UIDocument : MonoBehaviour { }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Placeholder: no social platform here.</summary>
    public interface ISocialPlatform { }
}
