// Stand-in for UnityEngine.GameObject (the Unity engine is not on this machine): the active
// hierarchy with Awake/OnEnable/OnDisable, components, tags and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal int sceneHandle;
        bool active = true;
        string objectTag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.NewObjectHandle;
            transformComponent = new Transform();
            Attach(transformComponent);
            Engine.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => transformComponent;
        public int layer { get; set; }
        public string tag { get => objectTag; set => objectTag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => objectTag == tag;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c) { c.gameObjectRef = this; c.name = name; components.Add(c); }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.HierarchyActivationChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transformComponent)) return transformComponent;
                var rect = new RectTransform();
                transformComponent.MoveInto(rect);
                components[components.IndexOf(transformComponent)] = rect;
                rect.gameObjectRef = this; rect.name = name;
                transformComponent = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && IsAlive(c));
        public T[] GetComponents<T>() => components.Where(c => c is T && IsAlive(c)).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.components).Where(c => c is T && IsAlive(c)).Cast<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components) if (c is T v && IsAlive(c)) return v;
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag));
    }
}
