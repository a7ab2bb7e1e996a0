// Stand-in for the engine's physics, plainly: no physics engine. Each fixed step, in order:
// - gravity pulls each non-kinematic body with no body above it (a body under another moves with it);
// - a joint makes its two bodies share one velocity, or, without a moving connected body, holds its
//   body still (bearing its weight); its currentForce is the velocity change times the (shared) mass
//   per step, and past its breakForce the joint breaks (is destroyed);
// - bodies move; overlapping collider bounds send the trigger and collision messages (colliders under
//   one root never touch each other);
// - a moving body's solid colliders are pushed out of static or kinematic solid ones along the
//   shallower of x and y (y when nearly even, so edges are landed on) and its velocity into them is
//   stopped; resting on top, it loses half its sliding speed a step.
// No bounce, no friction torque, bounds do not rotate. Rays hit collider bounds. Joints live in Components.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public float mass = 1f, drag, angularDrag = 0.05f;

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        private static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: return v * (dt / mass);
                case ForceMode.Acceleration: return v * dt;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode, mass); }
        /// <summary>
        /// Unity turns a torque into angular velocity through the inertia tensor, but this stub
        /// divides it by mass alone, as it does for a force.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode, mass); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        /// <summary>True when no body is above this one: it moves by itself, the others move with it.</summary>
        internal bool Free { get { return transform.parent == null || transform.parent.GetComponentInParent<Rigidbody>() == null; } }

        internal void Integrate(float dt)
        {
            if (isKinematic || !Free) return;
            var c = constraints;
            velocity = new Vector3(Has(c, RigidbodyConstraints.FreezePositionX) ? 0 : velocity.x, Has(c, RigidbodyConstraints.FreezePositionY) ? 0 : velocity.y, Has(c, RigidbodyConstraints.FreezePositionZ) ? 0 : velocity.z);
            angularVelocity = new Vector3(Has(c, RigidbodyConstraints.FreezeRotationX) ? 0 : angularVelocity.x, Has(c, RigidbodyConstraints.FreezeRotationY) ? 0 : angularVelocity.y, Has(c, RigidbodyConstraints.FreezeRotationZ) ? 0 : angularVelocity.z);
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            transform.position += velocity * dt;
            // This stub puts no limit on spin, unlike Unity, which caps angular velocity at
            // maxAngularVelocity (7 rad/s by default).
            if (angularVelocity.magnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }

        private static bool Has(RigidbodyConstraints c, RigidbodyConstraints flag) { return (c & flag) != 0; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        /// <summary>Size of the collider's box in its own space, before the transform's scale.</summary>
        protected virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                // As the engine does, reading a destroyed collider throws.
                if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                var s = transform.lossyScale;
                var size = LocalSize;
                var b = new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
                return b;
            }
        }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// Unity scales a sphere's radius by the largest axis of the scale, so the sphere stays
        /// round. Here each axis scales the box separately, so uneven scale gives a stretched box.
        /// </summary>
        protected override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
    }

    public class MeshCollider : Collider
    {
        /// <summary>
        /// Unity's MeshCollider takes its shape from a mesh and has no size field; here a plain box
        /// of this size stands in for the mesh.
        /// </summary>
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalSize { get { return size; } }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly int hiddenLayer = LayerMask.NameToLayer("HideFromPhysicsAndRender");
        /// <summary>
        /// Unity's Physics.gravity is public and can be set, but here it is internal and fixed.
        /// </summary>
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        private static List<Collider> Live()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.layer != hiddenLayer).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            foreach (var c in Live())
            {
                var b = c.bounds;
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                // The normal here is the reversed ray direction, not the surface normal that Unity
                // reports.
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Gravity, joints, moves, then Enter, Stay and Exit for every pair of overlapping colliders, then the stops.</summary>
        internal static void Step()
        {
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (var rb in bodies) if (!rb.isKinematic && rb.Free) rb.velocity += gravity * Time.fixedDeltaTime;
            foreach (var joint in Object.FindObjectsOfType<Joint>()) Hold(joint);
            foreach (var rb in bodies) rb.Integrate(Time.fixedDeltaTime);
            var live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || a.transform.root == b.transform.root || ignored.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in now.ToList()) Send(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 != null && pair.Item2 != null) Send(pair, "Exit");
            touching.Clear();
            touching.UnionWith(now);
            foreach (var rb in bodies) if (!rb.isKinematic && rb.Free) Stop(rb, live);
        }

        private static void Hold(Joint joint)
        {
            Rigidbody own = joint.GetComponent<Rigidbody>(), other = joint.connectedBody;
            if (own == null || own.isKinematic) return;
            bool pinned = other == null || other.isKinematic;
            float mass = pinned ? own.mass : own.mass * other.mass / (own.mass + other.mass);
            joint.currentForce = (own.velocity - (pinned ? Vector3.zero : other.velocity)) * (mass / Time.fixedDeltaTime);
            // Unity sends OnJointBreak before removing a broken joint, but here the joint is
            // destroyed with no message.
            if (joint.currentForce.magnitude > joint.breakForce) { Object.Destroy(joint); return; }
            if (pinned) { own.velocity = Vector3.zero; return; }
            own.velocity = other.velocity = (own.velocity * own.mass + other.velocity * other.mass) / (own.mass + other.mass);
        }

        private static void Stop(Rigidbody body, List<Collider> live)
        {
            bool resting = false;
            foreach (var c in body.GetComponentsInChildren<Collider>().Where(c => live.Contains(c) && !c.isTrigger))
                foreach (var s in live)
                {
                    var sb = s.attachedRigidbody;
                    if (s.isTrigger || (sb != null && !sb.isKinematic) || s.transform.root == c.transform.root || ignored.Contains((c, s))) continue;
                    Bounds a = c.bounds, b = s.bounds;
                    if (!a.Intersects(b)) continue;
                    float up = b.max.y - a.min.y, down = a.max.y - b.min.y, right = b.max.x - a.min.x, left = a.max.x - b.min.x;
                    var push = Mathf.Min(up, down) <= Mathf.Min(right, left) + 0.05f ? new Vector3(0, up < down ? up : -down, 0) : new Vector3(right < left ? right : -left, 0, 0);
                    body.transform.position += push;
                    var v = body.velocity;
                    if (v.x * push.x < 0) v.x = 0;
                    if (v.y * push.y < 0) v.y = 0;
                    body.velocity = v;
                    resting |= push.y > 0;
                }
            if (resting) body.velocity = new Vector3(body.velocity.x * 0.5f, body.velocity.y, body.velocity.z);
        }

        private static void Send((Collider a, Collider b) pair, string phase)
        {
            if (pair.a.isTrigger || pair.b.isTrigger)
            {
                SendTo(pair.a, "OnTrigger" + phase, pair.b);
                SendTo(pair.b, "OnTrigger" + phase, pair.a);
                return;
            }
            Bounds ba = pair.a.bounds, bb = pair.b.bounds;
            var point = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) / 2f;
            Vector3 va = pair.a.attachedRigidbody?.velocity ?? Vector3.zero, vb = pair.b.attachedRigidbody?.velocity ?? Vector3.zero;
            // The contact normal is never set here, so it stays zero, while Unity fills in the
            // surface normal.
            SendTo(pair.a, "OnCollision" + phase, new Collision { collider = pair.b, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, thisCollider = pair.a, otherCollider = pair.b } } });
            SendTo(pair.b, "OnCollision" + phase, new Collision { collider = pair.a, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point, thisCollider = pair.b, otherCollider = pair.a } } });
        }

        /// <summary>Sends to the collider's object and, when it differs, to its body's object.</summary>
        private static void SendTo(Collider self, string message, object arg)
        {
            if (self == null) return;
            var body = self.attachedRigidbody;
            Engine.SendToObject(self.gameObject, message, arg);
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }

        internal static void Removed(Component c)
        {
            if (c is Collider col) touching.RemoveWhere(p => p.Item1 == col || p.Item2 == col);
        }

        internal static void Clear() { ignored.Clear(); touching.Clear(); }
    }
}
