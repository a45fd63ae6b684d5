// Stand-in for Unity's Netcode for GameObjects components (Unity.Netcode.Components
// NetworkTransform); not the real package. In one process there is nothing to synchronise, so it
// only answers who has authority over the transform.
namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        public bool Interpolate = true;

        protected virtual bool OnIsServerAuthoritative() => true;
        public bool IsServerAuthoritative() => OnIsServerAuthoritative();
    }
}
