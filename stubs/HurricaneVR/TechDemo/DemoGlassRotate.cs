// Stand-in for HurricaneVR's tech demo DemoGlassRotate (HurricaneVR.TechDemo.Scripts); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.TechDemo.Scripts
{
    // A glass cover that, once unlocked, swings open 90 degrees about its local X axis at 90 degrees
    // per second (from the rotation it had when unlocked).
    public class DemoGlassRotate : MonoBehaviour
    {
        [NonSerialized] Quaternion target;
        [NonSerialized] bool open;
        [field: NonSerialized] public bool IsUnlocked { get; private set; }

        public void Unlock()
        {
            if (IsUnlocked) return;
            IsUnlocked = true;
            target = transform.localRotation * Quaternion.AngleAxis(90f, Vector3.right);
        }

        void Update()
        {
            if (!IsUnlocked || open) return;
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, target, 90f * Time.deltaTime);
            if (Quaternion.Angle(transform.localRotation, target) < 0.01f)
            {
                transform.localRotation = target;
                open = true;
            }
        }
    }
}
