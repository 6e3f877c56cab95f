// Stand-in for the Unity engine: GameObject (active state, components, hierarchy, SendMessage, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        internal bool placeholder;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = Runtime.ActiveSceneHandle;
            var t = components.Any(c => typeof(RectTransform).IsAssignableFrom(c)) ? new RectTransform() : new Transform();
            Attach(t);
            Runtime.Objects.Add(this);
            foreach (var c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }
        internal GameObject(string name, bool ui, bool active)
        {
            this.name = name;
            this.active = active;
            sceneHandle = Runtime.ActiveSceneHandle;
            Attach(ui ? new RectTransform() : new Transform());
            Runtime.Objects.Add(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); if (c is Collider2D c2) Runtime.Colliders2D.Add(c2); }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any tag string is accepted here, unlike Unity, which throws when the tag is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Scene scene => new Scene(sceneHandle);
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && sceneHandle != Runtime.AssetScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void SetScene(int handle)
        {
            sceneHandle = handle;
            foreach (Transform c in transform) c.gameObject.SetScene(handle);
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (was != now) Runtime.HierarchyActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            if (typeof(RectTransform) == type) return transform;
            var c = (Component)Runtime.Create(type);
            if (c is Behaviour && Runtime.NeedsRect(type) && !(transform is RectTransform)) ConvertToRect();
            Attach(c);
            Serialization.FillPlainData(c);
            if (placeholder) Placeholders.Fill(c);
            Runtime.Added(c);
            return c;
        }

        void ConvertToRect()
        {
            var old = transform;
            var rt = new RectTransform();
            rt.gameObject = this;
            rt.CopyFrom(old);
            components[0] = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            // On a placeholder object a missing concrete component type is added and returned,
            // unlike Unity, which returns null.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface) return AddComponent(type);
            return null;
        }
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (Transform c in go.transform) Collect(c.gameObject, inactive, list);
        }
        /// <summary>
        /// Inactive parents are searched too, unlike Unity, whose GetComponentInParent skips
        /// inactive GameObjects unless asked to include them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && Runtime.CallByName(mb, methodName, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var r in Runtime.Objects)
                    if (r && r.activeInHierarchy && r.transform.parent == null && r.name == parts[0])
                    {
                        var t = parts.Length == 1 ? r.transform : r.transform.Find(string.Join("/", parts.Skip(1)));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Runtime.Objects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (go != null && go.activeInHierarchy && this is MonoBehaviour mb) Runtime.EnabledChanged(mb, value);
            }
        }
    }
}
