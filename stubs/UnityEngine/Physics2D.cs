// Engine stand-in: 2D colliders, circle casts and trigger callbacks over active objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbody2D has no members in this stub, so bodies are never moved by velocity or gravity as
    /// in Unity; here one only marks its colliders as eligible for trigger pairing in Step.
    /// </summary>
    public sealed class Rigidbody2D : Component { }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        protected Collider2D() { Physics2D.s_All.Add(this); }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal bool IsLive => !m_Destroyed && enabled && gameObject.activeInHierarchy;
        internal Vector2 WorldCenter => transform.TransformPoint(offset);
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }

        // Axis-aligned extents around WorldCenter (rotation ignored).
        internal abstract Vector2 HalfExtents { get; }
        internal abstract Vector2 ClosestPoint(Vector2 p);
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { Vector2 s = Scale; return radius * Math.Max(s.x, s.y); } }
        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);
        internal override Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 c = WorldCenter, d = p - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 HalfExtents => Vector2.Scale(size, Scale) * 0.5f;
        internal override Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 c = WorldCenter, h = HalfExtents;
            return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly List<Collider2D> s_All = new List<Collider2D>();

        internal static void Reset() => s_Contacts.Clear();

        static List<Collider2D> LiveColliders()
        {
            s_All.RemoveAll(c => c.m_Destroyed);
            return s_All.FindAll(c => !(c.m_GameObject is null) && c.IsLive);
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) => CircleCastAll(origin, radius, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance) => CircleCastAll(origin, radius, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !queriesHitTriggers) continue;
                float? t = SweepCircle(origin, radius, dir, distance, c);
                if (t == null) continue;
                Vector2 center = origin + dir * t.Value;
                Vector2 point = c.ClosestPoint(center);
                hits.Add(new RaycastHit2D { collider = c, point = point, distance = t.Value });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Distance along dir at which a circle of radius r from origin first touches c; null if never within maxDistance.
        static float? SweepCircle(Vector2 origin, float r, Vector2 dir, float maxDistance, Collider2D c)
        {
            if ((c.ClosestPoint(origin) - origin).sqrMagnitude <= r * r) return 0f;
            if (dir.sqrMagnitude < 1E-12f) return null;
            float? t = null;
            if (c is CircleCollider2D circle) t = RayCircle(origin, dir, circle.WorldCenter, circle.WorldRadius + r);
            else
            {
                Vector2 center = c.WorldCenter, h = c.HalfExtents;
                t = RayBox(origin, dir, center - h - new Vector2(r, r), center + h + new Vector2(r, r));
                if (t != null)
                {
                    Vector2 p = origin + dir * t.Value;
                    bool inCorner = Math.Abs(p.x - center.x) > h.x && Math.Abs(p.y - center.y) > h.y;
                    if (inCorner)
                    {
                        var corner = new Vector2(center.x + Math.Sign(p.x - center.x) * h.x, center.y + Math.Sign(p.y - center.y) * h.y);
                        t = RayCircle(origin, dir, corner, r);
                    }
                }
            }
            return t != null && t.Value <= maxDistance ? t : null;
        }

        static float? RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r;
            if (cc > 0f && b > 0f) return null;
            float disc = b * b - cc;
            if (disc < 0f) return null;
            return Math.Max(0f, -b - (float)Math.Sqrt(disc));
        }

        static float? RayBox(Vector2 o, Vector2 d, Vector2 min, Vector2 max)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1E-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return null;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            return tmin;
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            Vector2 ca = a.WorldCenter, cb = b.WorldCenter, ha = a.HalfExtents, hb = b.HalfExtents;
            if (Math.Abs(ca.x - cb.x) > ha.x + hb.x || Math.Abs(ca.y - cb.y) > ha.y + hb.y) return false;
            if (a is CircleCollider2D circleA) return (b.ClosestPoint(ca) - ca).sqrMagnitude <= circleA.WorldRadius * circleA.WorldRadius;
            if (b is CircleCollider2D circleB) return (a.ClosestPoint(cb) - cb).sqrMagnitude <= circleB.WorldRadius * circleB.WorldRadius;
            return true;
        }

        // One physics step: trigger enter/stay/exit for pairs where one side has a Rigidbody2D and one is a trigger.
        internal static void Step()
        {
            List<Collider2D> live = LiveColliders();
            int n = live.Count;
            var bodies = new Rigidbody2D[n];
            var centers = new Vector2[n];
            var extents = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = live[i].attachedRigidbody;
                centers[i] = live[i].WorldCenter;
                extents[i] = live[i].HalfExtents;
            }
            var current = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < n; i++)
            {
                Collider2D a = live[i];
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D b = live[j];
                    // Pairs in which neither collider is a trigger are skipped, so this stub never
                    // sends OnCollisionEnter2D, OnCollisionStay2D or OnCollisionExit2D, whereas
                    // Unity does for such contacts.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (Math.Abs(centers[i].x - centers[j].x) > extents[i].x + extents[j].x || Math.Abs(centers[i].y - centers[j].y) > extents[i].y + extents[j].y) continue;
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra is null && rb is null) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !(ra is null) && ReferenceEquals(ra, rb)) continue;
                    if (!Overlaps(a, b)) continue;
                    current.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            foreach (var pair in current)
            {
                bool entered = !s_Contacts.Contains(pair);
                Notify(pair, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D");
            }
            foreach (var pair in s_Contacts)
                if (!current.Contains(pair)) Notify(pair, "OnTriggerExit2D");
            s_Contacts.Clear();
            s_Contacts.UnionWith(current);
        }

        static void Notify((Collider2D, Collider2D) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.m_Destroyed || self.gameObject == null || self.gameObject.m_Destroyed) return;
            foreach (MonoBehaviour b in self.gameObject.GetComponents<MonoBehaviour>())
            {
                if (b.m_Destroyed) continue;
                MethodInfo m = Engine.FindMethod(b.GetType(), message, 1);
                if (m != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(other)) Engine.Call(b, m, other);
            }
        }
    }
}
