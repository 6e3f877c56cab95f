// Stand-in for the Unity engine: Instantiate as a deep copy of the hierarchy. Serialized fields are copied; references
// into the copied subtree point at the copies, others stay; runtime-only state starts fresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Runtime.Create(original.GetType());
                foreach (var f in AllFields(original.GetType())) f.SetValue(copy, Copy(f.GetValue(original), null));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = Build(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            var rt = root.transform;
            if (parent != null)
            {
                rt.SetParentSilently(parent);
                if (worldStays) { rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; }
            }
            else { rt.localPosition = srcGo.transform.position; rt.localRotation = srcGo.transform.rotation; }
            root.SetScene(parent != null ? parent.gameObject.sceneHandle : Runtime.ActiveSceneHandle);
            foreach (var c in map.Values.OfType<MonoBehaviour>()) Runtime.Added(c);
            return original is Component ? map[original] : root;
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, src.activeSelf) { tag = src.tag, layer = src.layer, placeholder = src.placeholder };
            map[src] = go;
            map[src.transform] = go.transform;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
            foreach (var c in src.components.Skip(1))
            {
                var n = (Component)Runtime.Create(c.GetType());
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in st)
            {
                var cg = Build(child.gameObject, map);
                cg.transform.SetParentSilently(dt);
            }
            return go;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) yield return f;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            if (Serialization.IsEngineType(src.GetType()))
            {
                foreach (var f in AllFields(src.GetType()))
                    if (f.DeclaringType != typeof(Behaviour) && f.DeclaringType != typeof(MonoBehaviour) && f.DeclaringType != typeof(Transform)) f.SetValue(dst, Copy(f.GetValue(src), map));
                return;
            }
            foreach (var f in Serialization.Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                // Unity's Instantiate copies an event's serialized persistent listeners; here the
                // copy gets a fresh event object and none of the original's listeners.
                case object e when Serialization.IsEvent(e.GetType()): return Runtime.Create(e.GetType());
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l when Serialization.IsList(v.GetType()):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Copy(x, map));
                    return list;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || !Serialization.IsPlainClass(t) || !Serialization.IsSerializable(t)) return v;
            var copy = Runtime.Create(t);
            foreach (var f in Serialization.Fields(t)) f.SetValue(copy, Copy(f.GetValue(v), map));
            return copy;
        }
    }
}
