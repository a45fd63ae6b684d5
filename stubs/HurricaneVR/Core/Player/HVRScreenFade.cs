// Stand-in for HurricaneVR's HVRScreenFade (HurricaneVR.Framework.Core.Player); not the real package.
using System;
using UnityEngine;

namespace HurricaneVR.Framework.Core.Player
{
    // The fade in front of the eyes. Each frame it moves its fade toward the target at Speed per second
    // and writes it to the CanvasGroup below it (if any), starting from that group's alpha.
    public class HVRScreenFade : MonoBehaviour
    {
        public float Speed = 1f;

        [field: NonSerialized] public float CurrentFade { get; private set; }
        [field: NonSerialized] public float TargetFade { get; private set; }

        public void Fade(float alpha, float speed)
        {
            TargetFade = Mathf.Clamp01(alpha);
            Speed = speed;
        }

        void Update()
        {
            var group = GetComponentInChildren<CanvasGroup>(true);
            float current = group ? group.alpha : CurrentFade;
            if (current == TargetFade) { CurrentFade = current; return; }
            CurrentFade = Speed <= 0f ? TargetFade : Mathf.MoveTowards(current, TargetFade, Speed * Time.deltaTime);
            if (group) group.alpha = CurrentFade;
        }
    }
}
