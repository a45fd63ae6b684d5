// Stand-in for UnityEngine.Events (the Unity engine is not on this machine): UnityEvent with
// persistent listeners (set as the inspector would, kept and re-pointed by Instantiate) and runtime
// listeners (AddListener, not kept by Instantiate).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<Delegate> persistentCalls = new List<Delegate>();
        [NonSerialized] internal List<Delegate> runtimeCalls = new List<Delegate>();
        public void RemoveAllListeners() => runtimeCalls.Clear();
        protected void AddCall(Delegate d) { if (d != null) runtimeCalls.Add(d); }
        protected void RemoveCall(Delegate d) => runtimeCalls.Remove(d);
        protected void InvokeAll(params object[] args)
        {
            var calls = new List<Delegate>(persistentCalls);
            calls.AddRange(runtimeCalls ?? new List<Delegate>());
            foreach (var d in calls)
            {
                if (d.Target is Object o && !o) continue;
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { throw e.InnerException ?? e; }
            }
        }
    }

    [Serializable] public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll();
    }
    [Serializable] public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
    [Serializable] public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    // Adds listeners as the inspector does (persistent: kept and re-pointed by Instantiate).
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.persistentCalls.Add(call);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.persistentCalls.Add(call);
    }
}
