// Stand-in for Unity's Input System devices (UnityEngine.InputSystem.Mouse and its controls); not the
// real package. There is no device: the start program and the tests feed Mouse.current (Press for a
// click seen in the next frame, SetPressed to hold, position.Set, scroll.SetForNextFrame).
using System;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        protected InputControl(string name, string device) { this.name = name; path = "/" + device + "/" + name; }
        public string name { get; }
        public string path { get; }
        public override string ToString() => path;
    }

    public abstract class InputDevice : InputControl
    {
        protected InputDevice(string name) : base(name, name) { }
        public bool added => true;
        public bool enabled => true;
    }

    public abstract class Pointer : InputDevice
    {
        protected Pointer(string name) : base(name)
        {
            position = new Vector2Control("position", name);
            delta = new Vector2Control("delta", name);
            press = new ButtonControl("press", name);
        }
        public Vector2Control position { get; }
        public Vector2Control delta { get; }
        public ButtonControl press { get; }
    }

    public class Mouse : Pointer
    {
        static Mouse mouse;
        static Mouse() { Engine.OnReset += () => mouse = new Mouse(); }

        /// <summary>The mouse (there is always one here); its state is fed by the start program.</summary>
        public static Mouse current { get => mouse ??= new Mouse(); set => mouse = value; }

        public Mouse() : base("Mouse")
        {
            leftButton = new ButtonControl("leftButton", "Mouse");
            rightButton = new ButtonControl("rightButton", "Mouse");
            middleButton = new ButtonControl("middleButton", "Mouse");
            scroll = new Vector2Control("scroll", "Mouse");
        }

        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }
        public Vector2Control scroll { get; }
        public void MakeCurrent() => current = this;

        internal ButtonControl TryGetButton(string control)
        {
            switch (control)
            {
                case "leftButton": case "press": return leftButton;
                case "rightButton": return rightButton;
                case "middleButton": return middleButton;
                default: return null;
            }
        }

        internal Vector2Control TryGetVector(string control)
        {
            switch (control)
            {
                case "position": return position;
                case "delta": return delta;
                case "scroll": return scroll;
                default: return null;
            }
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        // Frames (Engine.FrameCount) in which the button goes down and comes up again.
        long downFrame = -10, upFrame = -10;

        public ButtonControl(string name, string device) : base(name, device) { }

        public bool isPressed { get { long f = Engine.FrameCount; return f >= downFrame && f < upFrame; } }
        public bool wasPressedThisFrame => Engine.FrameCount == downFrame;
        public bool wasReleasedThisFrame => Engine.FrameCount == upFrame;
        public float ReadValue() => isPressed ? 1f : 0f;

        /// <summary>Stand-in's feed: a click, down in the next frame and up in the one after.</summary>
        public void Press()
        {
            downFrame = Engine.FrameCount + 1;
            upFrame = downFrame + 1;
        }

        /// <summary>Stand-in's feed: holds the button down from the next frame, or lets it go in the next frame.</summary>
        public void SetPressed(bool pressed)
        {
            long next = Engine.FrameCount + 1;
            bool down = next >= downFrame && next < upFrame;
            if (pressed && !down) { downFrame = next; upFrame = long.MaxValue; }
            else if (!pressed && down) upFrame = Math.Max(next, downFrame + 1);
        }
    }

    public class Vector2Control : InputControl
    {
        Vector2 held;
        Vector2 once;
        long onceFrame = -10;

        public Vector2Control(string name, string device) : base(name, device) { }

        public Vector2 ReadValue() => Engine.FrameCount == onceFrame ? once : held;
        public Vector2 value => ReadValue();

        /// <summary>Stand-in's feed: holds the value until it is set again.</summary>
        public void Set(Vector2 value) => held = value;
        /// <summary>Stand-in's feed: the value is read in the next frame only (a scroll or a move), then the held value again.</summary>
        public void SetForNextFrame(Vector2 value) { once = value; onceFrame = Engine.FrameCount + 1; }
    }
}
