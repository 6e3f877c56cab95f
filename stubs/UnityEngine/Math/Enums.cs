// Stand-in for the Unity engine: KeyCode, SystemLanguage, RuntimePlatform and TextureFormat (the values used, with Unity's numbers).
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }
    public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
}
