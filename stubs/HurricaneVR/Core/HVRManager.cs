// Stand-in for HurricaneVR's HVRManager (HurricaneVR.Framework.Core); not the real package.
using HurricaneVR.Framework.Core.Player;
using UnityEngine;

namespace HurricaneVR.Framework.Core
{
    // The framework's scene manager: here only the screen fade.
    public class HVRManager : MonoBehaviour
    {
        static HVRManager instance;
        static HVRManager() { Engine.OnReset += () => instance = null; }

        public static HVRManager Instance
        {
            get { if (!instance) instance = FindAnyObjectByType<HVRManager>(); return instance; }
        }

        public HVRScreenFade ScreenFader;

        void Awake()
        {
            if (!instance) instance = this;
        }

        // Fades the screen to alpha (0 clear, 1 black) at speed alpha units per second.
        public void ScreenFade(float alpha, float speed)
        {
            if (ScreenFader) ScreenFader.Fade(alpha, speed);
        }
    }
}
