// Stand-in for Unity's engine (UnityEngine): 2D physics with axis-aligned boxes - bodies, colliders, triggers, contacts, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        [field: SerializeField] public float gravityScale { get; set; } = 1;
        [field: SerializeField] public Vector2 velocity { get; set; }
        [SerializeField] internal float angularVelocity;

        /// <summary>
        /// The mode is ignored and force is added straight to velocity as if mass were 1, unlike
        /// Unity, where an impulse changes velocity by force divided by mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
        public void AddTorque(float torque, ForceMode2D mode) => angularVelocity += torque * 57.29578f;
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        [field: SerializeField] public Vector2 offset { get; set; }
        internal virtual Vector2 extent => Vector2.zero;
        internal Rigidbody2D attached;

        internal Rigidbody2D body
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                {
                    var b = t.gameObject.GetComponent<Rigidbody2D>();
                    if (b != null) return b;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 extent => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(0.5f, 1);
        internal override Vector2 extent => size;
    }

    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f; // host: the example sizes circles
        /// <summary>
        /// Every collider is treated as an axis-aligned box, so a circle becomes a square of side 2
        /// × radius and rotation is ignored, unlike Unity, which uses the true shape.
        /// </summary>
        internal override Vector2 extent => new Vector2(radius * 2, radius * 2);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal class Shape { public Collider2D c; public Rigidbody2D b; public Vector2 min, max; }

        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>(), contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() { triggers.Clear(); contacts.Clear(); }

        static List<Shape> Shapes(int layerMask = -1)
        {
            Engine.Snap();
            var l = new List<Shape>();
            foreach (var c in Engine.colliders)
                if ((layerMask & (1 << c.m_GO.layer)) != 0 && !c.destroyed)
                {
                    var s = c.transform.lossyScale;
                    var center = c.transform.Point(c.offset);
                    var half = new Vector2(Math.Abs(s.x) * c.extent.x / 2, Math.Abs(s.y) * c.extent.y / 2);
                    l.Add(new Shape { c = c, b = c.attached, min = (Vector2)center - half, max = (Vector2)center + half });
                }
            return l;
        }

        static bool Overlap(Shape a, Shape b, out float ox, out float oy)
        {
            ox = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x);
            oy = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
            return ox > 0 && oy > 0;
        }

        internal static void Step(float dt)
        {
            Engine.Snap();
            foreach (var b in Engine.bodies)
            {
                b.velocity += new Vector2(0, -9.81f * b.gravityScale * dt);
                b.transform.position += (Vector3)(b.velocity * dt);
                if (b.angularVelocity != 0) b.transform.Rotate(0, 0, b.angularVelocity * dt);
            }
            var shapes = Shapes();
            var statics = shapes.Where(s => s.b == null && !s.c.isTrigger).ToList();
            var newContacts = new HashSet<(Collider2D, Collider2D)>();
            foreach (var s in shapes)
            {
                if (s.b == null || s.c.isTrigger) continue;
                // Bodies are pushed out only from colliders that have no Rigidbody2D, so two
                // bodies never collide with each other, unlike Unity.
                foreach (var st in statics)
                {
                    if (!Overlap(s, st, out var ox, out var oy)) continue;
                    var v = s.b.velocity;
                    Vector2 push;
                    if (oy <= ox)
                    {
                        push = new Vector2(0, s.min.y + s.max.y > st.min.y + st.max.y ? oy : -oy);
                        if (push.y * v.y < 0) v.y = 0;
                    }
                    else
                    {
                        push = new Vector2(s.min.x + s.max.x > st.min.x + st.max.x ? ox : -ox, 0);
                        if (push.x * v.x < 0) v.x = 0;
                    }
                    s.b.velocity = v;
                    s.b.transform.position += (Vector3)push;
                    foreach (var o in shapes)
                        if (o.b == s.b) { o.min += push; o.max += push; }
                    newContacts.Add((s.c, st.c));
                }
            }
            var newTriggers = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                var a = shapes[i];
                if (a.b == null) continue;
                for (int j = 0; j < shapes.Count; j++)
                {
                    var o = shapes[j];
                    if (j == i || o.b == a.b || (o.b != null && j < i) || (!a.c.isTrigger && !o.c.isTrigger)) continue;
                    if (Overlap(a, o, out _, out _)) newTriggers.Add(a.c.id < o.c.id ? (a.c, o.c) : (o.c, a.c));
                }
            }
            var oldTriggers = triggers; var oldContacts = contacts;
            triggers = newTriggers; contacts = newContacts;
            // Only enter and exit are sent for triggers, and there is no OnTriggerStay2D, unlike
            // Unity.
            foreach (var k in newTriggers) if (!oldTriggers.Contains(k)) Trigger(k, "OnTriggerEnter2D");
            foreach (var k in oldTriggers) if (!newTriggers.Contains(k)) Trigger(k, "OnTriggerExit2D");
            foreach (var k in newContacts) Collide(k, oldContacts.Contains(k) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            foreach (var k in oldContacts) if (!newContacts.Contains(k)) Collide(k, "OnCollisionExit2D");
        }

        static void Trigger((Collider2D a, Collider2D b) k, string message)
        {
            SendTo(k.a, message, k.b);
            SendTo(k.b, message, k.a);
        }

        static void Collide((Collider2D a, Collider2D b) k, string message)
        {
            SendTo(k.a, message, new Collision2D { gameObject = Owner(k.b) });
            SendTo(k.b, message, new Collision2D { gameObject = Owner(k.a) });
        }

        static GameObject Owner(Collider2D c) => c.destroyed ? c.m_GO : (c.body?.gameObject ?? c.gameObject);

        static void SendTo(Collider2D c, string message, object arg)
        {
            var g = c.m_GO;
            var owner = Owner(c);
            foreach (var x in g == owner ? new[] { g } : new[] { g, owner })
                if (!x.destroyed && x.activeInHierarchy)
                    foreach (var comp in x.components.ToArray())
                        if (comp is MonoBehaviour b && b.awoken && !b.destroyed) Engine.Send(b, message, arg);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, -1);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.normalized;
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (var s in Shapes(layerMask))
            {
                // A ray starting inside a box skips it, unlike Unity with default settings, which
                // reports that collider at distance 0.
                if (origin.x > s.min.x && origin.x < s.max.x && origin.y > s.min.y && origin.y < s.max.y) continue;
                float t0 = 0, t1 = distance;
                if (!Slab(origin.x, d.x, s.min.x, s.max.x, ref t0, ref t1) || !Slab(origin.y, d.y, s.min.y, s.max.y, ref t0, ref t1) || t0 >= best) continue;
                best = t0;
                hit = new RaycastHit2D { collider = s.c, point = origin + d * t0, distance = t0 };
            }
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
            return t0 <= t1;
        }
    }
}
