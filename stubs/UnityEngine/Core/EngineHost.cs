// Stand-in for the Unity engine: the host's side (settings, scene list, boot, frame stepping, touches, pause and quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>An object of a scene: its name, the components it holds, and whether it starts active.</summary>
    public sealed class SceneObject
    {
        public string Name;
        public Type[] Components;
        public bool Active = true;
        /// <summary>Field values set in the scene (the inspector's), by field name.</summary>
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        /// <summary>The name of an earlier object of the scene that this one sits under (at its origin).</summary>
        public string Parent;
        public SceneObject(string name, bool active, params Type[] components) { Name = name; Active = active; Components = components; }
        public SceneObject(params Type[] components) : this(components[0].Name, true, components) { }
    }

    /// <summary>What the Unity player does for the scripts: holds the build's scenes, boots, steps frames and feeds input.</summary>
    public static class EngineHost
    {
        static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : fallback;
        public static string ServerUrl = Env("UNITY_SERVER_URL", "http://127.0.0.1:5080");
        public static string PlayerPrefsPath = Env("UNITY_PLAYERPREFS", Path.Combine("player", "PlayerPrefs.json"));
        public static string PersistentDataPath = Env("UNITY_PERSISTENT_DATA_PATH", Path.Combine("player", "data"));
        public static SystemLanguage Language = Enum.TryParse(Env("UNITY_SYSTEM_LANGUAGE", "Japanese"), out SystemLanguage l) ? l : SystemLanguage.Japanese;
        public static string Version = "1.0", ProductName = "Game";
        public static string DeviceId => Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Path.GetFullPath(PlayerPrefsPath)))).Substring(0, 16).ToLowerInvariant();
        public static float FrameTime = 1f / 60f;
        /// <summary>How many placeholders fill a null array of references; "Type.field" entries override it.</summary>
        public static int DefaultArrayLength = 3;
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
        /// <summary>What the prefab set on a placeholder part (or on each part of an array), by "Type.field" of its holder (a field named here is its own part, not the scene's): "active" shows a GameObject, other names are the part's fields.</summary>
        public static readonly Dictionary<string, Dictionary<string, object>> PartFields = new Dictionary<string, Dictionary<string, object>>();
        public static Action<LogType, string> LogSink = (t, m) => Console.Error.WriteLine(t + ": " + m);
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>The clips heard so far (played by a source that is not muted).</summary>
        public static readonly List<string> Played = new List<string>();
        public static bool QuitRequested { get; private set; }
        internal static readonly List<(string name, SceneObject[] objects)> Scenes = new List<(string, SceneObject[])>();

        public static void AddScene(string name, params SceneObject[] objects) => Scenes.Add((name, objects));

        /// <summary>Loads the first scene of the build, then runs the [RuntimeInitializeOnLoadMethod] methods.</summary>
        public static void Boot(params Assembly[] assemblies)
        {
            SceneManager.LoadNow(0);
            foreach (var m in assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                m.Invoke(null, null);
            SceneManager.ProcessLoads();
        }

        public static void Frame() => Runtime.Frame();
        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Runtime.Frame(); }
        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        public static void Touch(Vector2 screenPoint) => Input.TouchAt(screenPoint);
        public static void Release() => Input.Release();
        public static void PressKey(KeyCode key) => Input.Press(key);

        public static void Pause(bool paused) => Runtime.Broadcast("OnApplicationPause", paused);
        public static void Quit()
        {
            Runtime.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Networking.WebRequests.CompletePending(); // what the app sent while pausing still reaches the server
            QuitRequested = true;
        }
        internal static void RequestQuit() => QuitRequested = true;

        /// <summary>The live objects of the active scene and of DontDestroyOnLoad, roots first.</summary>
        public static IEnumerable<GameObject> SceneObjects() =>
            Runtime.Objects.Where(g => g && (g.sceneHandle == Runtime.ActiveSceneHandle || g.sceneHandle == Runtime.DontDestroyScene));
    }
}
