using MultiplayerKitForHVR;
using Unity.Netcode;
using UnityEngine;


namespace MultiplayerKitForHVR.Assets
{
    public class NetworkedDemoValveHologram : NetworkBehaviour
    {

        public override void OnDestroy()
        {
            // Only a spawned hologram asks the server to remove it; one despawned already is gone.
            if (IsSpawned)
                DestroyServerRpc();
            base.OnDestroy();
        }

        [ServerRpc(RequireOwnership = false)]
        void DestroyServerRpc()
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }

            if (null != gameObject)
                Destroy(gameObject);
        }
    }
}
