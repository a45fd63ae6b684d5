// Stand-in for UnityEngine.Application, Debug, Cursor, Resources, TextAsset, ScriptableObject and
// textures (the Unity engine is not on this machine). The start program sets isEditor and platform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        static bool editor;
        static RuntimePlatform? platformSet;
        public static bool isEditor => editor;
        public static RuntimePlatform platform => platformSet ?? (editor ? RuntimePlatform.LinuxEditor : RuntimePlatform.LinuxPlayer);
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "Game-persistent");
        public static string dataPath => AppContext.BaseDirectory;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        /// <summary>True once Quit went through (no wantsToQuit handler refused it).</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Plays the editor (isEditor true) or a build; the start program's flag.</summary>
        public static void SetEditor(bool value) => editor = value;
        /// <summary>Sets the platform the program runs as (a build on this machine by default).</summary>
        public static void SetPlatform(RuntimePlatform? value) => platformSet = value;

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null)
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                    if (!handler()) return;
            HasQuit = true;
            quitting?.Invoke();
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        internal static void ResetApplication() { HasQuit = false; wantsToQuit = null; quitting = null; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message logged, newest last (the console's history).</summary>
        public static readonly List<string> Messages = new List<string>();
        static void Write(string kind, object message)
        {
            string text = kind + message;
            lock (Messages) { Messages.Add(text); if (Messages.Count > 2000) Messages.RemoveAt(0); }
            Console.Error.WriteLine(text);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception: ", exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
        public static void Assert(bool condition, object message = null) { if (!condition) LogError("Assertion failed " + message); }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
        public long dataSize => bytes.Length;
        public override string ToString() => content;
    }

    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public class Sprite : Object { public Texture2D texture { get; set; } }

    public static class Resources
    {
        /// <summary>The folder that stands for the project's Resources folders (beside the program by default).</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            string basePath = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(basePath);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(basePath));
            if (file == null) return null;
            string text = File.ReadAllText(file);
            Object result;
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
            return result;
        }
    }
}
