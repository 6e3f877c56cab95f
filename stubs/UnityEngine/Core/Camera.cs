// Stand-in for the Unity engine: Camera as a plain orthographic mapping, RectTransformUtility, 2D/3D colliders and queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 640f; // one world unit per screen pixel, as the game's 2D scenes are laid out
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public static Camera main => EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public static Camera current => main;
        public static Camera[] allCameras => EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).ToArray();

        float Unit => 2f * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / Unit + Screen.width / 2f, (w.y - c.y) / Unit + Screen.height / 2f, w.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
        public void Render() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen space overlay canvas: one UI unit per pixel, origin at the screen centre.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var world = cam == null ? new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0) : cam.ScreenToWorldPoint(screenPoint);
            var l = rect.InverseTransformPoint(world);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p);
            var r = rect.rect; return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual bool Contains(Vector3 p) => false;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        internal override bool Contains(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p) - center;
            return Mathf.Abs(l.x) <= size.x / 2 && Mathf.Abs(l.y) <= size.y / 2;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider?.transform;
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The topmost enabled collider (nearest the camera) under the ray, in 2D terms.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            var all = RaycastAll(ray, maxDistance);
            hit = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) => Raycast(ray, out hit, maxDistance);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity) =>
            EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
                .Where(c => c.enabled && c.Contains(ray.origin)).OrderBy(c => c.transform.position.z)
                .Select(c => new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z), distance = c.transform.position.z - ray.origin.z }).ToArray();
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual bool Overlaps(Collider2D o) => false;
        internal virtual (Vector2 min, Vector2 max) Box()
        {
            var p = (Vector2)transform.position + offset;
            return (p, p);
        }
        public bool OverlapPoint(Vector2 p) { var (a, b) = Box(); return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override (Vector2 min, Vector2 max) Box()
        {
            var s = transform.lossyScale;
            var h = new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2);
            var c = (Vector2)transform.position + offset;
            return (c - h, c + h);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override (Vector2 min, Vector2 max) Box()
        {
            var r = radius * Mathf.Abs(transform.lossyScale.x);
            var c = (Vector2)transform.position + offset;
            return (c - new Vector2(r, r), c + new Vector2(r, r));
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Live() { Runtime.Colliders2D.RemoveAll(c => c.destroyed); return Runtime.Colliders2D.Where(c => c.enabled && c.gameObject.activeInHierarchy); }
        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point) => Live().Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity) =>
            OverlapPointAll(origin).Select(c => new RaycastHit2D { collider = c, point = origin }).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity) =>
            OverlapPointAll(origin).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();

        /// <summary>Trigger messages between overlapping 2D colliders (at least one a trigger), once per frame.</summary>
        internal static void Step()
        {
            var live = Live().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    var (a, b) = (live[i], live[j]);
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    var (amin, amax) = a.Box(); var (bmin, bmax) = b.Box();
                    if (amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y) now.Add((a, b));
                }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Send(p, "OnTriggerEnter2D");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) if (p.Item1 && p.Item2) Send(p, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }
        static void Send((Collider2D a, Collider2D b) p, string message)
        {
            p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
            p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
