// Stand-in for HurricaneVR's HVRPhysicsDoor (HurricaneVR.Framework.Components); not the real package.
using System;
using HurricaneVR.Framework.Core.Utils;
using HurricaneVR.Framework.Shared;
using UnityEngine;

namespace HurricaneVR.Framework.Components
{
    // A hinged door turning about Axis between MinAngle (closed end) and MaxAngle (open end). Its
    // state is read from the transform: whoever turns it (a hand, or code setting localEulerAngles)
    // changes CurrentAngle and Opened.
    public class HVRPhysicsDoor : MonoBehaviour
    {
        public HVRAxis Axis = HVRAxis.Y;
        public float MinAngle = 0f;
        public float MaxAngle = 90f;
        public bool DoorLatch;

        [NonSerialized] bool unlatched;

        public bool Latched => DoorLatch && !unlatched;

        // Signed local angle about Axis, in degrees.
        public float CurrentAngle => Axis.GetAngle(transform.localEulerAngles);

        // Nearer the open end (MaxAngle) than the closed end (MinAngle).
        public bool Opened => Mathf.Abs(Mathf.DeltaAngle(CurrentAngle, MaxAngle)) < Mathf.Abs(Mathf.DeltaAngle(CurrentAngle, MinAngle));

        // Releases the latch so the door can swing.
        public void OnDoorUnLatched() => unlatched = true;
    }
}
