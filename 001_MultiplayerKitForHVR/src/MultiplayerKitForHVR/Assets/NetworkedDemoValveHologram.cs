using MultiplayerKitForHVR;
using Unity.Netcode;
using UnityEngine;


namespace MultiplayerKitForHVR.Assets
{
    public class NetworkedDemoValveHologram : NetworkBehaviour
    {

        public override void OnDestroy()
        {
            DestroyServerRpc();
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
