// Stand-in for the Unity engine's Instantiate (the Unity engine is not on this machine): clones a
// hierarchy, copies the serialized fields and points references to objects inside the cloned
// hierarchy (fields, lists, arrays and persistent event listeners) at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly stubs = typeof(Cloner).Assembly;
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

        public static Object Clone(Object original, Transform parent)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (sourceRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = null;
            Engine.Build(() =>
            {
                root = CloneObject(sourceRoot, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                root.name = sourceRoot.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
            });
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetLocalPositionAndRotation(source.transform.localPosition, source.transform.localRotation);
            go.transform.localScale = source.transform.localScale;
            map[source] = go; map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabledRaw = b.enabled;
                Engine.ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CloneObject(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            if (!source.activeSelf) go.SetActive(false);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Copied(f)) yield return f;
        }

        /// <summary>
        /// Fields declared in this stub assembly are copied even when private, unmarked or
        /// readonly; for other types, as in Unity, only non-readonly fields that are public or
        /// carry SerializeField or SerializeReference, and are not NonSerialized, are copied.
        /// </summary>
        static bool Copied(FieldInfo f) =>
            (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly | f.DeclaringType.Assembly == stubs &&
            (f.IsPublic || f.DeclaringType.Assembly == stubs || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField" || a.GetType().Name == "SerializeReference"));

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(source.GetType()))
            {
                object value = f.GetValue(source);
                if (CopyValue(value, f.FieldType, map, depth, out object copy)) f.SetValue(target, copy);
            }
        }

        static bool CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // A null reference stays null here; Unity's serializer gives a null field of a plain
            // Serializable class (without SerializeReference) a new instance.
            if (value == null) return !declared.IsValueType;
            if (value is Object o) { copy = map.TryGetValue(o, out var m) ? m : o; return true; }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return true;
            if (value is Delegate d)
            {
                // A delegate keeps its method and is retargeted at the clone of its target;
                // Unity's serializer skips delegate fields, so Instantiate leaves them at default.
                if (d.Target is Object t && map.TryGetValue(t, out var mapped)) copy = Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                return true;
            }
            if (depth > 10) return false;
            if (value is Array array)
            {
                var elementType = type.GetElementType();
                var result = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (CopyValue(array.GetValue(i), elementType, map, depth + 1, out var e)) result.SetValue(e, i);
                copy = result; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    result.Add(CopyValue(item, elementType, map, depth + 1, out var e) ? e : null);
                copy = result; return true;
            }
            if (type.IsValueType && !Fields(type).Any(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string))) return true;
            if (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == stubs)
            {
                var result = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                CopyFields(value, result, map, depth + 1);
                copy = result; return true;
            }
            return type.IsValueType;
        }
    }
}
