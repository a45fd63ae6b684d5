// Stand-in for UnityEngine.TouchScreenKeyboard (the Unity engine is not on this machine): there is
// no on-screen keyboard here; Open keeps what was asked for.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public TouchScreenKeyboardType type { get; private set; }
        public bool active { get; set; } = true;
        public static bool isSupported => Application.isMobilePlatform;
        TouchScreenKeyboard(string text, TouchScreenKeyboardType type) { this.text = text; this.type = type; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default) => new TouchScreenKeyboard(text, keyboardType);
    }
}
