// Stand-in for the Unity engine: Unity's serialization rules (which fields are serialized; empty, never null, plain data).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>The fields Unity serializes on this type: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsInitOnly && !fi.IsNotSerialized && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && IsSerializable(fi.FieldType))
                        list.Add(fi);
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            // Nested collections such as List<List<int>>, List<int[]> and List<int>[] pass these
            // checks, while Unity serializes none of them.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()) && !t.GetElementType().IsArray;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            if (IsEngineType(t)) return t.IsValueType || IsEvent(t);
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static bool IsEvent(Type t) => t.Namespace == "UnityEngine.Events" && t.IsClass && !typeof(Delegate).IsAssignableFrom(t);
        internal static bool IsPlainClass(Type t) => t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !IsList(t);
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        /// <summary>As Unity's loader leaves a new object: lists and arrays empty, serializable classes and events created, strings empty.</summary>
        internal static void FillPlainData(object obj, int depth = 0, bool strings = true)
        {
            // Filling stops after seven levels (depth 0 to 6), and a field of the holder's own
            // type stays null, while Unity's serializer creates nested objects down to a depth
            // limit of ten.
            if (obj == null || depth > 6) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(obj);
                if (v != null)
                {
                    if (IsPlainClass(t) && !IsEvent(t)) FillPlainData(v, depth + 1, strings);
                    continue;
                }
                if (t == typeof(string)) { if (strings) f.SetValue(obj, ""); }
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsPlainClass(t) && t != obj.GetType())
                {
                    var n = Runtime.Create(t);
                    f.SetValue(obj, n);
                    FillPlainData(n, depth + 1, strings);
                }
            }
        }
    }
}
