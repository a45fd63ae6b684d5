/*
 * Mirrors the owner's bow draw onto every copy of the bow. While Animate is set, the owner sends
 * Bow.Tension to the server each frame, and the server broadcasts it back to all clients. Each
 * client stores the value in tension and poses the Animator from it every frame.
 */
using HurricaneVR.Framework.Weapons.Bow;
using Unity.Netcode;
using UnityEngine;

namespace MultiplayerKitForHVR.Assets
{
    [RequireComponent(typeof(HVRPhysicsBow))]
    public class NetworkedBowAnimator : NetworkBehaviour
    {
        public HVRPhysicsBow Bow { get; private set; }

        public Animator Animator;
        public bool Animate;
        public float tension = 0;

        public void Start()
        {
            Bow = GetComponent<HVRPhysicsBow>();
        }

        public void Update()
        {
            if (Animate && IsOwner)
            {
                // Sends one RPC per frame while the bow is drawn.
                UpdateBowAnimatorServerRpc(Bow.Tension);
            }
            if (Animator) {
                Animator.enabled = true;
                // Holds layer 0 at normalized time tension, so a tension of 0.5 shows the clip
                // halfway.
                Animator.Play(0,0, tension);
            }
        }

        public void StartAnimating()
        {
            Animate = true;
        }

        public void StopAnimating()
        {
            // Sends 0 before clearing Animate, so every copy returns to rest once Update stops
            // sending.
            UpdateBowAnimatorServerRpc(0);
            Animate = false;
        }

        public void UpdateAnimator(float p_tension)
        {
            tension = p_tension;
        }

        [ClientRpc]
        public void UpdateBowAnimatorClientRpc(float p_tension)
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            UpdateAnimator(p_tension);
        }

        [ServerRpc(RequireOwnership = false)]
        public void UpdateBowAnimatorServerRpc(float p_tension)
        {
            if (NetworkManager == null || !NetworkManager.IsListening)
            {
                return;
            }
            UpdateBowAnimatorClientRpc(p_tension);
        }
    }
}
