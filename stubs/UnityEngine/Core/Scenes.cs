// Stand-in for UnityEngine.SceneManagement (the Unity engine is not on this machine): scenes are
// built by the builder that the start program registered for each build index; a Single load
// destroys the old scene's objects except those kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handleValue;
        public int handle => handleValue;
        public string name => SceneManager.Info(handleValue)?.name;
        public int buildIndex => SceneManager.Info(handleValue)?.buildIndex ?? -1;
        public bool isLoaded => SceneManager.Info(handleValue) != null;
        public bool IsValid() => isLoaded;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { int h = handleValue; return Engine.AllGameObjects().Where(g => g.sceneHandle == h && g.transform.parent == null).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
        public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handleValue;
    }

    public static class SceneManager
    {
        internal class SceneInfo { public string name; public int buildIndex; }
        class Load { public AsyncOperation op; public int buildIndex; public LoadSceneMode mode; public bool ready; }

        static readonly Dictionary<int, (string name, Action build)> builders = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<int, SceneInfo> loaded = new Dictionary<int, SceneInfo>();
        static readonly List<Load> loads = new List<Load>();
        static int activeHandle, nextHandle = 1, buildingHandle;
        internal const int DontDestroyHandle = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => builders.Count;

        /// <summary>Registers the builder that makes a scene's objects (the start program's part).</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => builders[buildIndex] = (name, build);

        internal static SceneInfo Info(int handle) => handle == DontDestroyHandle ? new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1 } : loaded.TryGetValue(handle, out var i) ? i : null;
        internal static int NewObjectHandle => buildingHandle != 0 ? buildingHandle : activeHandle;
        internal static Scene SceneOf(GameObject go) => new Scene { handleValue = go.sceneHandle };
        internal static void SetHandleRecursive(GameObject go, int handle)
        {
            go.sceneHandle = handle;
            foreach (var c in go.transform.children) SetHandleRecursive(c.gameObject, handle);
        }

        public static Scene GetActiveScene() => new Scene { handleValue = activeHandle };
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; var old = GetActiveScene(); activeHandle = scene.handle; activeSceneChanged?.Invoke(old, scene); return true; }
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene { handleValue = loaded.FirstOrDefault(p => p.Value.buildIndex == buildIndex).Key };
        public static Scene GetSceneByName(string name) => new Scene { handleValue = loaded.FirstOrDefault(p => p.Value.name == name).Key };

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            SetHandleRecursive(go, scene.handle);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneBuildIndex)) throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            var load = new Load { op = new AsyncOperation(), buildIndex = sceneBuildIndex, mode = mode };
            loads.Add(load);
            return load.op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(IndexOf(sceneName), mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneBuildIndex, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);
        static int IndexOf(string name) => builders.FirstOrDefault(p => p.Value.name == name || name.EndsWith("/" + p.Value.name + ".unity")).Key;

        internal static void ProcessLoads()
        {
            foreach (var load in loads.ToArray())
            {
                if (!load.ready) { load.ready = true; load.op.progress = 0.9f; continue; }
                if (!load.op.allowSceneActivation) continue;
                loads.Remove(load);
                Activate(load);
            }
        }

        static void Activate(Load load)
        {
            if (load.mode == LoadSceneMode.Single)
                foreach (var old in loaded.Keys.ToArray())
                {
                    var scene = new Scene { handleValue = old };
                    foreach (var go in scene.GetRootGameObjects()) Engine.DestroyNow(go);
                    loaded.Remove(old);
                    sceneUnloaded?.Invoke(scene);
                }
            var (name, build) = builders[load.buildIndex];
            int handle = nextHandle++;
            loaded[handle] = new SceneInfo { name = name, buildIndex = load.buildIndex };
            var previous = GetActiveScene();
            if (load.mode == LoadSceneMode.Single || activeHandle == 0) activeHandle = handle;
            buildingHandle = handle;
            try { Engine.Build(build); }
            finally { buildingHandle = 0; }
            Time.SceneLoaded();
            var loadedScene = new Scene { handleValue = handle };
            if (activeHandle == handle) activeSceneChanged?.Invoke(previous, loadedScene);
            sceneLoaded?.Invoke(loadedScene, load.mode);
            load.op.isDone = true;
        }

        internal static void ResetScenes() { loaded.Clear(); loads.Clear(); builders.Clear(); activeHandle = 0; nextHandle = 1; buildingHandle = 0; }
    }
}
