// Stand-in for HurricaneVR's HVRScreenFade (HurricaneVR.Framework.Core.Player); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Player
{
    // The fade in front of the eyes. Each frame it moves its fade toward the target at the speed given
    // (per second) and writes it to the CanvasGroup below it (if any), starting from that group's alpha.
    public class HVRScreenFade : MonoBehaviour
    {
        public float Speed = 1f;

        [NonSerialized] float current, target;

        public void Fade(float alpha, float speed)
        {
            target = Mathf.Clamp01(alpha);
            Speed = speed;
        }

        void Update()
        {
            var group = GetComponentInChildren<CanvasGroup>(true);
            float from = group ? group.alpha : current;
            if (from == target) { current = from; return; }
            current = Speed <= 0f ? target : Mathf.MoveTowards(from, target, Speed * Time.deltaTime);
            if (group) group.alpha = current;
        }
    }
}
