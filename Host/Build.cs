/*
 * Helpers that build scene objects in code. They create GameObjects, add components with a setter
 * run right after AddComponent, and set private fields by reflection. They also make TextMeshPro
 * texts that always carry a Localize component, and UI controls whose events get persistent
 * listeners through UnityEventTools. Go and the two Add overloads are the base the others call, so
 * each control ends up as a named, active child of the given parent.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Makes scene objects as the editor would: plain, blank objects with the components and
    /// inspector fields the scripts look up, and buttons wired to their methods.
    /// </summary>
    public static class B
    {
        /// <summary>
        /// Parenting keeps the local transform (worldPositionStays false); a null parent leaves the
        /// object a scene root. The active flag is applied last, after parenting.
        /// </summary>
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Same as the first Go but placed at a local position, and always active.
        /// </summary>
        public static GameObject Go(string name, Transform parent, Vector3 localPosition)
        {
            var go = Go(name, parent);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>
        /// The setter runs right after AddComponent and before the component is returned, so
        /// callers can fill fields in one expression; a null setter leaves the component as added.
        /// </summary>
        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }

        /// <summary>
        /// A new active child named name under parent (or a root when parent is null), with T added
        /// to it.
        /// </summary>
        public static T Add<T>(string name, Transform parent, Action<T> set = null) where T : Component => Add(Go(name, parent), set);

        /// <summary>A private [SerializeField] set as the inspector would.</summary>
        public static void Field(object o, string name, object value) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

        /// <summary>An inactive holder under the given parent: what is kept there never wakes itself (a prefab).</summary>
        public static Transform Holder(Transform parent) => Go("Prefabs", parent, false).transform;

        /// <summary>
        /// Every text gets an I2 Localize component next to it, which GameBuilder's T later gives a
        /// term; the default text is empty.
        /// </summary>
        public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            var go = Go(name, parent);
            var t = go.AddComponent<TextMeshProUGUI>();
            t.text = text;
            go.AddComponent<I2.Loc.Localize>();
            return t;
        }

        /// <summary>
        /// The Image added here becomes the target graphic. A null onClick leaves no listener, and
        /// a label adds a "Text" child.
        /// </summary>
        public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
        {
            var b = Add<Button>(name, parent);
            b.targetGraphic = b.gameObject.AddComponent<Image>();
            // A persistent listener, stored in the event as an inspector-made one would be, rather
            // than one added at run time.
            if (onClick != null) UnityEventTools.AddPersistentListener(b.onClick, onClick);
            if (label != null) Text("Text", b.transform, label);
            return b;
        }

        /// <summary>
        /// The field's display is a "Text" child made by Text, so it too carries Localize.
        /// </summary>
        public static TMP_InputField Input(string name, Transform parent)
        {
            var f = Add<TMP_InputField>(name, parent);
            f.textComponent = Text("Text", f.transform);
            return f;
        }

        /// <summary>
        /// The caption is a "Label" child; onChange receives the selected index.
        /// </summary>
        public static TMP_Dropdown Dropdown(string name, Transform parent, UnityAction<int> onChange = null)
        {
            var d = Add<TMP_Dropdown>(name, parent);
            d.captionText = Text("Label", d.transform);
            if (onChange != null) UnityEventTools.AddPersistentListener(d.onValueChanged, onChange);
            return d;
        }

        public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChange = null)
        {
            var t = Add<Toggle>(name, parent);
            if (onChange != null) UnityEventTools.AddPersistentListener(t.onValueChanged, onChange);
            return t;
        }

        /// <summary>
        /// The range is set before any listener is attached; onChange receives the float value.
        /// </summary>
        public static Slider Slider(string name, Transform parent, float min, float max, UnityAction<float> onChange = null)
        {
            var s = Add<Slider>(name, parent);
            s.minValue = min; s.maxValue = max;
            if (onChange != null) UnityEventTools.AddPersistentListener(s.onValueChanged, onChange);
            return s;
        }

        /// <summary>A canvas with the raycaster the UI needs, and a pop-up parent where asked.</summary>
        public static Canvas Canvas(string name, Transform parent = null, bool popUpParent = false)
        {
            // A new child holding the canvas; the raycaster lets pointers hit its graphics.
            var c = Add<Canvas>(name, parent);
            c.gameObject.AddComponent<GraphicRaycaster>();
            if (popUpParent) c.gameObject.AddComponent<PopUpParentCanvas>();
            return c;
        }
    }
}
