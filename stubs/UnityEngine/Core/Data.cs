// Stand-in for the Unity engine: Resources (blank placeholders, or shipped Resources/<path>.json data), PlayerPrefs
// kept in a file, JsonUtility with Unity's field rules handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>Folders searched for Resources/&lt;path&gt;.json, beside the program by default.</summary>
        public static readonly List<string> Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// A path with no matching Resources/&lt;path&gt;.json file still gives a blank asset named
        /// after its last part, never null, unlike Unity, which returns null for a resource it
        /// cannot find; a load asked for as plain Object gives a GameObject here.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
            var key = path + "|" + type.FullName;
            if (loaded.TryGetValue(key, out var o) && o) return o;
            string json = null;
            foreach (var root in Roots)
            {
                var f = Path.Combine(root, path + ".json");
                if (File.Exists(f)) { json = File.ReadAllText(f); break; }
            }
            var name = Path.GetFileName(path);
            if (json != null && typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                JsonUtility.FromJsonOverwrite(json, so);
                // 参照の欄に書かれた名前（またはその配列）は, その名前の空の資産
                foreach (var p in JObject.Parse(json).Properties())
                {
                    var f = Array.Find(Serialization.Fields(type), x => x.Name == p.Name);
                    var et = f == null ? null : Serialization.ElementType(f.FieldType) ?? f.FieldType;
                    if (et == null || !typeof(Object).IsAssignableFrom(et)) continue;
                    if (p.Value.Type == JTokenType.String) { f.SetValue(so, Assets.Blank(et, (string)p.Value)); continue; }
                    var arr = Array.CreateInstance(et, ((JArray)p.Value).Count);
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Assets.Blank(et, (string)p.Value[i]), i);
                    f.SetValue(so, f.FieldType.IsArray ? arr : Activator.CreateInstance(f.FieldType, arr));
                }
                o = so;
            }
            else o = Assets.Blank(type, name);
            return loaded[key] = o;
        }
    }

    /// <summary>
    /// Values live in a JSON file at EngineHost.PlayerPrefsPath, read on first use and written only
    /// by Save, not in the platform store Unity uses.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> data;
        static Dictionary<string, JToken> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, JToken>();
                if (File.Exists(EngineHost.PlayerPrefsPath))
                    foreach (var p in JObject.Parse(File.ReadAllText(EngineHost.PlayerPrefsPath)).Properties()) data[p.Name] = p.Value;
                return data;
            }
        }
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) ? (float)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
        public static void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(EngineHost.PlayerPrefsPath));
            Directory.CreateDirectory(dir);
            var o = new JObject();
            foreach (var kv in Data) o[kv.Key] = kv.Value;
            File.WriteAllText(EngineHost.PlayerPrefsPath, o.ToString());
        }
    }

    public static class JsonUtility
    {
        class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                foreach (var f in Serialization.Fields(objectType))
                    if (!typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Object).IsAssignableFrom(Serialization.ElementType(f.FieldType) ?? typeof(int)))
                        list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null) c.DefaultCreator = () => Runtime.Create(objectType);
                return c;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Error = (s, e) => e.ErrorContext.Handled = e.ErrorContext.Member != null,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var o = Runtime.Create(type);
            FromJsonOverwrite(json, o);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            Serialization.FillPlainData(objectToOverwrite, 0, false);
        }
    }
}
