// Stand-in for Unity's 3D physics queries: Collider/BoxCollider world bounds,
// Physics.RaycastAll/SphereCastAll (sorted by distance, layer masks, active enabled colliders
// only; as in Unity, rays skip colliders they start inside, sphere casts keep those they start in) and trigger
// enter/exit each frame between overlapping colliders where one is a trigger
// (OnTriggerEnter/OnTriggerExit(Collider) on the behaviours of both objects).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>World axis-aligned bounds of the transformed box.</summary>
        public override Bounds bounds
        {
            get
            {
                var t = transform; var e = size * 0.5f;
                var b = new Bounds(t.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Collider collider => m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0);

        /// <summary>
        /// Only the collider's world axis-aligned bounds are tested, so a rotated box is hit
        /// anywhere inside its enclosing box, where Unity tests the collider's real shape.
        /// </summary>
        internal static bool Hit(Collider c, Ray ray, out float distance)
        {
            return c.bounds.IntersectRay(ray, out distance);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
                if (Hit(c, ray, out float d) && d > 0f && d <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction });
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        /// <summary>A sphere swept along the ray: colliders whose bounds, grown by the radius, the ray crosses.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds; b.Expand(radius * 2f);
                if (b.IntersectRay(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, distance = d, point = c.bounds.ClosestPoint(ray.GetPoint(d)), normal = -ray.direction });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            SphereCastAll(new Ray(origin, direction), radius, maxDistance, layerMask);
        static bool Overlap(Collider a, Bounds ab, Collider b, Bounds bb)
        {
            return ab.Intersects(bb);
        }

        /// <summary>
        /// Pairs count here without any Rigidbody, unlike Unity, where trigger messages need a
        /// Rigidbody on at least one of the two objects.
        /// </summary>
        internal static void RunTriggers()
        {
            var cols = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            if (cols.Any(c => c.isTrigger))
            {
                var bounds = cols.Select(c => c.bounds).ToArray();
                for (int i = 0; i < cols.Length; i++)
                {
                    if (!cols[i].isTrigger) continue;
                    for (int j = 0; j < cols.Length; j++)
                    {
                        var a = cols[i]; var b = cols[j];
                        if (j == i || (b.isTrigger && j < i) || ReferenceEquals(a.m_GameObject, b.m_GameObject) || !Overlap(a, bounds[i], b, bounds[j])) continue;
                        now.Add(a.m_Id < b.m_Id ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var p in now) if (!s_Touching.Contains(p)) { Send(p.Item1, p.Item2, "OnTriggerEnter"); Send(p.Item2, p.Item1, "OnTriggerEnter"); }
            var live = new HashSet<Collider>(cols); // as in Unity, no exit for a destroyed or deactivated collider
            foreach (var p in s_Touching)
                if (!now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)) { Send(p.Item1, p.Item2, "OnTriggerExit"); Send(p.Item2, p.Item1, "OnTriggerExit"); }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (!self) return;
            foreach (var b in self.gameObject.GetComponents<MonoBehaviour>())
                if (b.m_EnabledNow || message == "OnTriggerExit") EngineLoop.Call(b, message, other);
        }

        internal static void Reset() => s_Touching.Clear();
    }
}
