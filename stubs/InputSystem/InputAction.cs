// Stand-in for Unity's Input System package (UnityEngine.InputSystem): InputAction with its bindings;
// not the real package. There is no device: an action is performed by a bound key pressed through
// UnityEngine.Input (the start program's "key" command) or a bound XR controller trigger.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { }

    [Serializable]
    public struct InputBinding
    {
        public string path;
    }

    [Serializable]
    public sealed class InputAction
    {
        List<InputBinding> m_Bindings = new List<InputBinding>();
        [NonSerialized] bool m_Enabled;

        public InputAction() { }
        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            if (!string.IsNullOrEmpty(binding)) m_Bindings.Add(new InputBinding { path = binding });
        }

        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings.ToArray());
        // True in the frame a bound key ("<Keyboard>/e") or trigger ("<XRController>{RightHand}/triggerPressed",
        // either hand without the usage) went down, while enabled.
        public bool triggered => m_Enabled && m_Bindings.Any(b => KeyOf(b.path) is KeyCode k ? Input.GetKeyDown(k) : TriggerOf(b.path));

        public void Enable() => m_Enabled = true;
        public void Disable() => m_Enabled = false;

        static KeyCode? KeyOf(string path) =>
            path != null && path.StartsWith("<Keyboard>/") && Enum.TryParse(path.Substring(11), true, out KeyCode code) ? code : null;

        static bool TriggerOf(string path) => path != null && path.StartsWith("<XRController>") && path.EndsWith("/triggerPressed")
            && (!path.Contains("{RightHand}") && XR.XRController.leftHand.triggerPressed.wasPressedThisFrame
                || !path.Contains("{LeftHand}") && XR.XRController.rightHand.triggerPressed.wasPressedThisFrame);
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue>
    {
        readonly TValue[] m_Array;
        public ReadOnlyArray(TValue[] array) { m_Array = array; }
        public int Count => m_Array?.Length ?? 0;
    }
}
