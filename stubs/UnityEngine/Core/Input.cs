// Stand-in for UnityEngine.Input (the legacy input manager; the Unity engine is not on this
// machine). There is no device: the start program and the tests feed it with Press, Hold, MoveMouse
// and Scroll; a press, a mouse move and a scroll are seen for one frame.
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
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        static Vector2 mouseDelta;

        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        // Only the Jump button is mapped (to Space).
        public static bool GetButtonDown(string name) => name == "Jump" && GetKeyDown(KeyCode.Space);
        // The default input manager's axes: the move axes from held W/A/S/D or arrows, the mouse's from its movement.
        public static float GetAxis(string name) => name switch
        {
            "Horizontal" => Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Held(KeyCode.W, KeyCode.UpArrow) - Held(KeyCode.S, KeyCode.DownArrow),
            "Mouse X" => mouseDelta.x,
            "Mouse Y" => mouseDelta.y,
            _ => 0f,
        };
        public static float GetAxisRaw(string name) => GetAxis(name);
        static float Held(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;

        // Presses a key for the next frame.
        public static void Press(KeyCode key) => down.Add(key);
        // Holds a key down, or lets it go.
        public static void Hold(KeyCode key, bool on) { if (on) held.Add(key); else held.Remove(key); }
        // Moves the mouse by a delta in the next frame.
        public static void MoveMouse(Vector2 delta) => mouseDelta = delta;
        // Turns the scroll wheel for the next frame.
        public static void Scroll(Vector2 delta) => mouseScrollDelta = delta;

        internal static void EndFrame() { down.Clear(); mouseDelta = mouseScrollDelta = Vector2.zero; }
        internal static void ResetInput() { EndFrame(); held.Clear(); }
    }
}
