// Stand-in for UnityEngine's physics (the Unity engine is not on this machine): colliders as
// world-space boxes, ray casts against their bounds, trigger enter/stay/exit from bounds overlap each
// FixedUpdate, layer collision ignores, and rigidbodies that move by their velocity and gravity and
// stop on the colliders below them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum ForceMode { Force = 0 }
    public enum CollisionDetectionMode { ContinuousSpeculative = 3 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        // The collider's box in local space (centre and size).
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        /// <summary>
        /// A box is computed here even when the collider is disabled or its object is inactive,
        /// unlike Unity, which gives empty bounds then.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var local = LocalBounds;
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// There is no center property, so the box is always centred on the transform, unlike
        /// Unity's BoxCollider.
        /// </summary>
        internal override Bounds LocalBounds => new Bounds(Vector3.zero, size);
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        // Height 2.
        internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, Math.Max(2f, radius * 2f), radius * 2f));
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public Vector3 velocity { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        // Mass 1.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += force * Time.fixedDeltaTime;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Physics()
        {
            Engine.OnReset += () => { ignored.Clear(); touching.Clear(); };
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
        static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        static IEnumerable<Collider> Colliders() => Object.FindObjectsByType<Collider>(FindObjectsSortMode.None).Where(c => c.Live);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = queryTriggerInteraction != QueryTriggerInteraction.Ignore;
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                // As in the engine, a collider the ray starts inside is not hit.
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers || c.bounds.Contains(origin)) continue;
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            }
            return hits.ToArray();
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask, q);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(origin, direction, out _, maxDistance, layerMask, q);

        static bool Related(Collider a, Collider b) => a.transform.root == b.transform.root && (a.attachedRigidbody == b.attachedRigidbody);

        /// <summary>
        /// Solid colliders only stop a falling body by lifting it onto the top of the one below.
        /// Sideways and upward motion passes through them, and no OnCollision messages are sent,
        /// unlike Unity.
        /// </summary>
        internal static void Simulate()
        {
            var colliders = Colliders().ToArray();
            foreach (var body in Object.FindObjectsByType<Rigidbody>(FindObjectsSortMode.None))
            {
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * Time.fixedDeltaTime;
                if (body.velocity == Vector3.zero) continue;
                body.transform.position += body.velocity * Time.fixedDeltaTime;
                var own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToArray();
                if (own.Length == 0 || body.velocity.y > 0) continue;
                foreach (var ground in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body && !own.Contains(c) && (c.attachedRigidbody == null || c.attachedRigidbody.detectCollisions)))
                    foreach (var mine in own)
                    {
                        if (GetIgnoreLayerCollision(mine.gameObject.layer, ground.gameObject.layer) || !mine.bounds.Intersects(ground.bounds)) continue;
                        float push = ground.bounds.max.y - mine.bounds.min.y;
                        body.transform.position += new Vector3(0, push, 0);
                        body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                    }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Trigger pairs are found here without any Rigidbody, unlike Unity, where one
                    // of the two must have a Rigidbody for trigger messages to be sent.
                    if (!a.isTrigger && !b.isTrigger || Related(a, b) || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in touching.ToArray())
                if (!now.Contains(pair))
                {
                    touching.Remove(pair);
                    if (pair.Item1.Live && pair.Item2.Live) Send(pair, "OnTriggerExit");
                }
            foreach (var pair in now)
                Send(pair, touching.Add(pair) ? "OnTriggerEnter" : "OnTriggerStay");
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            Engine.SendMessage(pair.a.gameObject, message, pair.b);
            if (pair.b.Live && pair.a.Live) Engine.SendMessage(pair.b.gameObject, message, pair.a);
        }
    }
}
