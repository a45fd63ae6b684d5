// Stand-in for HurricaneVR's HVRPhysicsButton (HurricaneVR.Framework.Components); not the real package.
using System;
using HurricaneVR.Framework.Shared;
using UnityEngine;
using UnityEngine.Events;

namespace HurricaneVR.Framework.Components
{
    [Serializable] public class VRButtonEvent : UnityEvent<HVRPhysicsButton> { }

    // A button travelling along Axis from the local StartPosition (up) to EndPosition (fully down).
    // Each physics step (while enabled) it reads its local position: past DownThreshold of the travel
    // it is pressed (ButtonDown), back under UpThreshold released (ButtonUp). Its spring brings it back
    // up at ReturnSpeed unless Held (a finger keeping it down).
    public class HVRPhysicsButton : MonoBehaviour
    {
        public HVRAxis Axis = HVRAxis.Y;
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public float DownThreshold = 0.9f;
        public float UpThreshold = 0.5f;
        public float ReturnSpeed = 0.1f;
        public bool Held;

        public VRButtonEvent ButtonDown = new VRButtonEvent();
        public VRButtonEvent ButtonUp = new VRButtonEvent();

        [field: NonSerialized] public bool IsPressed { get; private set; }

        // 0 at StartPosition, 1 at EndPosition.
        public float Travel
        {
            get
            {
                var path = EndPosition - StartPosition;
                float len2 = path.sqrMagnitude;
                if (len2 <= 0f) return 0f;
                return Mathf.Clamp01(Vector3.Dot(transform.localPosition - StartPosition, path) / len2);
            }
        }

        protected virtual void FixedUpdate()
        {
            if ((EndPosition - StartPosition).sqrMagnitude <= 0f) return;
            float travel = Travel;
            if (!IsPressed && travel >= DownThreshold)
            {
                IsPressed = true;
                OnButtonDown();
            }
            else if (IsPressed && travel <= UpThreshold)
            {
                IsPressed = false;
                OnButtonUp();
            }
            if (!Held && transform.localPosition != StartPosition)
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, StartPosition, ReturnSpeed * Time.fixedDeltaTime);
        }

        protected virtual void OnButtonDown() => ButtonDown.Invoke(this);
        protected virtual void OnButtonUp() => ButtonUp.Invoke(this);
    }
}
