// Stand-in for the Unity engine: Camera as a plain orthographic mapping, RectTransformUtility, 2D/3D colliders and queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 640f; // one world unit per screen pixel, as the game's 2D scenes are laid out
        public float nearClipPlane { get; set; } = 0.3f;

        public static Camera main => EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float Unit => 2f * orthographicSize / Screen.height;
        /// <summary>
        /// Unlike Unity, this ignores the camera's rotation and projection and maps every camera as
        /// an unrotated orthographic one, so ScreenPointToRay always points along Vector3.forward.
        /// </summary>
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
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen space overlay canvas: one UI unit per pixel, origin at the screen centre.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var world = cam == null ? new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0) : cam.ScreenToWorldPoint(screenPoint);
            var l = rect.InverseTransformPoint(world);
            localPoint = new Vector2(l.x, l.y);
            // Unity returns false when the point cannot be mapped onto the rectangle's plane; this
            // stub always returns true.
            return true;
        }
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
        /// <summary>
        /// Unlike Unity, the ray's direction, maxDistance and collider depth are ignored: a
        /// collider counts as hit when the ray origin's x and y fall inside it, and hits are
        /// ordered by z.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity) =>
            EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
                .Where(c => c.enabled && c.Contains(ray.origin)).OrderBy(c => c.transform.position.z)
                .Select(c => new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z), distance = c.transform.position.z - ray.origin.z }).ToArray();
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual (Vector2 min, Vector2 max) Box()
        {
            var p = (Vector2)transform.position + offset;
            return (p, p);
        }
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

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Live() { Runtime.Colliders2D.RemoveAll(c => c.destroyed); return Runtime.Colliders2D.Where(c => c.enabled && c.gameObject.activeInHierarchy); }

        /// <summary>Trigger messages between overlapping 2D colliders (at least one a trigger), once per frame.</summary>
        internal static void Step()
        {
            var live = Live().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    var (a, b) = (live[i], live[j]);
                    // Unity also needs a Rigidbody2D on one of the two colliders before it sends
                    // trigger messages; this stub does not check for one.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    var (amin, amax) = a.Box(); var (bmin, bmax) = b.Box();
                    if (amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y) now.Add((a, b));
                }
            // Unity also sends OnTriggerStay2D every frame while the pair overlaps; this stub
            // sends only enter and exit.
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
