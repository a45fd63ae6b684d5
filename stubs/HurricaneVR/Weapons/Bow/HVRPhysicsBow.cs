// Stand-in for HurricaneVR's HVRPhysicsBow (HurricaneVR.Framework.Weapons.Bow); not the real package.
using UnityEngine;

namespace HurricaneVR.Framework.Weapons.Bow
{
    // A bow. With no hand to pull the string, its Tension (0 slack .. 1 fully drawn) is set directly.
    public class HVRPhysicsBow : MonoBehaviour
    {
        [SerializeField] float tension;

        public float Tension
        {
            get => tension;
            set => tension = Mathf.Clamp01(value);
        }
    }
}
