using HurricaneVR.Framework.Core;
using HurricaneVR.Framework.Core.Grabbers;
using Unity.Netcode;

namespace MultiplayerKitForHVR.General
{
    /// <summary>
    /// Hands a grabbable to the client that takes it and back to the server when it is let go;
    /// InUse tells every peer that someone holds it.
    /// </summary>
    public class NetworkChangeOwnership : NetworkBehaviour
    {
        public NetworkVariable<bool> InUse = new NetworkVariable<bool>(false);

        private void Awake()
        {
            HVRGrabbable grabbable = GetComponent<HVRGrabbable>();
            if (grabbable)
            {
                grabbable.Grabbed.AddListener((HVRGrabberBase grabber, HVRGrabbable grabbed) => SetOwnership());
                grabbable.Released.AddListener((HVRGrabberBase grabber, HVRGrabbable released) => ResetOwnership());
            }
        }

        public void SetOwnership()
        {
            SetOwnershipServerRpc(NetworkManager.LocalClientId);
        }

        public void ResetOwnership()
        {
            ResetOwnershipServerRpc();
        }

        [ServerRpc(RequireOwnership = false)]
        private void SetOwnershipServerRpc(ulong clientId)
        {
            NetworkObject.ChangeOwnership(clientId);
            InUse.Value = true;
        }

        [ServerRpc(RequireOwnership = false)]
        private void ResetOwnershipServerRpc()
        {
            NetworkObject.ChangeOwnership(NetworkManager.ServerClientId);
            InUse.Value = false;
        }
    }
}
