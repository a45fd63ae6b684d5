using System;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Player
{
    /// <summary>
    /// Tints every child renderer of a spawned player object with the palette entry at the owner's
    /// client id.
    /// </summary>
    public class NetworkedPlayerColor : NetworkBehaviour
    {
        public Color[] playerColors;

        public override void OnNetworkSpawn()
        {
            Renderer[] rendererMesh = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < rendererMesh.Length; i++)
            {
                if (null != rendererMesh[i])
                {
                    // Ids past the palette get a random colour per renderer, picked separately on
                    // every peer, so copies need not match.
                    if (OwnerClientId < (ulong) playerColors.Length)
                    {
                        rendererMesh[i].material.color = playerColors[OwnerClientId];
                    }
                    else
                    {
                        rendererMesh[i].material.color = UnityEngine.Random.ColorHSV();
                    }
                }
            }
        }

        [ServerRpc(RequireOwnership = false)]
        public void ChangeColorServerRpc(ulong clientId)
        {
            // Out-of-range ids are ignored here rather than given a random colour.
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
            Renderer[] rendererMesh = GetComponentsInChildren<Renderer>();

            for (int i = 0; i < rendererMesh.Length; i++)
            {
                if (null != rendererMesh[i])
                {
                    rendererMesh[i].material.color = playerColors[clientId];
                }
            }
        }
    }
}
