// Stand-in for UnityEngine.Android.Permission (the Unity engine is not on this machine): plain state.
// Off Android every permission is granted; on Android (Application.platform set by the start program)
// a permission is granted once requested, as when the user accepts the system dialog
// (Permission.GrantOnRequest = false plays a user who refuses).
using System;
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public class PermissionCallbacks
    {
        public event Action<string> PermissionGranted;
        public event Action<string> PermissionDenied;
        public event Action<string> PermissionDeniedAndDontAskAgain;
        internal void Raise(string permission, bool granted) { if (granted) PermissionGranted?.Invoke(permission); else PermissionDenied?.Invoke(permission); }
    }

    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA";
        public const string Microphone = "android.permission.RECORD_AUDIO";
        public const string FineLocation = "android.permission.ACCESS_FINE_LOCATION";
        public const string CoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        static readonly HashSet<string> granted = new HashSet<string>();
        static readonly List<string> requests = new List<string>();

        /// <summary>Stand-in's setting: whether the simulated user accepts a request (true by default).</summary>
        public static bool GrantOnRequest = true;
        /// <summary>Stand-in's record of the permissions requested, oldest first.</summary>
        public static IReadOnlyList<string> Requests => requests;

        static Permission() { Engine.OnReset += () => { granted.Clear(); requests.Clear(); GrantOnRequest = true; }; }

        public static bool HasUserAuthorizedPermission(string permission) =>
            Application.platform != RuntimePlatform.Android || (permission != null && granted.Contains(permission));

        public static void RequestUserPermission(string permission) => RequestUserPermission(permission, null);

        public static void RequestUserPermission(string permission, PermissionCallbacks callbacks)
        {
            if (permission == null) return;
            requests.Add(permission);
            bool ok = HasUserAuthorizedPermission(permission) || GrantOnRequest;
            if (ok) granted.Add(permission);
            callbacks?.Raise(permission, ok);
        }

        public static void RequestUserPermissions(string[] permissions) { foreach (var p in permissions) RequestUserPermission(p); }
    }
}
