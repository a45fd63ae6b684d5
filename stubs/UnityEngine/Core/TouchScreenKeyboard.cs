// Stand-in for UnityEngine.TouchScreenKeyboard (the Unity engine is not on this machine): there is
// no on-screen keyboard here; Open shows nothing.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default = 0, EmailAddress = 7 }

    public class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default) => new TouchScreenKeyboard();
    }
}
