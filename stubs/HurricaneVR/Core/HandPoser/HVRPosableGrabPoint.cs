// Stand-in for HurricaneVR's HVRPosableGrabPoint (HurricaneVR.Framework.Core.HandPoser); not the real package.
using UnityEngine;

namespace HurricaneVR.Framework.Core.HandPoser
{
    // Where (its transform) and how a hand holds a grabbable.
    public class HVRPosableGrabPoint : MonoBehaviour
    {
    }
}
