// Stand-in for the Unity engine: SceneManager over the host's scene list (loads destroy what is not DontDestroyOnLoad).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int handle) { this.handle = handle; }
        public int handle { get; }
        public string name => handle == Runtime.DontDestroyScene ? "DontDestroyOnLoad" : SceneManager.NameOf(handle);
        public int buildIndex => handle == Runtime.ActiveSceneHandle ? SceneManager.activeIndex : -1;
        public bool isLoaded => handle == Runtime.ActiveSceneHandle;
        public bool IsValid() => handle != 0;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var h = handle; return Runtime.Objects.Where(g => g && g.sceneHandle == h && g.transform.parent == null).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static int activeIndex = -1;
        static string activeName = "";
        static readonly List<(int index, AsyncOperation op)> queue = new List<(int, AsyncOperation)>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static string NameOf(int handle) => handle == Runtime.ActiveSceneHandle ? activeName : "";
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => EngineHost.Scenes.Count;
        public static Scene GetActiveScene() => new Scene(Runtime.ActiveSceneHandle);
        public static Scene GetSceneAt(int index) => GetActiveScene();
        public static Scene GetSceneByName(string name) => name == activeName ? GetActiveScene() : default;

        static int IndexOf(string name)
        {
            int i = EngineHost.Scenes.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { if (sceneBuildIndex >= 0) queue.Add((sceneBuildIndex, null)); }
        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(IndexOf(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            if (sceneBuildIndex >= 0) queue.Add((sceneBuildIndex, op));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(IndexOf(sceneName));

        internal static void ProcessLoads()
        {
            while (queue.Count > 0)
            {
                var (index, op) = queue[0];
                queue.RemoveAt(0);
                LoadNow(index);
                op?.Complete();
            }
        }

        internal static void LoadNow(int index)
        {
            if (index < 0 || index >= EngineHost.Scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            var old = GetActiveScene();
            foreach (var go in Runtime.Objects.Where(g => g && g.sceneHandle >= 0 && g.transform.parent == null).ToArray()) Runtime.DestroyNow(go);
            var (name, objects) = EngineHost.Scenes[index];
            Runtime.ActiveSceneHandle++;
            activeIndex = index;
            activeName = name;
            Time.levelLoadTime = Time.time;
            Runtime.Loading = true;
            var camera = new GameObject("Main Camera", false, true) { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            var created = new List<(Component c, SceneObject o)>();
            foreach (var o in objects)
            {
                var go = new GameObject(o.Name, false, o.Active);
                if (o.Parent != null) go.transform.SetParent(created.Last(x => x.c.gameObject.name == o.Parent).c.transform, false);
                foreach (var t in o.Components) created.Add((go.AddComponent(t), o));
            }
            foreach (var (c, o) in created)
            {
                Placeholders.Fill(c);
                foreach (var f in o.Fields)
                    foreach (var x in c.gameObject.GetComponents<Component>())
                    {
                        const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
                        x.GetType().GetField(f.Key, all)?.SetValue(x, f.Value);
                        x.GetType().GetProperty(f.Key, all)?.SetValue(x, f.Value);
                    }
            }
            Runtime.Loading = false;
            Runtime.FlushDeferred();
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            activeSceneChanged?.Invoke(old, GetActiveScene());
        }
    }
}
