// Stand-in for Unity's Input System package (UnityEngine.InputSystem): InputAction with its bindings;
// not the real package. There is no device: an action is performed by its bound Mouse button, by a
// bound key pressed through UnityEngine.Input (the start program's "key" command), or by Trigger().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    [Serializable]
    public struct InputBinding
    {
        public string name;
        public string path;
        public string overridePath;
        public string interactions;
        public string processors;
        public string groups;
        public string action;
        public bool isComposite;
        public bool isPartOfComposite;

        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        {
            this.path = path; this.action = action; this.groups = groups; this.processors = processors; this.interactions = interactions; this.name = name;
            overridePath = null; isComposite = false; isPartOfComposite = false;
        }
        public string effectivePath => string.IsNullOrEmpty(overridePath) ? path : overridePath;
        public override string ToString() => effectivePath ?? "";
    }

    [Serializable]
    public sealed class InputAction
    {
        [SerializeField] string m_Name = "";
        [SerializeField] InputActionType m_Type;
        [SerializeField] string m_ExpectedControlType;
        [SerializeField] List<InputBinding> m_Bindings = new List<InputBinding>();
        [NonSerialized] bool m_Enabled;
        [NonSerialized] long m_TriggerFrame = -1;

        [field: NonSerialized] public event Action<CallbackContext> started;
        [field: NonSerialized] public event Action<CallbackContext> performed;
        [field: NonSerialized] public event Action<CallbackContext> canceled;

        public InputAction() { }
        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            m_Name = name ?? "";
            m_Type = type;
            m_ExpectedControlType = expectedControlType;
            if (!string.IsNullOrEmpty(binding)) m_Bindings.Add(new InputBinding(binding, m_Name, null, processors, interactions));
        }

        public string name => m_Name;
        public InputActionType type => m_Type;
        public string expectedControlType { get => m_ExpectedControlType; set => m_ExpectedControlType = value; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings.ToArray());
        public bool enabled => m_Enabled;
        public InputActionPhase phase => !m_Enabled ? InputActionPhase.Disabled : IsPressed() ? InputActionPhase.Performed : InputActionPhase.Waiting;
        /// <summary>True in the frame the action was performed.</summary>
        public bool triggered => WasPerformedThisFrame();

        public void Enable() => m_Enabled = true;
        public void Disable() => m_Enabled = false;

        internal void AddBindingInternal(InputBinding binding) => m_Bindings.Add(binding);

        public bool WasPerformedThisFrame() => m_Enabled && (m_TriggerFrame == Engine.FrameCount || m_Bindings.Any(b => BindingPressedThisFrame(b.effectivePath)));
        public bool WasPressedThisFrame() => WasPerformedThisFrame();
        public bool IsPressed() => m_Enabled && (m_TriggerFrame == Engine.FrameCount || m_Bindings.Any(b => BindingHeld(b.effectivePath)));

        public TValue ReadValue<TValue>() where TValue : struct
        {
            object value;
            if (typeof(TValue) == typeof(float)) value = IsPressed() ? 1f : 0f;
            else if (typeof(TValue) == typeof(bool)) value = IsPressed();
            else if (typeof(TValue) == typeof(Vector2))
            {
                string path = m_Bindings.Select(b => b.effectivePath).FirstOrDefault(p => p != null && p.StartsWith("<Mouse>/"));
                var control = path == null || !m_Enabled ? null : Mouse.current?.TryGetVector(path.Substring(8));
                value = control != null ? control.ReadValue() : Vector2.zero;
            }
            else return default;
            return (TValue)value;
        }

        /// <summary>Stand-in's feed (not in the real package): performs the action now, seen as triggered in the next frame. Nothing happens while it is disabled.</summary>
        public void Trigger()
        {
            if (!m_Enabled) return;
            m_TriggerFrame = Engine.FrameCount + 1;
            started?.Invoke(new CallbackContext(this, InputActionPhase.Started));
            performed?.Invoke(new CallbackContext(this, InputActionPhase.Performed));
            canceled?.Invoke(new CallbackContext(this, InputActionPhase.Canceled));
        }

        static bool BindingPressedThisFrame(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            if (path.StartsWith("<Mouse>/")) return Mouse.current?.TryGetButton(path.Substring(8))?.wasPressedThisFrame ?? false;
            return KeyOf(path) is KeyCode k && Input.GetKeyDown(k);
        }

        static bool BindingHeld(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            if (path.StartsWith("<Mouse>/")) return Mouse.current?.TryGetButton(path.Substring(8))?.isPressed ?? false;
            return KeyOf(path) is KeyCode k && Input.GetKey(k);
        }

        static KeyCode? KeyOf(string path)
        {
            if (!path.StartsWith("<Keyboard>/")) return null;
            string key = path.Substring(11);
            switch (key.ToLowerInvariant())
            {
                case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "leftshift": return KeyCode.LeftShift;
                case "leftctrl": return KeyCode.LeftControl;
                case "uparrow": return KeyCode.UpArrow;
                case "downarrow": return KeyCode.DownArrow;
                case "leftarrow": return KeyCode.LeftArrow;
                case "rightarrow": return KeyCode.RightArrow;
            }
            if (key.Length == 1 && char.IsDigit(key[0])) return KeyCode.Alpha0 + (key[0] - '0');
            return Enum.TryParse(key, true, out KeyCode code) ? code : (KeyCode?)null;
        }

        public override string ToString() => m_Bindings.Count == 0 ? m_Name : m_Name + "[" + string.Join(",", m_Bindings.Select(b => b.effectivePath)) + "]";

        public struct CallbackContext
        {
            readonly InputAction m_Action;
            public CallbackContext(InputAction action, InputActionPhase phase) { m_Action = action; this.phase = phase; }
            public InputAction action => m_Action;
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => m_Action == null ? default : m_Action.ReadValue<TValue>();
        }
    }

    public static class InputActionSetupExtensions
    {
        public static BindingSyntax AddBinding(this InputAction action, string path, string interactions = null, string processors = null, string groups = null)
        {
            action.AddBindingInternal(new InputBinding(path, action.name, groups, processors, interactions));
            return new BindingSyntax(action);
        }

        public struct BindingSyntax
        {
            readonly InputAction m_Action;
            internal BindingSyntax(InputAction action) { m_Action = action; }
            public bool valid => m_Action != null;
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] m_Array;
        public ReadOnlyArray(TValue[] array) { m_Array = array; }
        public int Count => m_Array?.Length ?? 0;
        public TValue this[int index] => m_Array == null ? throw new ArgumentOutOfRangeException(nameof(index)) : m_Array[index];
        public TValue[] ToArray() => m_Array == null ? new TValue[0] : (TValue[])m_Array.Clone();
        public int IndexOf(Predicate<TValue> predicate) => m_Array == null ? -1 : Array.FindIndex(m_Array, predicate);
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_Array ?? new TValue[0])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
