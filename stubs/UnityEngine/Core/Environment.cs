// Stand-in for the Unity engine: Time, Input (fed by the host), Application, Screen, SystemInfo, Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly EngineHost.FrameTime here, unlike Unity, which measures the
        /// real time between frames.
        /// </summary>
        public static float deltaTime => unscaledDeltaTime * timeScale;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This follows the frame-stepped clock rather than wall time as in Unity, so it moves only
        /// when the host steps frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; time += deltaTime; unscaledTime += unscaledDeltaTime; }
    }


    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly List<KeyCode> pendingDown = new List<KeyCode>();
        static Vector2 touchPos, lastPos;
        static bool touching, pendingBegin, pendingRelease;
        static TouchPhase phase;

        internal static void Press(KeyCode key) => pendingDown.Add(key);
        internal static void TouchAt(Vector2 p) { touchPos = p; if (!touching) pendingBegin = true; pendingRelease = false; }
        internal static void Release() => pendingRelease = true;

        internal static void BeginFrame()
        {
            down.UnionWith(pendingDown);
            pendingDown.Clear();
            if (pendingBegin) { pendingBegin = false; touching = true; phase = TouchPhase.Began; lastPos = touchPos; }
            else if (touching && pendingRelease) { pendingRelease = false; phase = TouchPhase.Ended; }
            else if (touching) phase = touchPos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
        }
        internal static void EndFrame()
        {
            down.Clear();
            if (touching && phase == TouchPhase.Ended) touching = false;
            lastPos = touchPos;
        }

        public static int touchCount => touching ? 1 : 0;
        /// <summary>
        /// The index is ignored and there is at most one touch, unlike Unity, which tracks several
        /// touches.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { position = touchPos, phase = phase };
        public static Vector3 mousePosition => touchPos;
        public static bool GetMouseButton(int button) => button == 0 && touching;
        public static bool GetMouseButtonDown(int button) => button == 0 && touching && phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && touching && phase == TouchPhase.Ended;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }


    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
        public static string version => EngineHost.Version;
        public static string productName => EngineHost.ProductName;
        public static string installerName => "com.android.vending";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => EngineHost.Language;
        public static bool isPlaying => true;
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); EngineHost.Output("OpenURL: " + url); }
        /// <summary>
        /// This only sets the quit flag, unlike Unity, which sends OnApplicationQuit and saves
        /// PlayerPrefs on quitting; EngineHost.Quit does both here.
        /// </summary>
        public static void Quit() => EngineHost.RequestQuit();
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
    }


    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => EngineHost.DeviceId;
        public static string deviceModel => "Stand-in Device";
        public static string operatingSystem => "Android OS 8.0.0 / API-26";
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// Drawing and Break do nothing here, unlike Unity, which draws in the Scene view and
        /// pauses the editor.
        /// </summary>
        public static void Break() { }

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Exception || type == LogType.Error) EngineHost.Errors.Add(text);
            EngineHost.LogSink?.Invoke(type, text);
        }
    }
}
