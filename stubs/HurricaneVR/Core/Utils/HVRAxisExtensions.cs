// Stand-in for HurricaneVR's utilities (HurricaneVR.Framework.Core.Utils); not the real package.
using HurricaneVR.Framework.Shared;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Utils
{
    public static class HVRAxisExtensions
    {
        // The signed local Euler angle (-180..180] about an axis; negated for the negative axes.
        public static float GetAngle(this HVRAxis axis, Vector3 localEulerAngles)
        {
            int i = (int)axis % 3;
            float a = Mathf.DeltaAngle(0f, localEulerAngles[i]);
            return (int)axis >= 3 ? -a : a;
        }
    }
}
