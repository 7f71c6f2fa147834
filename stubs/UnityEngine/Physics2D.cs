// Stand-in for the Unity engine's 2D physics, plain: a Rigidbody2D moves by its velocity each
// fixed step (AddForce, AddTorque, gravity as the engine's defaults); a Collider2D touches by a
// circle (CircleCollider2D.radius; a PolygonCollider2D by the circle round its points). When two
// enabled colliders begin to overlap and one has a Rigidbody2D, OnTriggerEnter2D goes to the
// behaviours of both colliders' objects and of the body's object. Fast bodies are stepped finely
// enough not to pass through. The 3D Rigidbody only moves; there is no other physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] bool m_Simulated = true;
        internal Vector2 force;
        internal float torque;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get => m_Mass; set => m_Mass = Math.Max(0.0001f, value); }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        /// <summary>
        /// angularDrag is stored but Simulate never reads it, so spin is never slowed; in Unity
        /// angular drag damps angularVelocity each step.
        /// </summary>
        public float angularDrag { get; set; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public RigidbodyType2D bodyType { get => m_BodyType; set => m_BodyType = value; }
        public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        /// <summary>A force acting over the next step.</summary>
        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        internal abstract Vector2 LocalCenter { get; }
        internal abstract float LocalRadius { get; }
        internal Vector2 WorldCenter => transform.TransformPoint(LocalCenter + m_Offset);
        internal float WorldRadius { get { var s = transform.lossyScale; return LocalRadius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override Vector2 LocalCenter => Vector2.zero;
        internal override float LocalRadius => m_Radius;
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get => m_Points; set => m_Points = value ?? new Vector2[0]; }
        internal override Vector2 LocalCenter
        {
            get
            {
                if (m_Points.Length == 0) return Vector2.zero;
                var c = Vector2.zero;
                foreach (var p in m_Points) c += p;
                return c / m_Points.Length;
            }
        }
        internal override float LocalRadius { get { var c = LocalCenter; return m_Points.Length == 0 ? 0 : m_Points.Max(p => (p - c).magnitude); } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { touching.Clear(); gravity = new Vector2(0, -9.81f); }
        internal static void Forget(IEnumerable<GameObject> gone)
        {
            var set = new HashSet<GameObject>(gone);
            touching.RemoveWhere(p => set.Contains(p.Item1.gameObject) || set.Contains(p.Item2.gameObject));
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

        internal static void Simulate(float dt)
        {
            var objects = PlayerLoop.AllGameObjects().Where(g => g.activeInHierarchy).ToList();
            var bodies = objects.SelectMany(g => g.components).OfType<Rigidbody2D>()
                .Where(b => b.simulated && b.bodyType != RigidbodyType2D.Static).ToList();
            foreach (var b in bodies)
            {
                if (b.bodyType == RigidbodyType2D.Dynamic)
                {
                    b.velocity += (b.force / b.mass + gravity * b.gravityScale) * dt;
                    // Torque is divided by mass here; Unity divides it by the body's rotational
                    // inertia instead.
                    b.angularVelocity += b.torque / b.mass * dt;
                }
                b.force = Vector2.zero;
                b.torque = 0;
            }

            foreach (var b3 in objects.SelectMany(g => g.components).OfType<Rigidbody>().Where(r => !r.isKinematic))
                b3.transform.position += b3.velocity * dt;

            var colliders = objects.SelectMany(g => g.components).OfType<Collider2D>().ToList();
            float smallest = colliders.Count == 0 ? 0.1f : Math.Max(0.02f, colliders.Min(c => c.WorldRadius));
            float fastest = bodies.Count == 0 ? 0 : bodies.Max(b => b.velocity.magnitude * dt);
            int steps = Math.Min(200, Math.Max(1, (int)Math.Ceiling(fastest / (smallest * 0.5f))));
            for (int i = 0; i < steps; i++)
            {
                foreach (var b in bodies)
                {
                    if (!Live(b)) continue;
                    b.transform.position += (Vector3)(b.velocity * (dt / steps));
                    b.transform.Rotate(0, 0, b.angularVelocity * dt / steps, Space.World);
                }
                // as in the engine, contacts are told at the end of a step: the rest of the step is not moved
                if (Contacts(colliders)) break;
            }
        }

        static bool Contacts(List<Collider2D> colliders)
        {
            var live = colliders.Where(c => Live(c) && c.enabled).ToList();
            touching.RemoveWhere(p => !live.Contains(p.Item1) || !live.Contains(p.Item2) || !Overlap(p.Item1, p.Item2));
            var enters = new List<(Collider2D, Collider2D, Rigidbody2D, Rigidbody2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i]; var b = live[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    if (touching.Contains((a, b)) || !Overlap(a, b)) continue;
                    touching.Add((a, b));
                    enters.Add((a, b, ra, rb));
                }
            foreach (var (a, b, ra, rb) in enters)
            {
                if (!(Live(a) && a.enabled && Live(b) && b.enabled)) continue;
                // Every new overlap is reported as OnTriggerEnter2D here, as colliders have no
                // trigger flag; in Unity a trigger message needs one of the two colliders to be a
                // trigger, other pairs collide and get OnCollisionEnter2D, and leaving an overlap
                // gives OnTriggerExit2D, which this stub never sends.
                Tell(a.gameObject, b);
                Tell(b.gameObject, a);
                if (ra != null && ra.gameObject != a.gameObject) Tell(ra.gameObject, b);
                if (rb != null && rb.gameObject != b.gameObject) Tell(rb.gameObject, a);
            }
            return enters.Count > 0;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            float r = a.WorldRadius + b.WorldRadius;
            var d = a.WorldCenter - b.WorldCenter;
            return d.sqrMagnitude < r * r;
        }

        static void Tell(GameObject go, Collider2D other)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.isActiveAndEnabled && PlayerLoop.Find(mb.GetType(), "OnTriggerEnter2D") != null)
                    PlayerLoop.CallMethod(mb, "OnTriggerEnter2D", other);
        }
    }


    /// <summary>A 3D body: it moves by its velocity (force, no gravity); nothing collides in 3D.</summary>
    public class Rigidbody : Component
    {
        /// <summary>
        /// Unity's Rigidbody falls under gravity by default, as its useGravity is true; this body
        /// has no gravity and only moves by its velocity in Physics2D.Simulate.
        /// </summary>
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_IsKinematic;
        public float mass { get => m_Mass; set => m_Mass = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public Vector3 velocity { get; set; }
        public void AddForce(Vector3 f)
        {
            if (!m_IsKinematic) velocity += f / m_Mass * Time.fixedDeltaTime;
        }
    }

    public struct ContactPoint { public Vector3 point; }
    public class Collision { public ContactPoint[] contacts = new ContactPoint[0]; }
}
