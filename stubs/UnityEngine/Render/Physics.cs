// Stand-in for Unity's physics: colliders hit by rays, a rigidbody that moves by its velocity, layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // Hit distance along a ray in local space (in units of d), or -1; a ray starting inside misses, as in Unity.
        internal virtual float LocalHit(Vector3 o, Vector3 d) => -1;

        internal bool Hit(Ray ray, out RaycastHit hit)
        {
            hit = default;
            var t = transform;
            var o = t.InverseTransformPoint(ray.origin);
            var d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            float k = LocalHit(o, d);
            if (k < 0) return false;
            hit.point = t.TransformPoint(o + d * k);
            hit.distance = Vector3.Distance(ray.origin, hit.point);
            hit.collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;

        internal override float LocalHit(Vector3 o, Vector3 d)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float c = a == 0 ? center.x : a == 1 ? center.y : center.z, h = (a == 0 ? size.x : a == 1 ? size.y : size.z) / 2;
                if (Mathf.Abs(da) < 1e-9f) { if (oa < c - h || oa > c + h) return -1; continue; }
                float t1 = (c - h - oa) / da, t2 = (c + h - oa) / da;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near > far || near < 0 ? -1 : near;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override float LocalHit(Vector3 o, Vector3 d)
        {
            var m = o - center;
            float a = Vector3.Dot(d, d), b = Vector3.Dot(m, d), disc = b * b - a * (Vector3.Dot(m, m) - radius * radius);
            return disc < 0 ? -1 : (-b - Mathf.Sqrt(disc)) / a;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    // Moved once a frame by its velocity, slowed by drag; no gravity or collisions.
    public class Rigidbody : Component
    {
        public float mass = 1f, drag = 0f;
        public bool useGravity = true; // gravity is not simulated
        public Vector3 velocity;

        /// <summary>
        /// Velocity changes at once here, whereas Unity applies an added force during its next
        /// physics step. Unity also defaults the mode to ForceMode.Force, but here it must always
        /// be given.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force
                : mode == ForceMode.Force ? force * dt / mass : force * dt;
        }

        /// <summary>
        /// The transform moves immediately here, while Unity's MovePosition takes effect during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        internal void Step(float dt)
        {
            velocity *= Mathf.Clamp01(1 - drag * dt);
            if (velocity.sqrMagnitude > 0) transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static List<RaycastHit> All(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var root in StandIn.Player.SceneObjects)
                foreach (var c in root.GetComponentsInChildren<Collider>())
                    if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, out var h) && h.distance <= maxDistance)
                        hits.Add(h);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = All(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>
        /// Hits are copied nearest first because All sorts them, while Unity's non-allocating
        /// raycast promises no order for its results.
        /// </summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = All(ray, maxDistance, layerMask);
            int n = System.Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        // Called by the driver once a frame, before Update.
        internal static void Step(float dt)
        {
            foreach (var root in StandIn.Player.SceneObjects)
                foreach (var b in root.GetComponentsInChildren<Rigidbody>())
                    b.Step(dt);
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Layer names are fixed here, whereas Unity reads them from the project's tag and layer
        /// settings. A name that is not listed gives -1 in both.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "3D" };
        public static int NameToLayer(string name) => System.Array.IndexOf(names, name);
    }
}
