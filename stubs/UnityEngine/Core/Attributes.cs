// Stand-in for the Unity engine: attributes, AndroidJavaClass/Object answering as a plain device, empty namespaces.
using System;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    /// <summary>
    /// Unity keeps these arguments in public fields (header, tooltip, min and max); these stub
    /// constructors drop them.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    /// <summary>Answers as a plain Android device would, and never throws.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        /// <summary>
        /// No Java method runs here, unlike Unity, which calls into Java; the arguments are
        /// ignored, and the answer depends only on the member name and the asked return type.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName);
        public void Call(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName);
        public void CallStatic(string methodName, params object[] args) { }
        public T Get<T>(string fieldName) => Answer<T>(fieldName);
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
        public void Dispose() { }

        T Answer<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            if (typeof(T) != typeof(string)) return default;
            switch (member)
            {
                case "getId": return (T)(object)("00000000-0000-4000-8000-" + EngineHost.DeviceId.Substring(0, 8).PadLeft(12, '0'));
                case "getPath": case "getAbsolutePath": case "toString":
                    var dir = Path.Combine(Application.persistentDataPath, "storage");
                    Directory.CreateDirectory(dir);
                    return (T)(object)dir;
            }
            return (T)(object)"";
        }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.SocialPlatforms { internal static class SocialPlatformsNamespace { } }
namespace UnityEngine.Networking.PlayerConnection { internal static class PlayerConnectionNamespace { } }
namespace UnityEditor { internal static class EditorNamespace { } }
