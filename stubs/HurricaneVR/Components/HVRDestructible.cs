// Stand-in for HurricaneVR's HVRDestructible (HurricaneVR.Framework.Components); not the real package.
using UnityEngine;

namespace HurricaneVR.Framework.Components
{
    // Breaks: the whole object is destroyed (no debris version is set here).
    public class HVRDestructible : MonoBehaviour
    {
        public void Destroy() => Destroy(gameObject);
    }
}
