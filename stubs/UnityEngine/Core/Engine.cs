// Stand-in for the Unity engine's player loop (the Unity engine is not on this machine): Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, coroutines, Invoke, destruction at the end of the
// frame and async continuations on the loop. The start program (Host) and the tests drive it with
// Step, Run and RunUntil, and register the scene builders.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> pendingWake = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static LoopContext context = new LoopContext();
        static int deferDepth;
        static long frame;

        // Exceptions thrown by game code inside the loop; logged as Unity does and kept here.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        // Milliseconds each frame is held to, so the loop keeps pace with real time (0: as fast as it can).
        public static int FrameMilliseconds;
        public static event Action OnReset;

        class Timer { public MonoBehaviour owner; public MethodInfo method; public Action action; public float due; }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> AllGameObjects() => objects.Where(o => !o.destroyed).ToArray();

        // Awake and OnEnable are held back until the builder ends, as a scene's objects wake only once all their fields are set.
        public static void Build(Action builder)
        {
            deferDepth++;
            try { builder(); }
            finally
            {
                if (--deferDepth == 0)
                {
                    var wake = pendingWake.ToArray();
                    pendingWake.Clear();
                    foreach (var c in wake) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (deferDepth > 0) pendingWake.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.isActiveAndEnabled) Call(c, "OnEnable");
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            foreach (var g in go.Descendants(true).ToArray())
            {
                if (g != go && !g.activeSelf) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (active)
                    {
                        if (!c.awoken) { if (deferDepth == 0) Wake(c); }
                        else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
                    }
                    else if (c.awoken)
                    {
                        if (c is Behaviour b && b.enabled) Call(c, "OnDisable");
                        if (c is MonoBehaviour mb) StopCoroutine(x => x.owner == mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool now) => Call(b, now ? "OnEnable" : "OnDisable");

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) break;
            }
            return messages[(type, name)] = m;
        }

        internal static void Call(Component c, string name)
        {
            var m = FindMessage(c.GetType(), name);
            if (m == null) return;
            var result = Guard(() => m.Invoke(c, null));
            if (result is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            foreach (var c in go.components.ToArray())
            {
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }));
            }
        }

        static object Guard(Func<object> f)
        {
            try { return f(); }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
                Exceptions.Add(ex);
                Debug.LogException(ex);
                return null;
            }
        }

        // Coroutines
        internal static void StartCoroutine(Coroutine c)
        {
            coroutines.Add(c);
            Advance(c);
        }
        internal static void StopCoroutine(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = frame;
            c.waitingFor = null;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Guard(() => throw ex); more = false; c.stack.Clear(); }
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                c.waitingFor = y;
                return;
            }
        }

        static bool Ready(Coroutine c, string phase)
        {
            if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); return false; }
            object w = c.waitingFor;
            switch (w)
            {
                case WaitForFixedUpdate _: return phase == "fixed";
                default:
                    if (phase != "update" || c.lastFrame == frame) return false;
                    if (w is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
                    if (w is CustomYieldInstruction custom) return !custom.keepWaiting;
                    if (w is AsyncOperation op) return op.isDone;
                    return true;
            }
        }

        static void RunCoroutines(string phase)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && Ready(c, phase)) Advance(c);
        }

        // Invoke and timers
        internal static void Invoke(MonoBehaviour owner, MethodInfo m, float time) =>
            timers.Add(new Timer { owner = owner, method = m, due = Time.time + Math.Max(0f, time) });
        internal static void Schedule(float delay, Action action) => timers.Add(new Timer { action = action, due = Time.time + delay });

        static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                if (Time.time < t.due - 1e-5f || !timers.Contains(t)) continue;
                timers.Remove(t);
                if (t.action != null) Guard(() => { t.action(); return null; });
                else if (t.owner) Guard(() => t.method.Invoke(t.owner, null));
            }
        }

        // Destruction
        internal static void QueueDestroy(Object o) => destroyQueue.Add(o);

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                if (c.awoken && c is Behaviour b && b.isActiveAndEnabled) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) { StopCoroutine(x => x.owner == mb); timers.RemoveAll(t => t.owner == (object)mb); }
            }
            else o.destroyed = true;
        }

        // The loop
        public static long FrameCount => frame;

        public static void Step()
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            var watch = Stopwatch.StartNew();
            try
            {
                frame++;
                Time.Advance();
                SceneManagement.SceneManager.ProcessLoads();
                foreach (var b in Behaviours())
                    if (!b.started && b.awoken) { b.started = true; Call(b, "Start"); }
                foreach (var b in Behaviours()) if (b.started) Call(b, "FixedUpdate");
                Physics.Simulate();
                RunCoroutines("fixed");
                foreach (var b in Behaviours()) if (b.started) Call(b, "Update");
                context.Pump();
                RunCoroutines("update");
                RunTimers();
                foreach (var b in Behaviours()) if (b.started) Call(b, "LateUpdate");
                Input.EndFrame();
                while (destroyQueue.Count > 0)
                {
                    var list = destroyQueue.ToArray();
                    destroyQueue.Clear();
                    foreach (var o in list) DestroyNow(o);
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
            int rest = FrameMilliseconds - (int)watch.ElapsedMilliseconds;
            if (rest > 0) Thread.Sleep(rest);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
            return list.Where(b => b.isActiveAndEnabled);
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f) Step();
        }

        // False if the condition still doesn't hold after the given real time.
        public static bool RunUntil(Func<bool> condition, float realSeconds = 10f)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > realSeconds) return false;
                Step();
                if (context.Idle && FrameMilliseconds == 0) Thread.Sleep(1);
            }
            return true;
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear(); pendingWake.Clear();
            // A fresh loop context: what the old run still posts goes nowhere, and the caller's
            // thread (where the start program and the tests type their commands) runs on the loop.
            Exceptions.Clear(); context = new LoopContext(); deferDepth = 0; frame = 0;
            SynchronizationContext.SetSynchronizationContext(context);
            Time.ResetTime();
            SceneManagement.SceneManager.ResetScenes();
            Input.ResetInput();
            Application.ResetApplication();
            OnReset?.Invoke();
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public bool Idle => queue.IsEmpty;
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            public void Pump()
            {
                int n = queue.Count;
                while (n-- > 0 && queue.TryDequeue(out var item)) Guard(() => { item.Item1(item.Item2); return null; });
            }
        }
    }
}
