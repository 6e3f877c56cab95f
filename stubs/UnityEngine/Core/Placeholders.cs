// Stand-in for the Unity engine: the missing scene and prefab content. A null serialized reference is filled as a
// loaded scene would have it: a blank engine object, or the scene's instance of a game component, else a new
// placeholder object. Placeholder GameObjects start inactive (hidden dialogs, list templates); GetComponent on a
// placeholder adds the component. A game component is looked for on the holder's object, then in the scene. Arrays of references get EngineHost.DefaultArrayLength placeholders unless
// EngineHost.ArrayLengths names the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        static readonly Dictionary<Type, bool> parts = new Dictionary<Type, bool>();

        /// <summary>A game type of which some class holds two or more references is a part of each holder, not a scene singleton.</summary>
        static bool IsPart(Type t)
        {
            if (parts.TryGetValue(t, out var p)) return p;
            p = t.Assembly.GetTypes().Where(x => typeof(Component).IsAssignableFrom(x) || typeof(ScriptableObject).IsAssignableFrom(x))
                .Any(x => Serialization.Fields(x).Count(f => f.DeclaringType == x && (f.FieldType == t || Serialization.ElementType(f.FieldType) == t)) >= 2);
            return parts[t] = p;
        }

        internal static void Fill(Component owner)
        {
            foreach (var f in Serialization.Fields(owner.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(owner) is object v && !(v is Array a && a.Length == 0 && typeof(Object).IsAssignableFrom(t.GetElementType())))
                    continue;
                var elem = Serialization.ElementType(t);
                if (elem != null && typeof(Object).IsAssignableFrom(elem))
                {
                    int n = EngineHost.ArrayLengths.TryGetValue(owner.GetType().Name + "." + f.Name, out var len) ? len : EngineHost.DefaultArrayLength;
                    var items = Enumerable.Range(0, n).Select(i => Prefab(Make(elem, owner, f.Name + i, true), owner.GetType().Name + "." + f.Name)).ToArray();
                    if (t.IsArray) { var arr = Array.CreateInstance(elem, n); for (int i = 0; i < n; i++) arr.SetValue(items[i], i); f.SetValue(owner, arr); }
                    else { var list = (IList)Activator.CreateInstance(t); foreach (var x in items) list.Add(x); f.SetValue(owner, list); }
                }
                else if (typeof(Object).IsAssignableFrom(t)) f.SetValue(owner, Prefab(Make(t, owner, f.Name, false), owner.GetType().Name + "." + f.Name));
            }
        }

        static Object Prefab(Object o, string key)
        {
            if (o != null && EngineHost.PartFields.TryGetValue(key, out var values))
                foreach (var (name, v) in values)
                    if (name == "active") ((o as Component)?.gameObject ?? (GameObject)o).SetActive((bool)v);
                    else o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(o, v);
            return o;
        }

        static Object Make(Type t, Component owner, string name, bool inArray)
        {
            var parent = owner.transform;
            if (t == typeof(GameObject)) return New(name, parent, false);
            if (typeof(Transform).IsAssignableFrom(t)) return New(name, parent, true).transform;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t.IsInterface) return null;
                if (typeof(Camera).IsAssignableFrom(t) && Camera.main is Camera main) return main; // the scene's camera
                if (Serialization.IsEngineType(t))
                {
                    // A lone collider, renderer, animator... sits on the holder's own object; UI parts (and their groups) and the rest are children,
                    // a label on its own panel (a badge, a button) as prefabs have them.
                    bool own = !inArray && !typeof(EventSystems.UIBehaviour).IsAssignableFrom(t) && t != typeof(CanvasGroup) && !typeof(Camera).IsAssignableFrom(t)
                        && Serialization.Fields(owner.GetType()).Count(x => x.FieldType == t) == 1;
                    if (t == typeof(UI.Text) && !inArray) parent = New(name + "Panel", parent, true).transform;
                    return own ? owner.gameObject.GetComponent(t) ?? owner.gameObject.AddComponent(t) : New(name, parent, true).AddComponent(t);
                }
                if (!inArray && !IsPart(t) && !EngineHost.PartFields.ContainsKey(owner.GetType().Name + "." + name))
                {
                    var existing = owner.gameObject.components.Concat(EngineHost.SceneObjects().OrderBy(g => g.sceneHandle < 0).SelectMany(g => g.components))
                        .FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
                    if (existing != null) return existing;
                    return New(t.Name, owner.gameObject.placeholder ? null : parent, false).AddComponent(t);
                }
                return New(name, parent, !inArray).AddComponent(t);
            }
            return Assets.Blank(t, name);
        }

        internal static GameObject New(string name, Transform parent, bool active)
        {
            var go = new GameObject(name, true, active) { placeholder = true };
            if (parent != null)
            {
                go.sceneHandle = parent.gameObject.sceneHandle;
                go.transform.SetParent(parent, false);
            }
            return go;
        }
    }
}
