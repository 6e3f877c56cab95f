// Stand-in for the Unity engine: SceneManager over the host's scene list (loads destroy what is not DontDestroyOnLoad).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int handle) { this.handle = handle; }
        public int handle { get; }
        public string name => handle == Runtime.DontDestroyScene ? "DontDestroyOnLoad" : SceneManager.NameOf(handle);
        public int buildIndex => handle == Runtime.ActiveSceneHandle ? SceneManager.activeIndex : -1;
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

        internal static string NameOf(int handle) => handle == Runtime.ActiveSceneHandle ? activeName : "";
        public static Scene GetActiveScene() => new Scene(Runtime.ActiveSceneHandle);

        static int IndexOf(string name)
        {
            int i = EngineHost.Scenes.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        public static void LoadScene(int sceneBuildIndex) { if (sceneBuildIndex >= 0) queue.Add((sceneBuildIndex, null)); }
        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            // Unlike Unity, where an async load is spread over later frames, the queued load runs
            // whole in ProcessLoads at the end of the current Frame, and the operation is
            // completed straight after it.
            if (sceneBuildIndex >= 0) queue.Add((sceneBuildIndex, op));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));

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
            foreach (var go in Runtime.Objects.Where(g => g && g.sceneHandle >= 0 && g.transform.parent == null).ToArray()) Runtime.DestroyNow(go);
            var (name, objects) = EngineHost.Scenes[index];
            Runtime.ActiveSceneHandle++;
            activeIndex = index;
            activeName = name;
            Runtime.Loading = true;
            // Each load adds this Main Camera at (0, 0, -10) before the listed objects, whereas a
            // Unity scene holds only the cameras saved in it.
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
            foreach (var (c, _) in created) Placeholders.Fill(c);
            foreach (var (go, o) in created.Select(x => (x.c.gameObject, x.o)).Distinct())
            {
                foreach (var f in o.Fields)
                    foreach (var x in go.GetComponents<Component>())
                    {
                        const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
                        x.GetType().GetField(f.Key, all)?.SetValue(x, f.Value);
                        x.GetType().GetProperty(f.Key, all)?.SetValue(x, f.Value);
                    }
            }
            Runtime.Loading = false;
            Runtime.FlushDeferred();
        }
    }
}
