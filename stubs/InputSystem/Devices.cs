// Stand-in for Unity's Input System devices (UnityEngine.InputSystem.Mouse, the XR controllers and
// their buttons); not the real package. There is no device: the start program feeds Mouse.current
// and XRController.leftHand and rightHand (Press for a click seen in the next frame).
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        static Mouse mouse;
        static Mouse() { Engine.OnReset += () => mouse = new Mouse(); }

        public static Mouse current => mouse ??= new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem.XR
{
    public class XRController
    {
        static XRController left, right;
        static XRController() { Engine.OnReset += () => left = right = null; }

        public static XRController leftHand => left ??= new XRController();
        public static XRController rightHand => right ??= new XRController();
        public ButtonControl triggerPressed { get; } = new ButtonControl();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        // The frame (Engine.FrameCount) in which the button goes down.
        long downFrame = -10;

        public bool wasPressedThisFrame => Engine.FrameCount == downFrame;

        // Stand-in's feed: a click, down in the next frame.
        public void Press() => downFrame = Engine.FrameCount + 1;
    }
}
