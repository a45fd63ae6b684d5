// Stand-in for UnityEngine.Input (the legacy input manager; the Unity engine is not on this
// machine). There is no device: the start program and the tests feed it with Press, SetAxis,
// Scroll; a press is seen for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        // Only the Jump button is mapped (to Space).
        public static bool GetButtonDown(string name) => name == "Jump" && GetKeyDown(KeyCode.Space);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static float GetAxisRaw(string name) => GetAxis(name);

        // Presses a key for the next frame.
        public static void Press(KeyCode key) => down.Add(key);
        // Holds an axis ("Horizontal", "Vertical", "Mouse X", "Mouse Y") at a value until changed.
        public static void SetAxis(string name, float value) => axes[name] = value;
        // Turns the scroll wheel for the next frame.
        public static void Scroll(Vector2 delta) => mouseScrollDelta = delta;

        internal static void EndFrame() { down.Clear(); mouseScrollDelta = Vector2.zero; }
        internal static void ResetInput() { down.Clear(); axes.Clear(); mouseScrollDelta = Vector2.zero; }
    }
}
