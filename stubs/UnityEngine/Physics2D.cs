// Stand-in for Unity's 2D physics: plain integration and overlap messages, no collision response.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask
    {
        private int _mask;
        public int value { get => _mask; set => _mask = value; }
        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };

        // Unity's built-in layers plus the project's own user layer.
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5, ["RiverBank"] = 8,
        };
        public static int NameToLayer(string layerName) => layerName != null && Layers.TryGetValue(layerName, out int l) ? l : -1;
    }

    // A body moves only while not kinematic: forces and gravity change its velocity, velocity its transform.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;          // degrees per second
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;

        private Vector2 _force;
        private float _torque;

        public Vector2 position
        {
            get => transform.position;
            set { var p = transform.position; p.x = value.x; p.y = value.y; transform.position = p; }
        }

        // The body's angle in degrees is the transform's z rotation.
        public float rotation
        {
            get => transform.eulerAngles.z;
            set { var e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); }
        }

        private float Mass => Math.Max(mass, 0.0001f);

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / Mass;
            else _force += force;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) { float i = Inertia(); if (i > 0f) angularVelocity += torque / i * Mathf.Rad2Deg; }
            else _torque += torque;
        }

        // Rotational inertia of the body's own colliders (solid ones, else triggers), scaled to its mass; 0 = cannot spin.
        private float Inertia()
        {
            var mine = GetComponentsInChildren<Collider2D>().Where(c => c.attachedRigidbody == this).ToList();
            var shapes = (mine.Any(c => !c.isTrigger) ? mine.Where(c => !c.isTrigger) : mine).Select(c => c.GetShape()).ToList();
            float area = 0f, inertia = 0f;
            Vector2 center = position;
            foreach (var s in shapes)
            {
                float d2 = (s.Center - center).sqrMagnitude, a;
                if (s.IsCircle) { a = Mathf.PI * s.Radius * s.Radius; inertia += a * (s.Radius * s.Radius * 0.5f + d2); }
                else { a = 4f * s.Half.x * s.Half.y; inertia += a * ((s.Half.x * s.Half.x + s.Half.y * s.Half.y) / 3f + d2); }
                area += a;
            }
            return area > 0f ? inertia * Mass / area : 0f;
        }

        internal void Step(float dt)
        {
            Vector2 force = _force;
            float torque = _torque;
            _force = Vector2.zero;
            _torque = 0f;
            if (isKinematic) return;
            velocity += (Physics2D.gravity * gravityScale + force / Mass) * dt;
            velocity *= 1f / (1f + dt * drag);
            if (torque != 0f) { float i = Inertia(); if (i > 0f) angularVelocity += torque / i * Mathf.Rad2Deg * dt; }
            angularVelocity *= 1f / (1f + dt * angularDrag);
            if (velocity != Vector2.zero) position += velocity * dt;
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
        }
    }

    // Adds its forces to the same object's Rigidbody2D every physics step; relativeForce is in the body's own frame.
    public class ConstantForce2D : Behaviour
    {
        public Vector2 force;
        public Vector2 relativeForce;
        public float torque;
    }

    // A collider's world shape: a circle, or a box rotated by (cos, sin).
    internal struct Shape2D
    {
        public bool IsCircle;
        public Vector2 Center, Half, Axis;   // Axis = the shape's local x direction in world space
        public float Radius;

        private Vector2 ToLocal(Vector2 p) { var d = p - Center; return new Vector2(d.x * Axis.x + d.y * Axis.y, -d.x * Axis.y + d.y * Axis.x); }
        private Vector2 ToWorld(Vector2 l) => Center + new Vector2(l.x * Axis.x - l.y * Axis.y, l.x * Axis.y + l.y * Axis.x);

        // Signed distance from p to the outline (negative inside).
        public float Distance(Vector2 p)
        {
            if (IsCircle) return (p - Center).magnitude - Radius;
            var l = ToLocal(p);
            float qx = Math.Abs(l.x) - Half.x, qy = Math.Abs(l.y) - Half.y;
            return new Vector2(Math.Max(qx, 0f), Math.Max(qy, 0f)).magnitude + Math.Min(Math.Max(qx, qy), 0f);
        }

        // Outward surface normal nearest to p (the distance's gradient); zero when undefined.
        public Vector2 Normal(Vector2 p)
        {
            if (IsCircle) return (p - Center).normalized;
            var l = ToLocal(p);
            float qx = Math.Abs(l.x) - Half.x, qy = Math.Abs(l.y) - Half.y;
            Vector2 n = qx > 0f || qy > 0f
                ? new Vector2(qx > 0f ? Math.Sign(l.x) * qx : 0f, qy > 0f ? Math.Sign(l.y) * qy : 0f)
                : qx > qy ? new Vector2(l.x >= 0f ? 1f : -1f, 0f) : new Vector2(0f, l.y >= 0f ? 1f : -1f);
            return (ToWorld(n.normalized) - Center).normalized;
        }

        public Vector2 SurfacePoint(Vector2 p) => p - Normal(p) * Distance(p);

        public Bounds Bounds(float z)
        {
            float ex = IsCircle ? Radius : Math.Abs(Axis.x) * Half.x + Math.Abs(Axis.y) * Half.y;
            float ey = IsCircle ? Radius : Math.Abs(Axis.y) * Half.x + Math.Abs(Axis.x) * Half.y;
            return new Bounds(new Vector3(Center.x, Center.y, z), new Vector3(ex * 2f, ey * 2f, 0f));
        }

        private Vector2[] Corners() => new[] { ToWorld(Half), ToWorld(new Vector2(-Half.x, Half.y)), ToWorld(-Half), ToWorld(new Vector2(Half.x, -Half.y)) };

        public bool Overlaps(Shape2D o)
        {
            if (IsCircle) return o.Distance(Center) < Radius;
            if (o.IsCircle) return Distance(o.Center) < o.Radius;
            // Two boxes: separating axis test on both boxes' axes.
            var a = Corners(); var b = o.Corners();
            foreach (var axis in new[] { Axis, new Vector2(-Axis.y, Axis.x), o.Axis, new Vector2(-o.Axis.y, o.Axis.x) })
            {
                float amin = a.Min(c => Vector2.Dot(c, axis)), amax = a.Max(c => Vector2.Dot(c, axis));
                float bmin = b.Min(c => Vector2.Dot(c, axis)), bmax = b.Max(c => Vector2.Dot(c, axis));
                if (amax <= bmin || bmax <= amin) return false;
            }
            return true;
        }

        // A point in the overlap between the two shapes.
        public Vector2 ContactPoint(Shape2D o)
        {
            if (!IsCircle && o.IsCircle) return o.ContactPoint(this);
            if (IsCircle)
            {
                if (o.Distance(Center) <= 0f) return Center;
                Vector2 onOther = o.SurfacePoint(Center);
                Vector2 onThis = Center + (onOther - Center).normalized * Radius;
                return (onOther + onThis) * 0.5f;
            }
            Bounds ba = Bounds(0f), bb = o.Bounds(0f);
            return new Vector2((Math.Max(ba.min.x, bb.min.x) + Math.Min(ba.max.x, bb.max.x)) * 0.5f,
                (Math.Max(ba.min.y, bb.min.y) + Math.Min(ba.max.y, bb.max.y)) * 0.5f);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds => GetShape().Bounds(transform.position.z);

        internal abstract Shape2D GetShape();

        // World centre and world x axis of the collider (offset and scale applied, rotation about z).
        internal Shape2D Place()
        {
            Vector2 axis = transform.rotation * Vector3.right;
            axis = axis.sqrMagnitude > 1e-8f ? axis.normalized : Vector2.right;
            return new Shape2D { Center = transform.TransformPoint(offset), Axis = axis };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape2D GetShape()
        {
            var s = Place();
            Vector3 scale = transform.lossyScale;
            s.IsCircle = true;
            s.Radius = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return s;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Shape2D GetShape()
        {
            var s = Place();
            Vector3 scale = transform.lossyScale;
            s.Half = new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)) * 0.5f;
            return s;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    // What one object learns about a new contact: the other collider and where they touch.
    public class Collision2D
    {
        /// <summary>
        /// Unity's Collision2D also offers the other object's gameObject, rigidbody and transform
        /// and the relative velocity. This stub fills only the collider and a single contact point.
        /// </summary>
        public Collider2D collider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        private sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) a, (Collider2D, Collider2D) b) =>
                ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2) * 31;
        }
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>(new PairComparer());

        private static List<GameObject> ActiveObjects() => EngineHost.AllObjects.Where(g => g != null && g.activeInHierarchy).ToList();

        private static List<Collider2D> ActiveColliders() =>
            ActiveObjects().SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        // Sweeps a circle from origin along direction (unit length taken) up to distance; the first collider on the mask's layers it touches.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            // A miss returns the default struct, with distance 0 and a zero point and normal.
            // Unity's RaycastHit2D also carries the hit collider and marks a miss by that collider
            // being null, and this stub has no such member.
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (var c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var shape = c.GetShape();
                // March along the ray by the free distance, which never steps past the first touch.
                float t = 0f;
                for (int i = 0; i < 200 && t <= distance && t < bestT; i++)
                {
                    float free = shape.Distance(origin + dir * t) - radius;
                    if (free <= 1e-4f)
                    {
                        Vector2 at = origin + dir * t;
                        Vector2 n = shape.Normal(at);
                        if (n == Vector2.zero) n = -dir;
                        bestT = t;
                        best = new RaycastHit2D
                        {
                            point = at - n * shape.Distance(at), normal = n, distance = t,
                        };
                        break;
                    }
                    if (dir == Vector2.zero) break;
                    t += free;
                }
            }
            return best;
        }

        // One physics step: constant forces, integration of non-kinematic bodies, then trigger and collision messages.
        public static bool Simulate(float step)
        {
            var objects = ActiveObjects();
            foreach (var cf in objects.SelectMany(g => g.GetComponents<ConstantForce2D>()).Where(f => f.enabled).ToList())
            {
                var rb = cf.GetComponent<Rigidbody2D>();
                if (rb == null) continue;
                rb.AddForce(cf.force + (Vector2)(rb.transform.rotation * (Vector3)cf.relativeForce));
                rb.AddTorque(cf.torque);
            }
            foreach (var rb in objects.SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
                rb.Step(step);

            var colliders = ActiveColliders();
            var info = colliders.Select(c => (c, rb: c.attachedRigidbody, shape: c.GetShape())).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>(new PairComparer());
            var events = new List<(Collider2D a, Collider2D b, Shape2D sa, Shape2D sb, bool trigger, bool isNew)>();
            for (int i = 0; i < info.Count; i++)
            for (int j = i + 1; j < info.Count; j++)
            {
                var (a, ra, sa) = info[i];
                var (b, rb, sb) = info[j];
                // Unity's rule: at least one dynamic body, and never two colliders of the same body.
                bool aDyn = ra != null && !ra.isKinematic, bDyn = rb != null && !rb.isKinematic;
                if (!aDyn && !bDyn) continue;
                if (ra != null && ReferenceEquals(ra, rb)) continue;
                // Overlap is tested without the layer collision matrix that Unity applies, so
                // colliders on any two layers can touch here.
                if (!sa.Overlaps(sb)) continue;
                bool known = _touching.Contains((a, b)) || _touching.Contains((b, a));
                var key = _touching.Contains((b, a)) ? (b, a) : (a, b);
                now.Add(key);
                bool trigger = a.isTrigger || b.isTrigger;
                // A solid pair sends OnCollisionEnter2D once and then nothing more; only trigger
                // pairs are reported again on later steps. Unity also sends OnCollisionStay2D on
                // each step a contact lasts, and it sends OnCollisionExit2D and OnTriggerExit2D
                // when a pair parts, which never happens here.
                if (trigger || !known) events.Add((a, b, sa, sb, trigger, !known));
            }
            _touching = now;

            foreach (var e in events.Where(e => e.isNew).Concat(events.Where(e => !e.isNew)))
            {
                if (e.trigger)
                {
                    string message = e.isNew ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                    Send(e.a, message, e.b);
                    Send(e.b, message, e.a);
                }
                else
                {
                    Vector2 point = e.sa.ContactPoint(e.sb);
                    Send(e.a, "OnCollisionEnter2D", new Collision2D
                    {
                        collider = e.b, contacts = new[] { new ContactPoint2D { point = point } },
                    });
                    Send(e.b, "OnCollisionEnter2D", new Collision2D
                    {
                        collider = e.a, contacts = new[] { new ContactPoint2D { point = point } },
                    });
                }
            }
            return true;
        }

        // To every script on the collider's object, and on its body's object when that is another one (disabled scripts too, as in Unity).
        private static void Send(Collider2D self, string message, object arg)
        {
            if (self == null) return;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
            {
                if (go == null) continue;
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb != null) EngineHost.InvokeMessage(mb, message, arg);
            }
        }
    }
}
