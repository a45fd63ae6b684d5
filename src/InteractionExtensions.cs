/*
 * Returns a copy of a vector with one HVR axis set to a new value.
 */
using HurricaneVR.Framework.Shared;
using UnityEngine;

public static class InteractionExtensions
{
    public static Vector3 ReturnThisOnAxis(HVRAxis axis, Vector3 original, float newValue)
    {
        // For example, Y with (1, 2, 3) and 5 gives (1, 5, 3). Any other axis returns the vector
        // unchanged.
        switch (axis)
        {
            case HVRAxis.X:
                return new Vector3(newValue, original.y, original.z);
            case HVRAxis.Y:
                return new Vector3(original.x, newValue, original.z);
            case HVRAxis.Z:
                return new Vector3(original.x, original.y, newValue);
            default:
                return original;
        }
    }

}
