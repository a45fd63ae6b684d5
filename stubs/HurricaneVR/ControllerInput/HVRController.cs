// Stand-in for HurricaneVR's controller input (HurricaneVR.Framework.ControllerInput); not the real package.
using System;
using HurricaneVR.Framework.Shared;
using UnityEngine;

namespace HurricaneVR.Framework.ControllerInput
{
    [Serializable]
    public struct HVRButtonState
    {
        public bool Active;
    }

    // One hand's controller. There is no device here: its state is plain fields that whoever plays the
    // device (a test, the host) sets.
    public class HVRController : MonoBehaviour
    {
        public HVRHandSide Side;
        public Vector2 JoystickAxis;
        public HVRButtonState GripButtonState;
    }

    // Keeps the two controllers (Instance: the first one awake, else any found).
    public class HVRInputManager : MonoBehaviour
    {
        static HVRInputManager instance;
        static HVRInputManager() { Engine.OnReset += () => instance = null; }

        public static HVRInputManager Instance
        {
            get { if (!instance) instance = FindAnyObjectByType<HVRInputManager>(); return instance; }
        }

        public HVRController LeftController;
        public HVRController RightController;

        public HVRController GetController(HVRHandSide side) => side == HVRHandSide.Left ? LeftController : RightController;

        void Awake()
        {
            if (!instance) instance = this;
        }
    }
}
