// Stand-in for the Unity engine: KeyCode, SystemLanguage, RuntimePlatform and TextureFormat (the values used, with Unity's numbers).
namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
    public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
}
