// Stand-in for the Unity engine: the player loop (lifecycle messages, coroutines, Invoke, deferred Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal const int DontDestroyScene = -1, AssetScene = -2;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static int ActiveSceneHandle = 1;
        internal static bool Loading;
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly string[] loopMessages = { "FixedUpdate", "Update", "LateUpdate" };
        static readonly List<MonoBehaviour>[] loops = { new List<MonoBehaviour>(), new List<MonoBehaviour>(), new List<MonoBehaviour>() };
        internal static readonly List<Collider2D> Colliders2D = new List<Collider2D>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static object Create(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static bool NeedsRect(Type t) => typeof(EventSystems.UIBehaviour).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t) || typeof(CanvasGroup).IsAssignableFrom(t);

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(All).Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            return methods[key] = m;
        }

        internal static object CallMessage(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            try
            {
                var r = m.Invoke(target, ps.Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null });
                // Any message that returns an IEnumerator, Awake and OnEnable included, is started
                // here as a coroutine on its behaviour; Unity runs Start this way but does not
                // treat Awake as a coroutine.
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        internal static bool CallByName(MonoBehaviour mb, string name, object value)
        {
            if (FindMethod(mb.GetType(), name) == null) return false;
            CallMessage(mb, name, value);
            return true;
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            mb.loop = loopMessages.Select(n => FindMethod(mb.GetType(), n) is MethodInfo m && m.GetParameters().Length == 0 ? (Action)Delegate.CreateDelegate(typeof(Action), mb, m, false) : null).ToArray();
            for (int i = 0; i < 3; i++) if (mb.loop[i] != null) loops[i].Add(mb);
            if (c.gameObject.sceneHandle == AssetScene) return;
            if (Loading) { deferred.Add(mb); return; }
            if (c.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake"); }
            if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) return;
            CallMessage(mb, "OnEnable");
            if (!mb.started && !startQueue.Contains(mb)) startQueue.Add(mb);
        }

        internal static void FlushDeferred()
        {
            var list = deferred.ToList();
            deferred.Clear();
            foreach (var mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool now)
        {
            if (go.sceneHandle == AssetScene || Loading) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (now) Activate(mb);
                else if (mb.awoken)
                {
                    if (mb.enabled) CallMessage(mb, "OnDisable");
                    StopCoroutines(mb, x => true);
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && child.gameObject.activeInHierarchy == now) HierarchyActiveChanged(child.gameObject, now);
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (value) Activate(mb);
            else if (mb.awoken) CallMessage(mb, "OnDisable");
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabled && mb.awoken) CallMessage(mb, "OnDisable");
                if (mb.awoken) CallMessage(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                behaviours.Remove(mb);
                foreach (var l in loops) l.Remove(mb);
                startQueue.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = mb };
            co.Stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
        {
            foreach (var co in coroutines.ToArray())
                if (co.Owner == (object)mb && match(co)) { co.Done = true; coroutines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            co.Waiting = null;
            while (!co.Done && co.Stack.Count > 0)
            {
                var e = co.Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (co.Done) return;
                if (!more) { co.Stack.Pop(); continue; }
                var y = e.Current;
                switch (y)
                {
                    case null: co.WakeFrame = Time.frameCount + 1; co.Waiting = "frame"; return;
                    case WaitForSeconds w: co.WakeTime = Time.time + w.seconds; co.Waiting = w; return;
                    case CustomYieldInstruction c:
                        if (c.keepWaiting) { co.Waiting = c; return; }
                        continue;
                    case IEnumerator nested: co.Stack.Push(nested); continue;
                    case Coroutine other:
                        if (other.Done) continue;
                        co.Waiting = other; return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.Waiting = op; return;
                    default: co.WakeFrame = Time.frameCount + 1; co.Waiting = y is WaitForEndOfFrame ? (object)y : "frame"; return;
                }
            }
            Finish(co);
        }

        static void Finish(Coroutine co) { co.Done = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.Waiting)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case string _: return !endOfFrame && Time.frameCount >= co.WakeFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.WakeTime;
                case CustomYieldInstruction c: return !endOfFrame && !c.keepWaiting;
                case Coroutine other: return !endOfFrame && other.Done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.Done && co.Owner && Ready(co, endOfFrame)) Step(co);
        }

        // ---- frame ----
        internal static void Frame()
        {
            Time.Advance();
            Networking.WebRequests.CompletePending();
            Input.BeginFrame();
            var starting = startQueue.ToList();
            startQueue.Clear();
            foreach (var mb in starting)
                if (!mb.destroyed && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy) { mb.started = true; CallMessage(mb, "Start"); }
            // The 2D physics step and FixedUpdate (Each(0)) run exactly once per Frame call,
            // whatever the time step; Unity runs the fixed step zero or more times per frame to
            // keep a fixed rate.
            Physics2D.Step();
            Each(0);
            Each(1);
            RunCoroutines(false);
            Each(2);
            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            SceneManagement.SceneManager.ProcessLoads();
            Input.EndFrame();
        }

        static void Each(int which)
        {
            foreach (var mb in loops[which].ToArray())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    try { mb.loop[which](); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy && FindMethod(mb.GetType(), message) != null) CallMessage(mb, message, arg);
        }
    }
}
