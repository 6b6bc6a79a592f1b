// Stand-in for UnityEngine's physics: Physics.Raycast/OverlapSphere against simple collider shapes (sphere, box,
// capsule) of live, enabled colliders on active GameObjects, RaycastHit, Rigidbody and Rigidbody2D integrated in
// their own FixedUpdate, trigger enter/exit messages from overlapping bounds, and joints as plain components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's ForceMode, which also has VelocityChange, this stub names only three members;
    /// AddForce and AddForceAtPosition treat any other value as a direct velocity change.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        Acceleration = 5
    }

    /// <summary>
    /// Unity's ForceMode2D also has Impulse; here only Force is named, and Rigidbody2D.AddTorque
    /// treats any other value as an impulse.
    /// </summary>
    public enum ForceMode2D
    {
        Force = 0
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Collider collider { get { return hitCollider; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (var c in LiveColliders(layerMask))
            {
                RaycastHit h;
                if (c.Cast(origin, dir, maxDistance, out h) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var result = new List<Collider>();
            foreach (var c in LiveColliders(layerMask))
            {
                if (c.Overlaps(position, radius))
                    result.Add(c);
            }
            return result.ToArray();
        }

        internal static List<Collider> LiveColliders(int layerMask)
        {
            var list = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add(c);
            }
            return list;
        }

        // Pairs (collider of a rigidbody, other collider) currently touching where one of them is a trigger.
        static readonly HashSet<(Collider, Collider)> _triggerPairs = new HashSet<(Collider, Collider)>();

        static (int, int) _step;
        static List<Collider> _stepColliders;

        internal static void UpdateTriggers(Rigidbody body)
        {
            var mine = new List<Collider>();
            foreach (var c in body.GetComponentsInChildren<Collider>())
            {
                if (c.enabled && c.attachedRigidbody == body)
                    mine.Add(c);
            }
            var current = new HashSet<(Collider, Collider)>();
            if (_stepColliders == null || _step != (Time.frameCount, PlayerLoop.FixedSteps))
            {
                _step = (Time.frameCount, PlayerLoop.FixedSteps);
                _stepColliders = LiveColliders(AllLayers);
            }
            var all = _stepColliders;
            foreach (var a in mine)
            {
                if (!a.gameObject.activeInHierarchy)
                    continue;
                foreach (var b in all)
                {
                    // Overlap is judged by world axis-aligned bounds rather than the real shapes
                    // Unity tests, so rotated boxes and spheres report contact at distances where
                    // Unity would not; only enter and exit messages are sent, with no
                    // OnTriggerStay as in Unity.
                    if (b == null || !b.enabled || b.attachedRigidbody == body || (!a.isTrigger && !b.isTrigger) || !a.bounds.Intersects(b.bounds))
                        continue;
                    current.Add((a, b));
                    if (_triggerPairs.Contains((a, b)) || _triggerPairs.Contains((b, a)))
                        continue;
                    _triggerPairs.Add((a, b));
                    SendTrigger("OnTriggerEnter", a, b);
                }
            }
            foreach (var pair in new List<(Collider, Collider)>(_triggerPairs))
            {
                if (pair.Item1 == null || pair.Item2 == null)
                {
                    _triggerPairs.Remove(pair);
                    continue;
                }
                if (pair.Item1.attachedRigidbody != body || current.Contains(pair))
                    continue;
                _triggerPairs.Remove(pair);
                SendTrigger("OnTriggerExit", pair.Item1, pair.Item2);
            }
        }

        static void SendTrigger(string message, Collider a, Collider b)
        {
            ComponentMessages.Send(a.gameObject, message, b);
            var body = a.attachedRigidbody;
            if (body != null && body.gameObject != a.gameObject)
                ComponentMessages.Send(body.gameObject, message, b);
            ComponentMessages.Send(b.gameObject, message, a);
        }
    }

    // Calls a message method (public or private, on the class or a base class) on every MonoBehaviour of a GameObject.
    internal static class ComponentMessages
    {
        internal static void Send(GameObject go, string method, params object[] args)
        {
            if (go == null)
                return;
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                for (var t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo found = null;
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && (m.GetParameters().Length == args.Length || m.GetParameters().Length == 0))
                            found = m;
                    }
                    if (found != null)
                    {
                        found.Invoke(b, found.GetParameters().Length == 0 ? null : args);
                        break;
                    }
                }
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return enabled && Cast(ray.origin, ray.direction.normalized, maxDistance, out hitInfo);
        }

        internal virtual bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            return false;
        }

        internal virtual bool Overlaps(Vector3 center, float radius)
        {
            return false;
        }

        internal RaycastHit MakeHit(Vector3 point, Vector3 normal, float distance)
        {
            var hit = new RaycastHit { point = point, normal = normal, distance = distance };
            hit.hitCollider = this;
            return hit;
        }

        // Length of each local axis in world space (the absolute lossy scale).
        internal Vector3 AxisScale()
        {
            Vector3 o = transform.TransformPoint(Vector3.zero);
            return new Vector3((transform.TransformPoint(Vector3.right) - o).magnitude,
                (transform.TransformPoint(Vector3.up) - o).magnitude,
                (transform.TransformPoint(Vector3.forward) - o).magnitude);
        }

        internal bool CastSphere(Vector3 o, Vector3 d, float max, Vector3 c, float r, out RaycastHit hit)
        {
            hit = default;
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d);
            float cc = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - cc;
            if (cc <= 0f || disc < 0f)
                return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > max)
                return false;
            Vector3 p = o + d * t;
            hit = MakeHit(p, (p - c).normalized, t);
            return true;
        }

        internal static Bounds BoundsOf(Vector3 min, Vector3 max)
        {
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        float WorldRadius { get { Vector3 s = AxisScale(); return radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)); } }

        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); } }

        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            return CastSphere(origin, dir, maxDistance, WorldCenter, WorldRadius, out hit);
        }

        internal override bool Overlaps(Vector3 c, float r)
        {
            return (c - WorldCenter).magnitude <= r + WorldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        Vector3 Half { get { return new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 h = Half;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return BoundsOf(min, max);
            }
        }

        // The segment origin..origin+dir*length is taken into the box's local space, where the box is axis aligned.
        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            // Infinite distances are capped at 100000 units here, so this stub misses boxes
            // farther along the ray, which Unity's unbounded raycast would hit.
            float length = Mathf.Min(maxDistance, 100000f);
            Vector3 a = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + dir * length) - center - a;
            Vector3 h = Half;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (Mathf.Abs(a[i]) > h[i])
                        return false;
                    continue;
                }
                float t1 = (-h[i] - a[i]) / d[i], t2 = (h[i] - a[i]) / d[i], s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                    sign = s;
                }
                if (t2 < tExit)
                    tExit = t2;
                if (tEnter > tExit)
                    return false;
            }
            if (axis < 0 || tEnter < 0f || tEnter > 1f)
                return false;
            Vector3 n = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            float distance = tEnter * length;
            hit = MakeHit(origin + dir * distance, transform.rotation * n, distance);
            return true;
        }

        internal override bool Overlaps(Vector3 c, float r)
        {
            Vector3 p = transform.InverseTransformPoint(c) - center, h = Half;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
            return (transform.TransformPoint(q + center) - c).magnitude <= r;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = AxisScale();
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
            float across = direction == 0 ? Mathf.Max(s.y, s.z) : direction == 2 ? Mathf.Max(s.x, s.y) : Mathf.Max(s.x, s.z);
            r = radius * across;
            float half = Mathf.Max(0f, height * along * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), w = transform.rotation * axis;
            a = c - w * half;
            b = c + w * half;
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            if (len2 <= 0f)
                return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 a, b;
                float r;
                Segment(out a, out b, out r);
                Vector3 e = Vector3.one * r;
                Vector3 min = new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)) - e;
                Vector3 max = new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)) + e;
                return BoundsOf(min, max);
            }
        }

        internal override bool Cast(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            if ((ClosestOnSegment(a, b, origin) - origin).magnitude <= r)
                return false;
            bool found = false;
            RaycastHit h;
            if (CastSphere(origin, dir, maxDistance, a, r, out h))
            {
                hit = h;
                found = true;
            }
            if (CastSphere(origin, dir, maxDistance, b, r, out h) && (!found || h.distance < hit.distance))
            {
                hit = h;
                found = true;
            }
            float length = (b - a).magnitude;
            if (length > 0f)
            {
                Vector3 w = (b - a) * (1f / length);
                Vector3 oa = origin - a;
                Vector3 dp = dir - w * Vector3.Dot(dir, w), op = oa - w * Vector3.Dot(oa, w);
                float qa = Vector3.Dot(dp, dp), qb = Vector3.Dot(op, dp), qc = Vector3.Dot(op, op) - r * r;
                float disc = qb * qb - qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - Mathf.Sqrt(disc)) / qa;
                    Vector3 p = origin + dir * t;
                    float along = Vector3.Dot(p - a, w);
                    if (t >= 0f && t <= maxDistance && along >= 0f && along <= length && (!found || t < hit.distance))
                    {
                        hit = MakeHit(p, (p - (a + w * along)).normalized, t);
                        found = true;
                    }
                }
            }
            return found;
        }

        internal override bool Overlaps(Vector3 c, float radius)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            return (ClosestOnSegment(a, b, c) - c).magnitude <= r + radius;
        }
    }

    /// <summary>
    /// Unlike Unity's WheelCollider, this stub has no radius, suspension, motor or brake members
    /// and simulates no wheel.
    /// </summary>
    public class WheelCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        Vector3 _acceleration, _velocityChange, _angularAcceleration, _angularVelocityChange;

        public Vector3 velocity { get; set; }
        public Vector3 linearVelocity { get { return velocity; } set { velocity = value; } }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _acceleration += force * (1f / mass); break;
                case ForceMode.Acceleration: _acceleration += force; break;
                case ForceMode.Impulse: _velocityChange += force * (1f / mass); break;
                default: _velocityChange += force; break;
            }
        }

        // The force also turns the body about its position (its centre of mass), with an inertia equal to its mass.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            // Unity instead takes the lever arm from the body's centre of mass and divides by its
            // inertia tensor, so turning rates here differ from Unity's.
            Vector3 torque = Vector3.Cross(position - this.position, force);
            switch (mode)
            {
                case ForceMode.Force: _angularAcceleration += torque * (1f / mass); break;
                case ForceMode.Acceleration: _angularAcceleration += torque; break;
                case ForceMode.Impulse: _angularVelocityChange += torque * (1f / mass); break;
                default: _angularVelocityChange += torque; break;
            }
        }

        // Pushes away from the explosion (seen upwardsModifier below its position), falling off linearly to zero at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            float distance = (position - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
                return;
            Vector3 away = position - (explosionPosition - Vector3.up * upwardsModifier);
            if (away.magnitude <= 0f)
                return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(away.normalized * (explosionForce * falloff), mode);
        }

        /// <summary>
        /// Unlike Unity, this step resolves no collisions: the body moves straight through every
        /// collider, which affects it only through trigger messages; there are also no constraints,
        /// sleeping or interpolation.
        /// </summary>
        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (!isKinematic)
            {
                Vector3 v = velocity + _acceleration * dt + _velocityChange;
                if (useGravity)
                    v += Physics.gravity * dt;
                v = v * (1f / (1f + drag * dt));
                velocity = v;
                transform.position = transform.position + v * dt;
                Vector3 w = (angularVelocity + _angularAcceleration * dt + _angularVelocityChange) * (1f / (1f + angularDrag * dt));
                angularVelocity = w;
                float speed = w.magnitude;
                if (speed > 0f)
                    transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w * (1f / speed)) * transform.rotation;
            }
            _acceleration = Vector3.zero;
            _velocityChange = Vector3.zero;
            _angularAcceleration = Vector3.zero;
            _angularVelocityChange = Vector3.zero;
            Physics.UpdateTriggers(this);
        }
    }

    /// <summary>
    /// Unlike Unity's Rigidbody2D, this stub simulates only rotation: it has no velocity, gravity,
    /// mass or collisions, and never moves the position.
    /// </summary>
    public class Rigidbody2D : Component
    {
        float _rotation;
        bool _rotationRead;
        float _torque, _spin;

        public float angularVelocity { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        /// <summary>
        /// Fixed at 1 unless set, whereas Unity derives a body's inertia from its attached
        /// colliders and mass.
        /// </summary>
        public float inertia { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }

        public float rotation
        {
            get
            {
                if (!_rotationRead)
                {
                    _rotation = transform.eulerAngles.z;
                    _rotationRead = true;
                }
                return _rotation;
            }
            set
            {
                _rotation = value;
                _rotationRead = true;
                Vector3 e = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(e.x, e.y, value);
            }
        }

        /// <summary>
        /// The rotation is set at once here, whereas Unity applies MoveRotation during the next
        /// physics update.
        /// </summary>
        public void MoveRotation(float angle)
        {
            rotation = angle;
        }

        // Torque turns into degrees per second of spin: Force over the step, Impulse at once.
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Force)
                _torque += torque;
            else
                _spin += torque / inertia * Mathf.Rad2Deg;
        }

        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularVelocity = 0f;
            }
            else
            {
                float w = angularVelocity + _torque / inertia * Mathf.Rad2Deg * dt + _spin;
                w *= 1f / (1f + angularDrag * dt);
                angularVelocity = w;
                if (w != 0f)
                    rotation = rotation + w * dt;
            }
            _torque = 0f;
            _spin = 0f;
        }
    }

    /// <summary>
    /// Unlike Unity's joints, these constrain no bodies and have no connected body, anchor or limit
    /// members.
    /// </summary>
    public class Joint : Component
    {
    }

    public class HingeJoint : Joint
    {
    }
}
