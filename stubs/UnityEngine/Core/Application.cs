// Stand-in for UnityEngine.Application, Debug, Cursor, Resources, TextAsset, ScriptableObject and
// textures (the Unity engine is not on this machine). The start program sets isEditor and platform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        static bool editor;
        static RuntimePlatform? platformSet;
        public static bool isEditor => editor;
        public static RuntimePlatform platform => platformSet ?? (editor ? RuntimePlatform.LinuxEditor : RuntimePlatform.LinuxPlayer);
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        /// <summary>
        /// Fixed here; Unity returns the version set in the project's Player Settings.
        /// </summary>
        public static string version => "1.0.0";
        /// <summary>
        /// A folder under the system temp path here; Unity gives a per-application folder that
        /// depends on the platform.
        /// </summary>
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "Game-persistent");
        public static event Func<bool> wantsToQuit;
        // True once Quit went through (no wantsToQuit handler refused it).
        public static bool HasQuit { get; private set; }

        public static void SetEditor(bool value) => editor = value;
        public static void SetPlatform(RuntimePlatform? value) => platformSet = value;

        public static void Quit()
        {
            if (wantsToQuit != null)
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                    if (!handler()) return;
            // Quit only records the outcome here; Unity closes the player when no handler refuses,
            // and ignores Quit in the editor.
            HasQuit = true;
        }
        internal static void ResetApplication() { HasQuit = false; wantsToQuit = null; }
    }

    public static class Debug
    {
        // Every message logged, newest last (the console's history).
        public static readonly List<string> Messages = new List<string>();
        static void Write(string kind, object message)
        {
            string text = kind + message;
            lock (Messages) { Messages.Add(text); if (Messages.Count > 2000) Messages.RemoveAt(0); }
            Console.Error.WriteLine(text);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public enum CursorMode { Auto }
    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text ?? ""; }
        public string text { get; }
        public override string ToString() => text;
    }

    public class Texture2D : Object { }

    public static class Resources
    {
        // The folder that stands for the project's Resources folders (beside the program by default).
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            string basePath = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(basePath);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(basePath));
            if (file == null) return null;
            string text = File.ReadAllText(file);
            Object result;
            // Only ScriptableObject subclasses, filled from the file's JSON, and TextAsset load
            // here; any other type gives null, while Unity loads such assets too.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                JsonUtility.FromJsonOverwrite(text, so);
                // A loaded asset wakes once its data is in.
                type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(so, null);
                result = so;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset))) result = new TextAsset(text);
            else return null;
            result.name = Path.GetFileNameWithoutExtension(file);
            return (T)result;
        }
    }
}
