// Stand-in for HurricaneVR's utilities (HurricaneVR.Framework.Core.Utils); not the real package.
using HurricaneVR.Framework.Shared;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Utils
{
    public static class HVRAxisExtensions
    {
        // The local unit vector of an axis (negative axes point the other way).
        public static Vector3 GetVector(this HVRAxis axis)
        {
            switch (axis)
            {
                case HVRAxis.X: return Vector3.right;
                case HVRAxis.Y: return Vector3.up;
                case HVRAxis.Z: return Vector3.forward;
                case HVRAxis.XNegative: return Vector3.left;
                case HVRAxis.YNegative: return Vector3.down;
                default: return Vector3.back;
            }
        }

        // The signed local Euler angle (-180..180] about an axis; negated for the negative axes.
        public static float GetAngle(this HVRAxis axis, Vector3 localEulerAngles)
        {
            int i = (int)axis % 3;
            float a = Mathf.DeltaAngle(0f, localEulerAngles[i]);
            return (int)axis >= 3 ? -a : a;
        }
    }
}
