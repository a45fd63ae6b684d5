// Stand-in for UnityEngine's yield instructions and AsyncOperation (the Unity engine is not on this
// machine); the player loop (Engine) resumes coroutines on them.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        float end = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // The end is measured on Time.time, the stepped game clock, unlike Unity, which
                // counts unscaled real time.
                if (end < 0f) end = Time.time + waitTime;
                bool wait = Time.time < end - 1e-5f;
                if (!wait) end = -1f;
                return wait;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool isDone { get => done; internal set { done = value; if (value) progress = 1f; } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// This is a fixed step after the first frame, unlike Unity, where it varies from frame to
        /// frame.
        /// </summary>
        public static float deltaTime => frame == 0 ? 0f : fixedDeltaTime;
        public static float time { get; private set; }
        static int frame;
        internal static void Advance() { if (frame > 0) time += fixedDeltaTime; frame++; }
        internal static void ResetTime() { time = 0f; frame = 0; }
    }
}
