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
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>The collider's box in local space (centre and size).</summary>
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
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
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2f);
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));
    }
    public class MeshCollider : Collider { public bool convex { get; set; } }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public Vector3 linearVelocity { get => velocity; set => velocity = value; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Physics()
        {
            Engine.OnReset += () => { ignored.Clear(); touching.Clear(); gravity = new Vector3(0, -9.81f, 0); queriesHitTriggers = true; };
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        static IEnumerable<Collider> Colliders() => Object.FindObjectsByType<Collider>(FindObjectsSortMode.None).Where(c => c.Live);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                // As in the engine, a collider the ray starts inside is not hit.
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers || c.bounds.Contains(origin)) continue;
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction });
            }
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask, q);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(origin, direction, out _, maxDistance, layerMask, q);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, q);

        static bool Related(Collider a, Collider b) => a.transform.root == b.transform.root && (a.attachedRigidbody == b.attachedRigidbody);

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
