// Stand-in for UnityEngine's yield instructions and AsyncOperation (the Unity engine is not on this
// machine); the player loop (Engine) resumes coroutines on them.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float end = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (end < 0f) end = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < end - 1e-5f;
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
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool isDone { get => done; internal set { if (done == value) return; done = value; if (value) { progress = 1f; completed?.Invoke(this); } } }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
    }

    public static class Time
    {
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => frame == 0 ? 0f : fixedDeltaTime * timeScale;
        public static float unscaledDeltaTime => frame == 0 ? 0f : fixedDeltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static float realtimeSinceStartup => unscaledTime;
        public static double timeAsDouble => time;
        public static int frameCount => frame;
        static int frame;
        static float levelLoadTime;
        internal static void Advance() { if (frame > 0) { time += fixedDeltaTime * timeScale; unscaledTime += fixedDeltaTime; } frame++; }
        internal static void SceneLoaded() => levelLoadTime = time;
        internal static void ResetTime() { time = unscaledTime = levelLoadTime = 0f; frame = 0; timeScale = 1f; }
    }
}
