// Stand-in for UnityEngine.Android.Permission (the Unity engine is not on this machine): plain state.
// Off Android every permission is granted; on Android (Application.platform set by the start program)
// a permission is granted once requested, as when the user accepts the system dialog.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Microphone = "android.permission.RECORD_AUDIO";

        static readonly HashSet<string> granted = new HashSet<string>();

        static Permission() { Engine.OnReset += granted.Clear; }

        public static bool HasUserAuthorizedPermission(string permission) =>
            Application.platform != RuntimePlatform.Android || (permission != null && granted.Contains(permission));

        public static void RequestUserPermission(string permission) { if (permission != null) granted.Add(permission); }
    }
}
