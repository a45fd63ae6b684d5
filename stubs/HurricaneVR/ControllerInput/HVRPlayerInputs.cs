// Stand-in for HurricaneVR's HVRPlayerInputs (HurricaneVR.Framework.ControllerInput); not the real package.
using HurricaneVR.Framework.Shared;
using UnityEngine;

namespace HurricaneVR.Framework.ControllerInput
{
    // Turns the HVRInputManager's controllers into player actions once per frame (Update): teleport
    // aiming and turning (right stick). The Get* methods are the rules; derived classes change them.
    public class HVRPlayerInputs : MonoBehaviour
    {
        public HVRHandSide TeleportHandSide = HVRHandSide.Right;

        public HVRController TeleportController => GetController(TeleportHandSide);

        public bool IsTeleportActivated { get; protected set; }
        public bool IsTeleportDeactivated { get; protected set; }
        public Vector2 TurnAxis { get; protected set; }

        static HVRController GetController(HVRHandSide side) => HVRInputManager.Instance ? HVRInputManager.Instance.GetController(side) : null;

        void Update()
        {
            bool wasTeleporting = IsTeleportActivated;
            IsTeleportActivated = GetTeleportActivated();
            IsTeleportDeactivated = wasTeleporting && !IsTeleportActivated;
            TurnAxis = GetTurnAxis();
        }

        public bool GetGripHoldActive(HVRHandSide side)
        {
            var c = GetController(side);
            return c && c.GripButtonState.Active;
        }

        // The stick pushed forward past half way.
        protected virtual bool GetTeleportActivated()
        {
            var c = TeleportController;
            return c && c.JoystickAxis.y >= 0.5f;
        }

        // Within the 0.1 dead zone the axis is zero.
        protected virtual Vector2 GetTurnAxis()
        {
            var c = GetController(HVRHandSide.Right);
            if (!c || c.JoystickAxis.magnitude < 0.1f) return Vector2.zero;
            return c.JoystickAxis;
        }
    }
}
