// Stand-in for UnityEngine.SceneManagement (the Unity engine is not on this machine): scenes are
// built by the builder that the start program registered for each build index; a Single load
// destroys the old scene's objects except those kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int handleValue;
        public string name => SceneManager.NameOf(handleValue);
        public GameObject[] GetRootGameObjects() { int h = handleValue; return Engine.AllGameObjects().Where(g => g.sceneHandle == h && g.transform.parent == null).ToArray(); }
    }

    public static class SceneManager
    {
        class Load { public AsyncOperation op; public int buildIndex; public bool ready; }

        static readonly Dictionary<int, (string name, Action build)> builders = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<int, string> loaded = new Dictionary<int, string>();
        static readonly List<Load> loads = new List<Load>();
        static int activeHandle, nextHandle = 1, buildingHandle;
        internal const int DontDestroyHandle = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Registers the builder that makes a scene's objects (the start program's part).
        public static void RegisterScene(int buildIndex, string name, Action build) => builders[buildIndex] = (name, build);

        internal static string NameOf(int handle) => handle == DontDestroyHandle ? "DontDestroyOnLoad" : loaded.TryGetValue(handle, out var n) ? n : null;
        internal static int NewObjectHandle => buildingHandle != 0 ? buildingHandle : activeHandle;
        internal static void SetHandleRecursive(GameObject go, int handle)
        {
            go.sceneHandle = handle;
            foreach (var c in go.transform.children) SetHandleRecursive(c.gameObject, handle);
        }

        /// <summary>
        /// Before any scene has been activated, the handle here is 0 and the scene's name is null,
        /// unlike Unity, where there is always a valid active scene.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { handleValue = activeHandle };

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            SetHandleRecursive(go, scene.handleValue);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneBuildIndex)) throw new ArgumentException("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            var load = new Load { op = new AsyncOperation(), buildIndex = sceneBuildIndex };
            loads.Add(load);
            return load.op;
        }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneBuildIndex, mode);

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
            foreach (var old in loaded.Keys.ToArray())
            {
                foreach (var go in new Scene { handleValue = old }.GetRootGameObjects()) Engine.DestroyNow(go);
                loaded.Remove(old);
            }
            var (name, build) = builders[load.buildIndex];
            int handle = nextHandle++;
            loaded[handle] = name;
            activeHandle = handle;
            buildingHandle = handle;
            try { Engine.Build(build); }
            finally { buildingHandle = 0; }
            sceneLoaded?.Invoke(new Scene { handleValue = handle }, LoadSceneMode.Single);
            load.op.isDone = true;
        }

        internal static void ResetScenes() { loaded.Clear(); loads.Clear(); builders.Clear(); activeHandle = 0; nextHandle = 1; buildingHandle = 0; }
    }
}
