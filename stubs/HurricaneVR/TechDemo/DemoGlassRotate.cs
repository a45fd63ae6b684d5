// Stand-in for HurricaneVR's tech demo DemoGlassRotate (HurricaneVR.TechDemo.Scripts); not the real package.
using System;
using HurricaneVR.Framework.Core.Utils;
using HurricaneVR.Framework.Shared;
using UnityEngine;
using UnityEngine.Events;

namespace HurricaneVR.TechDemo.Scripts
{
    // A glass cover that, once unlocked, swings open about Axis by Angle degrees at Speed degrees per
    // second (from the rotation it had when unlocked).
    public class DemoGlassRotate : MonoBehaviour
    {
        public HVRAxis Axis = HVRAxis.X;
        public float Angle = 90f;
        public float Speed = 90f;
        public UnityEvent Opened = new UnityEvent();

        [NonSerialized] Quaternion target;
        [field: NonSerialized] public bool IsUnlocked { get; private set; }
        [field: NonSerialized] public bool IsOpen { get; private set; }

        public void Unlock()
        {
            if (IsUnlocked) return;
            IsUnlocked = true;
            target = transform.localRotation * Quaternion.AngleAxis(Angle, Axis.GetVector());
        }

        void Update()
        {
            if (!IsUnlocked || IsOpen) return;
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, target, Speed * Time.deltaTime);
            if (Quaternion.Angle(transform.localRotation, target) < 0.01f)
            {
                transform.localRotation = target;
                IsOpen = true;
                Opened.Invoke();
            }
        }
    }
}
