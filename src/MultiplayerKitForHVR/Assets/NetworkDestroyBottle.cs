/*
 * Destroys a bottle on every client. A local call asks the server without needing ownership, and
 * the server tells each client to break its own copy.
 */
using HurricaneVR.Framework.Components;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Assets
{
    public class NetworkDestroyBottle : NetworkBehaviour
    {
        public void DestroyBottle()
        {
            DestroyBottleServerRpc();
        }

        [ServerRpc(RequireOwnership = false)]
        public void DestroyBottleServerRpc()
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            DestroyBottleClientClientRpc();
        }

        [ClientRpc]
        public void DestroyBottleClientClientRpc()
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            // Needs an HVRDestructible on the same GameObject.
            GetComponent<HVRDestructible>().Destroy();
        }
    }
}
