// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, CircleCollider2D, BoxCollider2D, SpringJoint2D, Physics2D,
// LayerMask, RaycastHit2D): a plain simulation. Dynamic bodies move by velocity and gravity × gravityScale, springs
// pull joined bodies to their distance, overlapping colliders raise OnTriggerEnter2D / OnCollisionEnter2D once per
// new contact (solid contacts are also pushed apart), and rays hit circles and boxes. No rotation, no friction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool fixedAngle { get; set; }
        internal Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity = velocity + force / mass;
            else this.force = this.force + force;
        }

        internal bool IsDynamic { get { return !isKinematic && gameObject.activeInHierarchy && gameObject.InScene; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }

        internal bool IsLive { get { return enabled && gameObject.activeInHierarchy && gameObject.InScene; } }
        /// <summary>
        /// A collider's centre is its transform's position with no offset, unlike Unity's
        /// Collider2D.offset, which shifts the shape away from the pivot.
        /// </summary>
        internal Vector2 Center { get { return transform.position; } }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 HalfSize { get { float r = WorldRadius; return new Vector2(r, r); } }
    }

    /// <summary>An axis-aligned box; the start gives the field's walls one.</summary>
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            }
        }
    }

    /// <summary>
    /// Only the other collider and a GameObject are filled in; Unity's Collision2D also carries
    /// contact points, relative velocity and the rigidbodies involved.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public bool enableCollision { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
    }

    public sealed class SpringJoint2D : AnchoredJoint2D
    {
        /// <summary>
        /// Stored but never read: the spring always pulls towards distance, 1 by default, where
        /// Unity with this flag true sets the distance from the bodies' starting separation.
        /// </summary>
        public bool autoConfigureDistance { get; set; } = true;
        public float dampingRatio { get; set; }
        public float frequency { get; set; } = 1f;
        public float distance { get; set; } = 1f;
    }

    /// <summary>
    /// Only collider, distance and point are filled in; Unity's RaycastHit2D also gives the surface
    /// normal and the fraction along the ray.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public float distance { get; set; }
        public Vector2 point { get; set; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// All 32 names start unset, so NameToLayer("Default") gives -1 until SetLayerName names
        /// it, unlike Unity, where built-in layers such as Default (0) and UI (5) are named
        /// already.
        /// </summary>
        private static readonly string[] names = new string[32];

        /// <summary>Host-facing: names a layer, as a project's settings do.</summary>
        public static void SetLayerName(int layer, string name) { names[layer] = name; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public class Physics2D
    {
        private const int Substeps = 10;
        private static readonly bool[,] ignored = new bool[32, 32];
        private static readonly HashSet<long> contacts = new HashSet<long>();
        private static readonly Dictionary<Collider2D, int> ids = new Dictionary<Collider2D, int>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>Host-facing (Unity's project settings call): whether two layers stop touching.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
            contacts.Clear();
            ids.Clear();
        }

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = Engine.bodies.FindAll(b => b.IsDynamic);
            // A joint with no connectedBody is left out and does nothing, whereas Unity ties such
            // a joint to a fixed point in the world.
            List<SpringJoint2D> springs = Engine.joints.FindAll(j => j.enabled && j.gameObject.activeInHierarchy && j.gameObject.InScene && j.connectedBody != null);
            float h = dt / Substeps;
            for (int i = 0; i < Substeps; i++)
            {
                foreach (SpringJoint2D spring in springs) ApplySpring(spring);
                foreach (Rigidbody2D body in bodies)
                {
                    Vector2 accel = gravity * body.gravityScale + body.force / body.mass;
                    body.velocity = body.velocity + accel * h;
                    body.transform.position = body.transform.position + (Vector3)(body.velocity * h);
                    body.force = Vector2.zero;
                }
            }
            FindContacts();
        }

        private static void ApplySpring(SpringJoint2D spring)
        {
            Rigidbody2D a = spring.GetComponent<Rigidbody2D>();
            Rigidbody2D b = spring.connectedBody;
            if (a == null || !b.gameObject.activeInHierarchy) return;
            bool dynA = a.IsDynamic, dynB = b.IsDynamic;
            if (!dynA && !dynB) return;
            // The spring runs between the two transform positions; AnchoredJoint2D here has no
            // anchor or connectedAnchor, which Unity uses to attach a joint at points offset from
            // each body.
            Vector2 delta = (Vector2)b.transform.position - (Vector2)a.transform.position;
            float length = delta.magnitude;
            if (length < 1E-05f) return;
            Vector2 n = delta / length;
            float massEff = dynA && dynB ? a.mass * b.mass / (a.mass + b.mass) : (dynA ? a.mass : b.mass);
            float omega = 2f * Mathf.PI * spring.frequency;
            float closing = Vector2.Dot(b.velocity - a.velocity, n);
            float magnitude = massEff * (omega * omega * (length - spring.distance) + 2f * spring.dampingRatio * omega * closing);
            if (dynA) a.force = a.force + n * magnitude;
            if (dynB) b.force = b.force - n * magnitude;
        }

        private static int Id(Collider2D collider)
        {
            int id;
            if (!ids.TryGetValue(collider, out id))
            {
                id = ids.Count;
                ids.Add(collider, id);
            }
            return id;
        }

        private static void FindContacts()
        {
            List<Collider2D> live = Engine.colliders.FindAll(c => c.IsLive);
            live.Sort((p, q) => (p.Center.x - p.HalfSize.x).CompareTo(q.Center.x - q.HalfSize.x));
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                float maxX = a.Center.x + a.HalfSize.x;
                for (int j = i + 1; j < live.Count && live[j].Center.x - live[j].HalfSize.x <= maxX; j++)
                {
                    Collider2D b = live[j];
                    if (ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb) continue;
                    bool dynA = ra != null && ra.IsDynamic, dynB = rb != null && rb.IsDynamic;
                    if (!dynA && !dynB) continue;
                    if (Joined(ra, rb)) continue;
                    Vector2 normal;
                    float depth;
                    if (!Overlap(a, b, out normal, out depth)) continue;
                    int ia = Id(a), ib = Id(b);
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    now.Add(key);
                    bool solid = !a.isTrigger && !b.isTrigger;
                    if (solid) Separate(ra, dynA, rb, dynB, normal, depth);
                    if (contacts.Contains(key)) continue;
                    if (solid)
                    {
                        Notify(a, ra, "OnCollisionEnter2D", new Collision2D { collider = b, gameObject = rb != null ? rb.gameObject : b.gameObject });
                        Notify(b, rb, "OnCollisionEnter2D", new Collision2D { collider = a, gameObject = ra != null ? ra.gameObject : a.gameObject });
                    }
                    else
                    {
                        Notify(a, ra, "OnTriggerEnter2D", b);
                        Notify(b, rb, "OnTriggerEnter2D", a);
                    }
                }
            }
            // Only Enter messages are sent: a pair that stops overlapping just drops out of
            // contacts, with no Stay or Exit messages, which Unity sends for both triggers and
            // collisions.
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static bool Joined(Rigidbody2D a, Rigidbody2D b)
        {
            if (a == null || b == null) return false;
            foreach (SpringJoint2D joint in a.GetComponents<SpringJoint2D>())
            {
                if (joint.enabled && !joint.enableCollision && joint.connectedBody == b) return true;
            }
            foreach (SpringJoint2D joint in b.GetComponents<SpringJoint2D>())
            {
                if (joint.enabled && !joint.enableCollision && joint.connectedBody == a) return true;
            }
            return false;
        }

        private static void Notify(Collider2D collider, Rigidbody2D body, string message, object argument)
        {
            if (!collider.gameObject.activeInHierarchy) return;
            SendAll(collider.gameObject, message, argument);
            if (body != null && body.gameObject != collider.gameObject) SendAll(body.gameObject, message, argument);
        }

        private static void SendAll(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb.awoken) Engine.Send(mb, message, argument);
            }
        }

        /// <summary>Whether two colliders overlap; normal points from b towards a.</summary>
        private static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0f;
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            if (ca != null && cb != null)
            {
                Vector2 d = a.Center - b.Center;
                float dist = d.magnitude, sum = ca.WorldRadius + cb.WorldRadius;
                if (dist >= sum) return false;
                normal = dist > 1E-05f ? d / dist : new Vector2(0f, 1f);
                depth = sum - dist;
                return true;
            }
            if (ca != null || cb != null)
            {
                CircleCollider2D circle = ca ?? cb;
                Collider2D box = ca != null ? b : a;
                bool ok = CircleBox(circle, box, out normal, out depth);
                if (cb != null) normal = -normal;
                return ok;
            }
            Vector2 delta = a.Center - b.Center;
            float ox = a.HalfSize.x + b.HalfSize.x - Math.Abs(delta.x);
            float oy = a.HalfSize.y + b.HalfSize.y - Math.Abs(delta.y);
            if (ox <= 0f || oy <= 0f) return false;
            normal = ox < oy ? new Vector2(Math.Sign(delta.x), 0f) : new Vector2(0f, Math.Sign(delta.y));
            depth = Math.Min(ox, oy);
            return true;
        }

        /// <summary>Normal points from the box towards the circle.</summary>
        private static bool CircleBox(CircleCollider2D circle, Collider2D box, out Vector2 normal, out float depth)
        {
            Vector2 c = circle.Center, center = box.Center, half = box.HalfSize;
            float r = circle.WorldRadius;
            Vector2 local = c - center;
            if (Math.Abs(local.x) <= half.x && Math.Abs(local.y) <= half.y)
            {
                float dx = half.x - Math.Abs(local.x), dy = half.y - Math.Abs(local.y);
                normal = dx < dy ? new Vector2(local.x >= 0f ? 1f : -1f, 0f) : new Vector2(0f, local.y >= 0f ? 1f : -1f);
                depth = Math.Min(dx, dy) + r;
                return true;
            }
            Vector2 d = local - new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
            float dist = d.magnitude;
            normal = d / dist;
            depth = r - dist;
            return dist < r;
        }

        private static void Separate(Rigidbody2D ra, bool dynA, Rigidbody2D rb, bool dynB, Vector2 normal, float depth)
        {
            float share = dynA && dynB ? 0.5f : 1f;
            if (dynA) Push(ra, normal, depth * share);
            if (dynB) Push(rb, -normal, depth * share);
        }

        private static void Push(Rigidbody2D body, Vector2 normal, float depth)
        {
            body.transform.position = body.transform.position + (Vector3)(normal * depth);
            float into = Vector2.Dot(body.velocity, normal);
            if (into < 0f) body.velocity = body.velocity - normal * into;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Engine.colliders)
            {
                if (!collider.IsLive || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                float t;
                if (!Ray(collider, origin, dir, out t) || t > distance) continue;
                hits.Add(new RaycastHit2D { collider = collider, distance = t, point = origin + dir * t });
            }
            return hits.ToArray();
        }

        /// <summary>
        /// Where a ray enters a collider. A ray that starts inside hits at once; one that starts on
        /// the edge and leaves, as a ray bounced off a wall does, misses.
        /// </summary>
        private static bool Ray(Collider2D collider, Vector2 origin, Vector2 dir, out float t)
        {
            const float Edge = 1E-03f;
            t = 0f;
            Vector2 local = origin - collider.Center;
            CircleCollider2D circle = collider as CircleCollider2D;
            if (circle != null)
            {
                float r = circle.WorldRadius;
                float b = Vector2.Dot(local, dir);
                float disc = b * b - (Vector2.Dot(local, local) - r * r);
                if (disc < 0f) return false;
                float enter = -b - (float)Math.Sqrt(disc), leave = -b + (float)Math.Sqrt(disc);
                if (leave <= Edge) return false;
                t = Math.Max(0f, enter);
                return true;
            }
            Vector2 half = collider.HalfSize;
            float tMin = float.MinValue, tMax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? local.x : local.y, d = axis == 0 ? dir.x : dir.y, hh = axis == 0 ? half.x : half.y;
                if (Math.Abs(d) < 1E-07f)
                {
                    if (o < -hh || o > hh) return false;
                    continue;
                }
                float t1 = (-hh - o) / d, t2 = (hh - o) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            if (tMin > tMax || tMax <= Edge) return false;
            t = Math.Max(0f, tMin);
            return true;
        }
    }
}
