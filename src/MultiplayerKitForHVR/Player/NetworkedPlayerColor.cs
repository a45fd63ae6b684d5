/*
 * Colours every renderer under a player object by its owner's client id, using playerColors as a
 * lookup and falling back to a random colour past its end. ChangeColorServerRpc lets any client
 * ask the server to rebroadcast a palette index. The server drops indexes outside the array, and
 * every peer applies the rest through the client RPC.
 */
using System;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Player
{
    public class NetworkedPlayerColor : NetworkBehaviour
    {
        public Color[] playerColors;

        public override void OnNetworkSpawn()
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < renderers.Length; i++)
            {
                if (null != renderers[i])
                {
                    // Client id 0 takes playerColors[0]. With four colours, id 4 and up get a
                    // random colour, which can differ between peers since each picks its own.
                    if (OwnerClientId < (ulong) playerColors.Length)
                    {
                        renderers[i].material.color = playerColors[OwnerClientId];
                    }
                    else
                    {
                        renderers[i].material.color = UnityEngine.Random.ColorHSV();
                    }
                }
            }
        }

        [ServerRpc(RequireOwnership = false)]
        public void ChangeColorServerRpc(ulong clientId)
        {
            if (playerColors == null || clientId >= (ulong) playerColors.Length)
            {
                return;
            }

            ChangeColorClientRpc(clientId);
        }

        // Every peer, the host included, recolours its copy.
        [ClientRpc]
        void ChangeColorClientRpc(ulong clientId)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < renderers.Length; i++)
            {
                if (null != renderers[i])
                {
                    renderers[i].material.color = playerColors[clientId];
                }
            }
        }
    }
}
