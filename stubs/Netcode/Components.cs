// Stand-in for Unity's Netcode for GameObjects components (Unity.Netcode.Components
// NetworkTransform); not the real package. In one process there is nothing to synchronise, so it
// only answers who has authority over the transform.
using UnityEngine;

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        public bool SyncPositionX = true, SyncPositionY = true, SyncPositionZ = true;
        public bool SyncRotAngleX = true, SyncRotAngleY = true, SyncRotAngleZ = true;
        public bool SyncScaleX = true, SyncScaleY = true, SyncScaleZ = true;
        public bool InLocalSpace;
        public bool Interpolate = true;

        protected virtual bool OnIsServerAuthoritative() => true;
        public bool IsServerAuthoritative() => OnIsServerAuthoritative();
        public bool CanCommitToTransform => IsServerAuthoritative() ? IsServer : IsOwner;
    }
}
