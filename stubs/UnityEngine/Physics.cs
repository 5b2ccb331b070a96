// Stand-in for Unity's physics, enough for the scripts: sphere colliders, Physics.Raycast by
// layer mask (a ray that starts inside a collider does not hit it), and OnTriggerEnter when a
// trigger starts to overlap a non-trigger collider. Not Unity's code; no rigid bodies.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger;
        internal bool Live => m_Enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider trigger, Collider other)> overlaps = new HashSet<(Collider, Collider)>();

        static SphereCollider[] Colliders() => Engine.components.OfType<SphereCollider>().Where(c => c.Live).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 oc = origin - c.WorldCenter;
                float r = c.WorldRadius, cc = oc.sqrMagnitude - r * r;
                if (cc <= 0) continue;
                float b = Vector3.Dot(oc, d), disc = b * b - cc;
                if (disc < 0) continue;
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0 || t > maxDistance || (found && t >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, distance = t, point = origin + d * t };
                found = true;
            }
            return found;
        }

        internal static void Step()
        {
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders.Where(c => !c.isTrigger))
                {
                    float r = trigger.WorldRadius + other.WorldRadius;
                    if ((trigger.WorldCenter - other.WorldCenter).sqrMagnitude <= r * r) now.Add((trigger, other));
                }
            // Only behaviours on the trigger's object are sent the message, and no Rigidbody is
            // needed, whereas Unity also sends OnTriggerEnter to the other collider's object.
            foreach (var pair in now)
                if (!overlaps.Contains(pair) && pair.Item1.Live && !pair.Item1.gameObject.pendingDestroy)
                    foreach (var b in pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (b.enabled) Engine.Send(b, "OnTriggerEnter", pair.Item2);
            overlaps.Clear();
            overlaps.UnionWith(now);
        }
    }
}
