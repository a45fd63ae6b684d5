/*
 * Relays a button press to every client. The local call goes to the server as a ServerRpc that any
 * client may send, and the server rebroadcasts a ClientRpc that unlocks demoGlass on each machine.
 */
using HurricaneVR.TechDemo.Scripts;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Assets
{
    public class NetworkButtonScript : NetworkBehaviour
    {
        public DemoGlassRotate demoGlass;

        public void ButtonActivated()
        {
            ButtonActivatedServerRpc();
        }

        [ServerRpc(RequireOwnership = false)]
        public void ButtonActivatedServerRpc()
        {
            // Drops the press when no network session is running.
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            ButtonActivatedClientClientRpc();
        }

        [ClientRpc]
        public void ButtonActivatedClientClientRpc()
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            demoGlass.Unlock();
        }
    }
}
