// Stand-in for HurricaneVR's HVRPhysicsButton (HurricaneVR.Framework.Components); not the real package.
using System;
using HurricaneVR.Framework.Shared;
using UnityEngine;
using UnityEngine.Events;

namespace HurricaneVR.Framework.Components
{
    [Serializable] public class VRButtonEvent : UnityEvent<HVRPhysicsButton> { }

    // A button travelling along Axis from the local StartPosition (up) to EndPosition (fully down).
    // Each physics step it reads its local position: past 90% of the travel it is pressed
    // (ButtonDown), back under 50% released. Its spring brings it back up at 0.1 units a second.
    public class HVRPhysicsButton : MonoBehaviour
    {
        public HVRAxis Axis = HVRAxis.Y;
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public VRButtonEvent ButtonDown = new VRButtonEvent();

        [NonSerialized] bool pressed;

        void FixedUpdate()
        {
            var path = EndPosition - StartPosition;
            float len2 = path.sqrMagnitude;
            if (len2 <= 0f) return;
            float travel = Mathf.Clamp01(Vector3.Dot(transform.localPosition - StartPosition, path) / len2);
            if (!pressed && travel >= 0.9f)
            {
                pressed = true;
                ButtonDown.Invoke(this);
            }
            else if (pressed && travel <= 0.5f) pressed = false;
            if (transform.localPosition != StartPosition)
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, StartPosition, 0.1f * Time.fixedDeltaTime);
        }
    }
}
