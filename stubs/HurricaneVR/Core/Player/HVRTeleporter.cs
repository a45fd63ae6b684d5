// Stand-in for HurricaneVR's HVRTeleporter and HVRTeleportMarker (HurricaneVR.Framework.Core.Player); not the real package.
using System;
using HurricaneVR.Framework.ControllerInput;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Player
{
    // The teleport aim marker: Activated while the player aims a teleport.
    public class HVRTeleportMarker : MonoBehaviour
    {
        [field: NonSerialized] public bool Activated { get; private set; }
        [field: NonSerialized] public bool IsTeleportValid { get; private set; }

        public virtual void Activate() => Activated = true;
        public virtual void Deactivate() { Activated = false; IsTeleportValid = false; }

        public virtual void UpdateMarker(bool valid, Vector3 position)
        {
            IsTeleportValid = valid;
            if (valid) transform.position = position;
        }
    }

    // Aims while the inputs' IsTeleportActivated holds (a straight ray along this transform's forward
    // against TeleportMask, instead of an arc) and, when aiming stops on a valid spot, moves Player
    // there.
    public class HVRTeleporter : MonoBehaviour
    {
        public HVRPlayerInputs Inputs;
        public HVRTeleportMarker TeleportMarker;
        public Transform Player;
        public float MaxDistance = 10f;
        public LayerMask TeleportMask = ~0;

        [field: NonSerialized] public bool IsAiming { get; private set; }
        [field: NonSerialized] public bool IsTeleportValid { get; private set; }
        [field: NonSerialized] public Vector3 TeleportDestination { get; private set; }

        void Update()
        {
            if (!Inputs) Inputs = GetComponentInParent<HVRPlayerInputs>();
            if (!Inputs) return;
            if (Inputs.IsTeleportActivated)
            {
                if (!IsAiming) { IsAiming = true; if (TeleportMarker) TeleportMarker.Activate(); }
                IsTeleportValid = Physics.Raycast(transform.position, transform.forward, out var hit, MaxDistance, TeleportMask, QueryTriggerInteraction.Ignore);
                if (IsTeleportValid) TeleportDestination = hit.point;
                if (TeleportMarker) TeleportMarker.UpdateMarker(IsTeleportValid, TeleportDestination);
            }
            else if (IsAiming)
            {
                IsAiming = false;
                if (TeleportMarker) TeleportMarker.Deactivate();
                if (IsTeleportValid) Teleport(TeleportDestination);
                IsTeleportValid = false;
            }
        }

        public void Teleport(Vector3 position)
        {
            var player = Player ? Player : transform.root;
            player.position = position;
        }
    }
}
