// Stand-in for the Unity engine (not the engine): scenes, built by the host's code, loaded at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene { name = "DontDestroyOnLoad", buildIndex = -1, handle = -1 };
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        static Scene active;
        static int nextHandle;
        static (int index, AsyncOperation op)? pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static int sceneCountInBuildSettings => buildList.Count;

        internal static void Reset()
        {
            buildList.Clear(); active = default; pending = null; sceneLoaded = null; sceneUnloaded = null;
        }

        public static Scene GetActiveScene() => active;

        static int IndexOf(string name)
        {
            int i = buildList.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return i;
        }
        static bool Valid(int index)
        {
            if (index >= 0 && index < buildList.Count) return true;
            Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        public static void LoadScene(string sceneName) { int i = IndexOf(sceneName); if (i >= 0) LoadScene(i); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!Valid(sceneBuildIndex)) return;
            pending = (sceneBuildIndex, new AsyncOperation());
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            if (active.name == sceneName) World.UnloadAllButKept();
            op.Complete();
            return op;
        }

        internal static void DoPendingLoad()
        {
            if (pending == null) return;
            var (index, op) = pending.Value;
            if (!op.allowSceneActivation) return;
            pending = null;
            LoadNow(index);
            op.Complete();
        }

        internal static void LoadNow(int index)
        {
            Scene old = active;
            World.UnloadAllButKept();
            if (old.IsValid()) sceneUnloaded?.Invoke(old);
            active = new Scene { name = buildList[index].name, buildIndex = index, handle = ++nextHandle };
            World.Build(buildList[index].build);
            foreach (Delegate d in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try { ((Action<Scene, LoadSceneMode>)d)(active, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void LoadNow(string name) { int i = IndexOf(name); if (i >= 0) LoadNow(i); }
    }
}
