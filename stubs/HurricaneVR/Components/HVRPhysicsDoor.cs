// Stand-in for HurricaneVR's HVRPhysicsDoor (HurricaneVR.Framework.Components); not the real package.
using HurricaneVR.Framework.Core.Utils;
using HurricaneVR.Framework.Shared;
using UnityEngine;

namespace HurricaneVR.Framework.Components
{
    // A hinged door turning about Axis between MinAngle (closed end) and MaxAngle (open end). Its
    // state is read from the transform: whoever turns it changes CurrentAngle and Opened.
    public class HVRPhysicsDoor : MonoBehaviour
    {
        public HVRAxis Axis = HVRAxis.Y;
        public float MinAngle = 0f;
        public float MaxAngle = 90f;

        // Signed local angle about Axis, in degrees.
        public float CurrentAngle => Axis.GetAngle(transform.localEulerAngles);

        // Nearer the open end (MaxAngle) than the closed end (MinAngle).
        public bool Opened => Mathf.Abs(Mathf.DeltaAngle(CurrentAngle, MaxAngle)) < Mathf.Abs(Mathf.DeltaAngle(CurrentAngle, MinAngle));

        // There is no latch here: the door always swings.
        public void OnDoorUnLatched() { }
    }
}
