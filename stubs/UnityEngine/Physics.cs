// Stand-in for UnityEngine's physics: Rigidbody, colliders, Physics queries and trigger messages
// (plain .NET replacement; no Unity here). Colliders are axis-aligned boxes; bodies fall, take
// forces and drag, and rest on non-trigger colliders below; layer pairs set to be ignored never
// touch. No rotation dynamics, friction or bounce.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component
    {
        internal Vector3 force;
        internal float restTime;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }

        public bool IsSleeping() { return !isKinematic && restTime >= 0.5f; }

        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }

        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            restTime = 0f;
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: force += f * mass; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 from = explosionPosition + Vector3.down * upwardsModifier;
            Vector3 dir = transform.position - from;
            float dist = dir.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 0f ? dir / dist : Vector3.up) * explosionForce * scale, mode);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
                return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        // The layer collision matrix (the project's physics settings): layer pairs that never touch.
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void Reset() { touching.Clear(); ignoredLayers.Clear(); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }

        static bool Ignored(Collider a, Collider b) { return ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)); }

        static List<Collider> Active()
        {
            var list = new List<Collider>();
            foreach (Collider c in Engine.FindAll<Collider>()) if (c.enabled) list.Add(c);
            return list;
        }

        static bool InMask(Collider c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Active())
            {
                if (!InMask(c, layerMask)) continue;
                Bounds b = c.bounds;
                if (b.Contains(origin)) continue;
                if (Slab(origin, dir, b, out float t, out Vector3 normal) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
                }
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float tNear, out Vector3 normal)
        {
            tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            normal = Vector3.zero;
            Vector3 min = b.min, max = b.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Mathf.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tNear)
                {
                    tNear = t1;
                    normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
                }
                tFar = Mathf.Min(tFar, t2);
                if (tNear > tFar) return false;
            }
            return tNear >= 0f;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, DefaultRaycastLayers | 4);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var hits = new List<Collider>();
            foreach (Collider c in Active())
            {
                if (!InMask(c, layerMask)) continue;
                Bounds b = c.bounds;
                Vector3 min = b.min, max = b.max;
                var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((closest - position).sqrMagnitude <= radius * radius) hits.Add(c);
            }
            return hits.ToArray();
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        // One fixed step: bodies move, then trigger enter/exit between overlapping colliders.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = Active();
            foreach (Rigidbody rb in Engine.FindAll<Rigidbody>())
            {
                if (rb.isKinematic) { rb.force = Vector3.zero; continue; }
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += gravity * dt;
                v += rb.force / rb.mass * dt;
                rb.force = Vector3.zero;
                v *= Mathf.Clamp01(1f - rb.drag * dt);
                rb.transform.position += v * dt;
                bool resting = false;
                foreach (Collider own in rb.GetComponentsInChildren<Collider>())
                {
                    if (own.isTrigger || !own.enabled || own.attachedRigidbody != rb) continue;
                    Bounds mine = own.bounds;
                    foreach (Collider other in colliders)
                    {
                        if (other.isTrigger || other.transform.IsChildOf(rb.transform) || Ignored(own, other)) continue;
                        Rigidbody otherBody = other.attachedRigidbody;
                        if (otherBody != null && !otherBody.isKinematic) continue;
                        Bounds b = other.bounds;
                        if (!Overlap(mine, b) || v.y > 0f || mine.center.y < b.center.y) continue;
                        rb.transform.position += Vector3.up * (b.max.y - mine.min.y);
                        mine = own.bounds;
                        v.y = 0f;
                        resting = true;
                    }
                }
                rb.velocity = v;
                rb.restTime = resting && v.sqrMagnitude < 0.01f ? rb.restTime + dt : 0f;
            }
            colliders = Active();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((!a.isTrigger && !b.isTrigger) || Ignored(a, b)) continue;
                    Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if ((ra == null && rbb == null) || ra == rbb) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add((a, b));
                }
            foreach (var pair in now)
                if (!touching.Contains(pair)) Notify(pair, "OnTriggerEnter");
            foreach (var pair in touching)
                if (!now.Contains(pair) && Alive(pair.Item1) && Alive(pair.Item2) && pair.Item1.enabled && pair.Item2.enabled
                    && Engine.IsLive(pair.Item1.gameObject) && Engine.IsLive(pair.Item2.gameObject)) Notify(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Alive(Object o) { return o != null; }

        static void Notify((Collider, Collider) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (self == null || other == null) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (mb.enabled && Engine.IsLive(go)) Engine.Send(mb, message, other);
        }
    }
}
