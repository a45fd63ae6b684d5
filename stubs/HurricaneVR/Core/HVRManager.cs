// Stand-in for HurricaneVR's HVRManager (HurricaneVR.Framework.Core); not the real package.
using HurricaneVR.Framework.Core.Player;
using UnityEngine;

namespace HurricaneVR.Framework.Core
{
    // The framework's scene manager: here only the screen fade.
    public class HVRManager : MonoBehaviour
    {
        public HVRScreenFade ScreenFader;

        // Fades the screen to alpha (0 clear, 1 black) at speed alpha units per second.
        public void ScreenFade(float alpha, float speed)
        {
            if (ScreenFader) ScreenFader.Fade(alpha, speed);
        }
    }
}
