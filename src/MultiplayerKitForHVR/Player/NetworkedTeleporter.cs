/*
 * Shows the owner's networked teleport marker only while the local HVR marker it follows is
 * activated, by switching its scale between the spawn scale and zero. It relies on a
 * NetworkFollowBehaviour on the same object having set FollowObject to a transform that carries an
 * HVRTeleportMarker.
 */
using HurricaneVR.Framework.Core.Player;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Player
{
    public class NetworkedTeleporter : NetworkBehaviour
    {
        public LineRenderer lineRenderer;
        public HVRTeleporter followLineRenderer;
        private Vector3 activeScale;

        public override void OnNetworkSpawn()
        {
            // Saved before hiding, so Activate can restore the original scale.
            activeScale = transform.localScale;
            transform.localScale = Vector3.zero;
        }

        private void Update()
        {
            // Return if this instance is not owned by the local client.
            if (!IsOwner)
                return;

            // Activate if the marker is activated else deactivate
            if (GetComponent<NetworkFollowBehaviour>().FollowObject.GetComponent<HVRTeleportMarker>().Activated)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        private void Activate()
        {
            transform.localScale = activeScale;
        }

        private void Deactivate()
        {
            transform.localScale = Vector3.zero;
        }
    }
}
