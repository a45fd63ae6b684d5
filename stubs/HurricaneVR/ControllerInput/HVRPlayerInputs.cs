// Stand-in for HurricaneVR's HVRPlayerInputs (HurricaneVR.Framework.ControllerInput); not the real package.
using HurricaneVR.Framework.Shared;
using UnityEngine;

namespace HurricaneVR.Framework.ControllerInput
{
    // Turns the controllers' state into player actions once per frame (Update): teleport aiming, turning,
    // movement, grip holds. The Get* methods are the rules; derived classes change them.
    public class HVRPlayerInputs : MonoBehaviour
    {
        [SerializeField] HVRController leftController;
        [SerializeField] HVRController rightController;
        public HVRHandSide TeleportHandSide = HVRHandSide.Right;
        public HVRHandSide TurnHandSide = HVRHandSide.Right;
        public HVRHandSide MovementHandSide = HVRHandSide.Left;
        // Stick push (forward for teleport) past which an action counts.
        public float TeleportThreshold = 0.5f;
        public float AxisDeadZone = 0.1f;
        public bool UpdateInputs = true;

        // The controllers used: the ones set here, else the HVRInputManager's.
        public HVRController LeftController
        {
            get => leftController ? leftController : (HVRInputManager.Instance ? HVRInputManager.Instance.LeftController : null);
            set => leftController = value;
        }
        public HVRController RightController
        {
            get => rightController ? rightController : (HVRInputManager.Instance ? HVRInputManager.Instance.RightController : null);
            set => rightController = value;
        }
        public HVRController TeleportController => GetController(TeleportHandSide);
        public HVRController TurnController => GetController(TurnHandSide);
        public HVRController MovementController => GetController(MovementHandSide);

        public bool IsTeleportActivated { get; protected set; }
        public bool IsTeleportDeactivated { get; protected set; }
        public Vector2 TurnAxis { get; protected set; }
        public Vector2 MovementAxis { get; protected set; }
        public bool IsLeftGripHoldActive { get; protected set; }
        public bool IsRightGripHoldActive { get; protected set; }

        public HVRController GetController(HVRHandSide side) => side == HVRHandSide.Left ? LeftController : RightController;

        protected virtual void Update()
        {
            if (UpdateInputs) UpdateInput();
        }

        // Re-reads every action from the controllers (Update calls it each frame).
        public void UpdateInput()
        {
            IsLeftGripHoldActive = GetGripHoldActive(HVRHandSide.Left);
            IsRightGripHoldActive = GetGripHoldActive(HVRHandSide.Right);
            bool wasTeleporting = IsTeleportActivated;
            IsTeleportActivated = GetTeleportActivated();
            IsTeleportDeactivated = wasTeleporting && !IsTeleportActivated;
            TurnAxis = GetTurnAxis();
            MovementAxis = GetMovementAxis();
        }

        public bool GetGripHoldActive(HVRHandSide side)
        {
            var c = GetController(side);
            return c && c.GripButtonState.Active;
        }

        protected virtual bool GetTeleportActivated()
        {
            var c = TeleportController;
            return c && c.JoystickAxis.y >= TeleportThreshold;
        }

        protected virtual Vector2 GetTurnAxis()
        {
            var c = TurnController;
            if (!c || c.JoystickAxis.magnitude < AxisDeadZone) return Vector2.zero;
            return c.JoystickAxis;
        }

        protected virtual Vector2 GetMovementAxis()
        {
            var c = MovementController;
            if (!c || c.JoystickAxis.magnitude < AxisDeadZone) return Vector2.zero;
            return c.JoystickAxis;
        }
    }
}
