// Stand-in for Unity's 2D physics (UnityEngine: Physics2D, colliders, Rigidbody2D, Collision2D): shapes and queries, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public static class Physics2D
    {
        // The enabled colliders on active objects whose shape reaches within radius of point.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (GameObject go in Object.allGameObjects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                        if (c.enabled && c.Distance(point) <= radius) hits.Add(c);
            return hits.ToArray();
        }

        // One contact between the objects' colliders (an object's own enabled collider, else its children's),
        // delivered as Unity does; false when either side has no enabled collider.
        public static bool Contact(GameObject a, GameObject b)
        {
            Collider2D ca = Find(a.transform), cb = Find(b.transform);
            if (ca == null || cb == null) return false;
            if (ca.isTrigger || cb.isTrigger)
            {
                Send(ca, "OnTriggerEnter2D", cb);
                Send(cb, "OnTriggerEnter2D", ca);
            }
            else
            {
                Collision2D toA = new Collision2D(cb), toB = new Collision2D(ca);
                Send(ca, "OnCollisionEnter2D", toA);
                Send(cb, "OnCollisionEnter2D", toB);
            }
            return true;
        }

        static Collider2D Find(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            foreach (Collider2D c in t.gameObject.GetComponents<Collider2D>()) if (c.enabled) return c;
            for (int i = 0; i < t.childCount; i++) { Collider2D c = Find(t.GetChild(i)); if (c != null) return c; }
            return null;
        }

        // To the collider's object and, where different, its body's object.
        static void Send(Collider2D self, string method, object arg)
        {
            Rigidbody2D body = self.attachedRigidbody;
            Object.SendMessageTo(self.gameObject, method, arg);
            if (body != null && body.gameObject != self.gameObject) Object.SendMessageTo(body.gameObject, method, arg);
        }
    }

    // What one side is told about the other: the other's body where it has one, else its collider.
    public class Collision2D
    {
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public GameObject gameObject => transform.gameObject;
        internal Collision2D(Collider2D other) { collider = other; rigidbody = other.attachedRigidbody; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public bool OverlapPoint(Vector2 point) => Distance(point) <= 0;

        // Distance from a world point to the shape in its object's world placement (0 inside).
        internal abstract float Distance(Vector2 p);

        internal float PolygonDistance(Vector2[] local, Vector2 p)
        {
            int n = local.Length;
            if (n == 0) return float.PositiveInfinity;
            Vector2[] w = new Vector2[n];
            for (int i = 0; i < n; i++) w[i] = transform.TransformPoint(local[i]);
            bool inside = false;
            float best = float.PositiveInfinity;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Vector2 a = w[j], b = w[i], ab = b - a;
                if ((b.y > p.y) != (a.y > p.y) && p.x < a.x + (p.y - a.y) / (b.y - a.y) * ab.x) inside = !inside;
                float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
                best = Math.Min(best, (a + ab * t - p).magnitude);
            }
            return inside ? 0 : best;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Distance(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return Math.Max(0, Vector2.Distance(transform.position, p) - r);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override float Distance(Vector2 p)
        {
            float x = size.x / 2, y = size.y / 2;
            return PolygonDistance(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) }, p);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override float Distance(Vector2 p) => PolygonDistance(points, p);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1, drag, gravityScale = 1;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        // On a Dynamic body, an impulse changes the velocity by force/mass, a force by that over one 0.02 s
        // physics step; a Static or Kinematic body is left as it is.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
                velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : 0.02f);
        }

        public void Sleep() { velocity = Vector2.zero; angularVelocity = 0; }
    }
}
