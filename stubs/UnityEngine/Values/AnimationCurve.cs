// Stand-in for UnityEngine's AnimationCurve and Keyframe (the Unity engine is not on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        float m_Time, m_Value;

        public Keyframe(float time, float value) { m_Time = time; m_Value = value; }

        public float time => m_Time;
        public float value => m_Value;
    }

    // Evaluation is cubic Hermite between keys with the flat tangents of Keyframe(time, value);
    // before the first key and after the last the end values are held (clamp).
    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();

        AnimationCurve() { } // for Instantiate's copy
        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys.AddRange(keys ?? Array.Empty<Keyframe>());
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 0;
            while (i < n - 2 && time >= m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (-2f * s3 + 3f * s2) * k1.value;
        }
    }
}
