// Stand-in for HurricaneVR's HVRPhysicsDrawer (HurricaneVR.Framework.Components); not the real package.
using UnityEngine;

namespace HurricaneVR.Framework.Components
{
    // A drawer sliding between the local positions StartPosition (closed) and EndPosition (open). Its
    // state is read from the transform: past 95% of the travel it is opened, under 5% closed.
    public class HVRPhysicsDrawer : MonoBehaviour
    {
        public Vector3 StartPosition;
        public Vector3 EndPosition;

        // 0 at StartPosition, 1 at EndPosition (projected on the slide).
        float Travel
        {
            get
            {
                var path = EndPosition - StartPosition;
                float len2 = path.sqrMagnitude;
                if (len2 <= 0f) return 0f;
                return Mathf.Clamp01(Vector3.Dot(transform.localPosition - StartPosition, path) / len2);
            }
        }

        public bool Opened => Travel >= 0.95f;
        public bool Closed => Travel <= 0.05f;
    }
}
