// Stand-in for UnityEngine.Object (the Unity engine is not on this machine): names, instance ids,
// Unity's null for destroyed objects, Instantiate, Destroy at the end of the frame and the Find calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }
    public enum FindObjectsInactive { Include = 1 }

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;
        internal bool destroyQueued;

        public virtual string name { get => objectName; set => objectName = value ?? ""; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => IsAlive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj) || obj.destroyQueued) return;
            if (t <= 0f) { obj.destroyQueued = true; Engine.QueueDestroy(obj); }
            else Engine.Schedule(t, () => Destroy(obj));
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A non-root object or component makes its whole root hierarchy persist in this stub,
            // unlike Unity, which only accepts root GameObjects and warns and does nothing for a
            // child.
            if (go != null) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        static IEnumerable<T> Live<T>(bool includeInactive) where T : Object
        {
            foreach (var go in Engine.AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (typeof(T) == typeof(GameObject)) { yield return go as T; continue; }
                foreach (var c in go.components)
                    if (c is T t && IsAlive(c)) yield return t;
            }
        }
        public static T FindAnyObjectByType<T>() where T : Object => Live<T>(false).FirstOrDefault();
        public static T FindFirstObjectByType<T>() where T : Object => Live<T>(false).FirstOrDefault();
        public static T FindFirstObjectByType<T>(FindObjectsInactive inactive) where T : Object => Live<T>(true).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => Live<T>(false).FirstOrDefault();
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Live<T>(false).ToArray();
        public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode sortMode) where T : Object => Live<T>(true).ToArray();
    }
}
