// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, TargetJoint2D, Physics2D): bodies moved each fixed step, overlap messages, no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public sealed class Rigidbody2D : Component
    {
        RigidbodyType2D type;
        Vector2 v;
        float av;

        public float gravityScale { get; set; } = 1;
        internal float mass { get; set; } = 1;
        public Vector2 velocity { get { return v; } set { if (type != RigidbodyType2D.Static) v = value; } }
        public float angularVelocity { get { return av; } set { if (type != RigidbodyType2D.Static) av = value; } }
        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static)
                {
                    v = Vector2.zero;
                    av = 0;
                }
            }
        }

        internal override void Attached() { Physics2D.bodies.Add(this); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentT)
                {
                    Rigidbody2D r = t.go.GetComponent<Rigidbody2D>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        // A circle at the transform's world x,y: half the object's largest scale unless the collider says otherwise.
        internal virtual float Radius { get { return 0.5f * MaxScale; } }
        internal float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override void Attached() { Physics2D.colliders.Add(this); }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius { get { return radius * MaxScale; } }
    }

    /// <summary>
    /// Tested only as a circle of half the object's largest scale, unlike Unity, which uses the
    /// polygon's points.
    /// </summary>
    public sealed class PolygonCollider2D : Collider2D { }

    public class Joint2D : Behaviour { }

    public sealed class TargetJoint2D : Joint2D
    {
        public Vector2 target { get; set; }
        public float frequency { get; set; } = 5;
        internal float dampingRatio { get; set; } = 1;
        internal float maxForce { get; set; } = 1000;
    }

    /// <summary>
    /// Carries only the other collider and its body, unlike Unity's Collision2D, which also reports
    /// contact points and relative velocity.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D b in bodies.ToArray())
            {
                if (!b || b.bodyType == RigidbodyType2D.Static || !b.go.activeInHierarchy) continue;
                Transform t = b.transform;
                Vector3 p = t.position;
                Vector2 v = b.velocity;
                if (b.bodyType == RigidbodyType2D.Dynamic)
                {
                    v += gravity * b.gravityScale * dt;
                    foreach (TargetJoint2D j in b.GetComponents<TargetJoint2D>())
                    {
                        if (!j.enabled) continue;
                        // A damped spring toward the target, integrated implicitly (stable at any frequency).
                        float w = 2 * Mathf.PI * j.frequency, k = w * w, c = 2 * j.dampingRatio * w;
                        float den = 1 + c * dt + k * dt * dt;
                        Vector2 dv = ((j.target - (Vector2)p) * (k * dt) - v * (c * dt + k * dt * dt)) / den;
                        float force = dv.magnitude * b.mass / dt;
                        if (force > j.maxForce) dv *= j.maxForce / force;
                        v += dv;
                    }
                    b.velocity = v;
                }
                t.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
                if (b.angularVelocity != 0) t.rotation = Quaternion.Euler(0, 0, b.angularVelocity * dt) * t.rotation;
            }
            Contacts();
        }

        static void Contacts()
        {
            Collider2D[] live = colliders.Where(c => c && c.enabled && c.go.activeInHierarchy).ToArray();
            Rigidbody2D[] rbs = live.Select(c => c.attachedRigidbody).ToArray();
            Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < live.Length; i++)
            {
                Vector3 pa = live[i].transform.position;
                float ra = live[i].Radius;
                for (int j = i + 1; j < live.Length; j++)
                {
                    // Only colliders on the same body, or on none, are skipped, so kinematic and
                    // static bodies still trade OnCollision messages here; Unity by default gives
                    // these only when a dynamic body takes part.
                    if (ReferenceEquals(rbs[i], rbs[j])) continue;
                    Vector3 pb = live[j].transform.position;
                    float dx = pa.x - pb.x, dy = pa.y - pb.y, r = ra + live[j].Radius;
                    if (dx * dx + dy * dy >= r * r) continue;
                    var key = (live[i], live[j]);
                    now[key] = touching.TryGetValue(key, out bool trigger) ? trigger : live[i].isTrigger || live[j].isTrigger;
                }
            }
            Dictionary<(Collider2D, Collider2D), bool> before = touching;
            touching = now;
            foreach (var kv in now) Pair(kv.Key.Item1, kv.Key.Item2, kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
            foreach (var kv in before) if (!now.ContainsKey(kv.Key)) Pair(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
        }

        static void Pair(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            Message(a, b, trigger, phase);
            Message(b, a, trigger, phase);
        }

        static void Message(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (!self || !self.go.activeInHierarchy) return;
            object arg = other;
            if (!trigger)
            {
                arg = new Collision2D { collider = other, rigidbody = other ? other.attachedRigidbody : null };
            }
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (Component c in self.go.comps.ToArray())
            {
                if (c is MonoBehaviour m && m.awoken && !m.destroyed) EngineLoop.Send(m, name, arg);
            }
        }
    }
}
