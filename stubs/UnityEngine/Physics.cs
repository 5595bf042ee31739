// Stand-in for the engine's physics (UnityEngine): rigidbodies with gravity and drag, box-shaped
// colliders and triggers, raycasts, overlap boxes and the character controller. Plain: enough for
// the game's code to reach its results, not a full simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static void Reset()
        {
            touching.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        internal static IEnumerable<Collider> Colliders() =>
            Engine.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed).ToList();

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
                rb.Integrate(dt);
            UpdateTriggers();
        }

        /// <summary>Sends OnTriggerEnter/OnTriggerExit when a moving collider starts or stops overlapping a trigger.</summary>
        internal static void UpdateTriggers()
        {
            // Only Enter and Exit are sent; Unity also sends OnTriggerStay every physics step
            // while a pair keeps overlapping.
            var all = Colliders();
            var movers = all.Where(c => c.IsMoving).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in movers)
                foreach (Collider b in all)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger) || a.Body != null && a.Body == b.Body) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Contains(key) || !a.Overlaps(b.Bounds(), 0)) continue;
                    now.Add(key);
                    if (!touching.Contains(key)) Send("OnTriggerEnter", key.Item1, key.Item2);
                }
            foreach (var key in touching.Where(k => !now.Contains(k)).ToList())
                if (key.Item1 && key.Item2 && key.Item1.enabled && key.Item2.enabled && key.Item1.gameObject.activeInHierarchy && key.Item2.gameObject.activeInHierarchy)
                    Send("OnTriggerExit", key.Item1, key.Item2);
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(string message, Collider a, Collider b)
        {
            foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>()) Engine.Call(mb, message, b);
            foreach (MonoBehaviour mb in b.gameObject.GetComponents<MonoBehaviour>()) Engine.Call(mb, message, a);
        }

        static bool InMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                if (c.Bounds().Intersect(ray, out float t, out Vector3 normal) && t <= best)
                {
                    best = t;
                    hit = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, normal = normal, distance = t, collider = c };
                }
            }
            return hit;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        /// <summary>
        /// The rotated box is widened to the axis-aligned box around its eight corners, so
        /// colliders near those corners can be returned that Unity's exact oriented test would
        /// leave out.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            Vector3 min = center, max = center;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z);
                Vector3 p = center + orientation * corner;
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            var box = new Bounds { min = min, max = max };
            return Colliders().Where(c => InMask(c, layerMask) && c.Bounds().Overlaps(box, 0)).ToArray();
        }
    }

    /// <summary>An axis-aligned box in world space.</summary>
    public struct Bounds
    {
        public Vector3 min, max;

        public Vector3 center => (min + max) / 2;

        public bool Overlaps(Bounds o, float margin) =>
            min.x < o.max.x - margin && max.x > o.min.x + margin &&
            min.y < o.max.y - margin && max.y > o.min.y + margin &&
            min.z < o.max.z - margin && max.z > o.min.z + margin;

        public bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tNear)
                {
                    tNear = near;
                    normal = Vector3.zero;
                    normal[axis] = d > 0 ? -1 : 1;
                }
                tFar = Math.Min(tFar, far);
            }
            if (tNear > tFar || tNear < -1e-3f) return false;
            distance = Math.Max(0, tNear);
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual bool IsMoving => Body != null;

        internal virtual Vector3 LocalExtents => Vector3.one * 0.5f;

        /// <summary>
        /// Every shape becomes an axis-aligned box from its center, extents and lossy scale,
        /// ignoring rotation; Unity tests spheres, capsules and rotated boxes by their true shapes.
        /// </summary>
        public Bounds Bounds()
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            Vector3 e = Vector3.Scale(LocalExtents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds { min = c - e, max = c + e };
        }

        internal bool Overlaps(Bounds other, float margin) => Bounds().Overlaps(other, margin);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalExtents => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 LocalExtents => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 LocalExtents => new Vector3(radius, Math.Max(height / 2, radius), radius);
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject => collider.gameObject;
        public Collider collider { get; internal set; }
    }

    /// <summary>Moves by the given step, stopping on solid colliders, standing on what is below.</summary>
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }

        internal override bool IsMoving => true;
        internal override Vector3 LocalExtents => new Vector3(radius, height / 2, radius);

        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            var solids = Physics.Colliders().Where(c => !c.isTrigger && c != this && !c.transform.IsChildOf(transform)).ToList();
            var hits = new List<Collider>();
            isGrounded = false;
            for (int axis = 0; axis < 3; axis++)
            {
                int a = axis == 0 ? 0 : axis == 1 ? 2 : 1;
                float d = motion[a];
                if (d == 0) continue;
                Vector3 pos = transform.position;
                pos[a] += d;
                transform.position = pos;
                Bounds mine = Bounds();
                foreach (Collider s in solids)
                {
                    Bounds other = s.Bounds();
                    if (!mine.Overlaps(other, 1e-4f)) continue;
                    if (a == 1)
                    {
                        pos[1] += d < 0 ? other.max.y - mine.min.y : other.min.y - mine.max.y;
                        if (d < 0) isGrounded = true;
                    }
                    else if (mine.min.y >= other.max.y - 0.3f)
                    {
                        // A sideways move climbs any solid whose top is within 0.3 of the feet,
                        // with no slope check; Unity takes this height from stepOffset and also
                        // applies slopeLimit.
                        pos[1] += other.max.y - mine.min.y;
                    }
                    else
                    {
                        pos[a] -= d;
                    }
                    transform.position = pos;
                    mine = Bounds();
                    if (!hits.Contains(s)) hits.Add(s);
                }
            }
            foreach (Collider s in hits)
            {
                var hit = new ControllerColliderHit { collider = s };
                foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>()) Engine.Call(mb, "OnControllerColliderHit", hit);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>
        /// The position is ignored, so no spin arises; Unity also adds torque when the point is off
        /// the center of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);

        /// <summary>Gravity, drag, then the move; a solid collider of its own stops it on solid colliders, axis by axis.</summary>
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= 1f / (1f + drag * dt);
            Collider own = gameObject.GetComponents<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger);
            if (own == null)
            {
                transform.position += velocity * dt;
                return;
            }
            var solids = Physics.Colliders().Where(c => !c.isTrigger && c.Body != this).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 p = transform.position;
                p[axis] += velocity[axis] * dt;
                transform.position = p;
                Bounds mine = own.Bounds();
                if (solids.Any(s => mine.Overlaps(s.Bounds(), 1e-4f)))
                {
                    // A blocked axis just loses its velocity, with no bounce, friction or
                    // OnCollisionEnter message, unlike Unity's solver.
                    p[axis] -= velocity[axis] * dt;
                    transform.position = p;
                    velocity[axis] = 0;
                }
            }
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    /// <summary>Holds its settings and connected body; it does not pull.</summary>
    public class SpringJoint : Joint
    {
        public float spring, damper, minDistance, maxDistance;
    }
}
