// Stands in for Unity's 2D physics: colliders, rigidbodies that move by their velocity, and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D { Discrete, Continuous }

    public sealed class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public bool freezeRotation;
        public Vector2 velocity;
        public CollisionDetectionMode2D collisionDetectionMode;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2[] Corners => new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };

        /// <summary>
        /// Box, capsule and polygon colliders are all tested as this axis-aligned box around their
        /// transformed corners. Unity tests the real rotated or curved shape, so overlaps here can
        /// fire where Unity's would not.
        /// </summary>
        internal Rect WorldBox()
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            var corners = Corners;
            foreach (var c in corners)
                foreach (var d in corners)
                {
                    Vector3 w = transform.TransformPoint(offset + new Vector2(c.x, d.y));
                    x0 = Math.Min(x0, w.x); y0 = Math.Min(y0, w.y); x1 = Math.Max(x1, w.x); y1 = Math.Max(y1, w.y);
                }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] Corners => new[] { -size / 2, size / 2 };
    }

    public sealed class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] Corners => new[] { -size / 2, size / 2 };
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2[] Corners => points;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal Vector2 WorldCenter => transform.TransformPoint(offset);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>();

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.WorldCenter, cb.WorldCenter) <= ca.WorldRadius + cb.WorldRadius;
            if (b is CircleCollider2D) (a, b) = (b, a);
            Rect r = b.WorldBox();
            if (a is CircleCollider2D c)
            {
                Vector2 p = c.WorldCenter;
                var q = new Vector2(Mathf.Clamp(p.x, r.xMin, r.xMax), Mathf.Clamp(p.y, r.yMin, r.yMax));
                return Vector2.Distance(p, q) <= c.WorldRadius;
            }
            Rect s = a.WorldBox();
            return s.xMin <= r.xMax && r.xMin <= s.xMax && s.yMin <= r.yMax && r.yMin <= s.yMax;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var go in Engine.s_objects.ToArray())
                if (go.activeInHierarchy && go.Find(typeof(Rigidbody2D)) is Rigidbody2D rb)
                {
                    // Only gravity and velocity move a body, and rotation, freezeRotation,
                    // collision detection mode, mass and drag have no effect, unlike Unity's 2D
                    // physics.
                    rb.velocity += gravity * rb.gravityScale * dt;
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
            var cols = Engine.s_colliders.FindAll(c => c.isActiveAndEnabled);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Pairs where neither collider is a trigger are skipped, so solid colliders
                    // pass through each other and never get OnCollision messages, unlike Unity.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (Overlap(a, b)) now.Add(a.m_id < b.m_id ? (a, b) : (b, a));
                }
            foreach (var p in now) Send(p, s_touching.Contains(p) ? Engine.Msg.OnTriggerStay2D : Engine.Msg.OnTriggerEnter2D);
            foreach (var p in s_touching) if (!now.Contains(p)) Send(p, Engine.Msg.OnTriggerExit2D);
            s_touching = now;
        }

        static void Send((Collider2D a, Collider2D b) p, Engine.Msg msg)
        {
            Tell(p.a, p.b, msg);
            Tell(p.b, p.a, msg);
        }

        static void Tell(Collider2D self, Collider2D other, Engine.Msg msg)
        {
            if (self.m_destroyed) return;
            var gos = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) gos.Add(rb.gameObject);
            foreach (var go in gos)
                foreach (var c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Engine.Call(mb, msg, other);
        }
    }
}
