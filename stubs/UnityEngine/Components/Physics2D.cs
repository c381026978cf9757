// Stand-in for the Unity engine: 2D colliders, Rigidbody2D and the Physics2D queries. Queries test the live colliders' real shapes; there is no simulation (bodies hold their values, no collision messages are sent). Not the real engine (see README.md).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>2D shapes in world space: a convex polygon (a box carried through its transform) or a circle.</summary>
    internal sealed class Shape2D
    {
        internal Vector2[] points;
        internal Vector2 center;
        internal float radius;

        internal bool IsCircle { get { return points == null; } }

        internal static Shape2D Polygon(Vector2[] pts)
        {
            // Keep a counter-clockwise order so inside tests can use one sign.
            var area = 0f;
            for (var i = 0; i < pts.Length; i++)
            {
                var a = pts[i];
                var b = pts[(i + 1) % pts.Length];
                area += a.x * b.y - b.x * a.y;
            }
            if (area < 0f) System.Array.Reverse(pts);
            return new Shape2D { points = pts };
        }

        internal static Shape2D Circle(Vector2 c, float r)
        {
            return new Shape2D { center = c, radius = r };
        }

        internal static Shape2D Box(Vector2 center, Vector2 size, float angleDeg)
        {
            var rad = angleDeg * Mathf.Deg2Rad;
            var ax = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * (size.x * 0.5f);
            var ay = new Vector2(-Mathf.Sin(rad), Mathf.Cos(rad)) * (size.y * 0.5f);
            return Polygon(new[] { center - ax - ay, center + ax - ay, center + ax + ay, center - ax + ay });
        }

        private static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        internal bool Contains(Vector2 p)
        {
            if (IsCircle) return (p - center).sqrMagnitude <= radius * radius;
            for (var i = 0; i < points.Length; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Length];
                if (Cross(b - a, p - a) < -1e-6f) return false;
            }
            return true;
        }

        private static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            var ab = b - a;
            var len = ab.sqrMagnitude;
            var t = len == 0f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
            return a + ab * t;
        }

        private static void Project(Vector2[] pts, Vector2 axis, out float min, out float max)
        {
            min = max = Vector2.Dot(pts[0], axis);
            for (var i = 1; i < pts.Length; i++)
            {
                var d = Vector2.Dot(pts[i], axis);
                if (d < min) min = d;
                if (d > max) max = d;
            }
        }

        private static bool Separated(Vector2[] a, Vector2[] b)
        {
            for (var i = 0; i < a.Length; i++)
            {
                var e = a[(i + 1) % a.Length] - a[i];
                var axis = new Vector2(-e.y, e.x);
                float minA, maxA, minB, maxB;
                Project(a, axis, out minA, out maxA);
                Project(b, axis, out minB, out maxB);
                if (maxA < minB || maxB < minA) return true;
            }
            return false;
        }

        internal bool Overlaps(Shape2D other)
        {
            if (IsCircle && other.IsCircle)
            {
                var r = radius + other.radius;
                return (center - other.center).sqrMagnitude <= r * r;
            }
            if (IsCircle) return other.Overlaps(this);
            if (other.IsCircle)
            {
                if (Contains(other.center)) return true;
                for (var i = 0; i < points.Length; i++)
                {
                    var c = ClosestOnSegment(points[i], points[(i + 1) % points.Length], other.center);
                    if ((c - other.center).sqrMagnitude <= other.radius * other.radius) return true;
                }
                return false;
            }
            return !Separated(points, other.points) && !Separated(other.points, points);
        }

        /// <summary>Distance along the unit direction to the first point of the shape, or -1 when missed. Inside counts as 0.</summary>
        internal float Cast(Vector2 origin, Vector2 dir, out Vector2 normal)
        {
            normal = -dir;
            if (Contains(origin)) return 0f;
            if (IsCircle)
            {
                var m = origin - center;
                var b = Vector2.Dot(m, dir);
                var c = m.sqrMagnitude - radius * radius;
                var disc = b * b - c;
                if (b > 0f || disc < 0f) return -1f;
                var t = -b - Mathf.Sqrt(disc);
                normal = (origin + dir * t - center).normalized;
                return t;
            }
            var best = -1f;
            for (var i = 0; i < points.Length; i++)
            {
                var a = points[i];
                var e = points[(i + 1) % points.Length] - a;
                var denom = Cross(dir, e);
                if (Mathf.Abs(denom) < 1e-9f) continue;
                var t = Cross(a - origin, e) / denom;
                var u = Cross(a - origin, dir) / denom;
                if (t < 0f || u < 0f || u > 1f) continue;
                if (best < 0f || t < best)
                {
                    best = t;
                    normal = new Vector2(e.y, -e.x).normalized;
                }
            }
            return best;
        }
    }

    internal static class Geometry2D
    {
        /// <summary>The axis-aligned world box around a local rectangle carried through the transform.</summary>
        internal static Bounds WorldBox(Transform t, Vector3 localMin, Vector3 localMax, float localZ)
        {
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var p in WorldCorners(t, localMin, localMax))
            {
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            var z = t.TransformPoint(new Vector3(0f, 0f, localZ)).z;
            var b = new Bounds();
            b.SetMinMax(new Vector3(min.x, min.y, z), new Vector3(max.x, max.y, z));
            return b;
        }

        internal static Vector2[] WorldCorners(Transform t, Vector2 localMin, Vector2 localMax)
        {
            return new Vector2[]
            {
                t.TransformPoint(new Vector3(localMin.x, localMin.y, 0f)),
                t.TransformPoint(new Vector3(localMax.x, localMin.y, 0f)),
                t.TransformPoint(new Vector3(localMax.x, localMax.y, 0f)),
                t.TransformPoint(new Vector3(localMin.x, localMax.y, 0f))
            };
        }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private bool m_IsTrigger;

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        internal abstract Shape2D WorldShape();

        /// <summary>The axis-aligned world box around the shape (z at the transform's).</summary>
        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                var z = transform.position.z;
                var b = new Bounds();
                if (s.IsCircle)
                {
                    b.SetMinMax(new Vector3(s.center.x - s.radius, s.center.y - s.radius, z),
                        new Vector3(s.center.x + s.radius, s.center.y + s.radius, z));
                    return b;
                }
                var min = s.points[0];
                var max = s.points[0];
                foreach (var p in s.points)
                {
                    min = Vector2.Min(min, p);
                    max = Vector2.Max(max, p);
                }
                b.SetMinMax(new Vector3(min.x, min.y, z), new Vector3(max.x, max.y, z));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return WorldShape().Contains(point);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Shape2D WorldShape()
        {
            var half = m_Size * 0.5f;
            return Shape2D.Polygon(Geometry2D.WorldCorners(transform, offset - half, offset + half));
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Shape2D WorldShape()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
            return Shape2D.Circle(c, m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    /// <summary>Holds its values; nothing moves it.</summary>
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 m_Velocity;
        [SerializeField] private float m_Mass = 1f;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }
    }

    /// <summary>What a collision message carries; tests build it from the collider that was hit.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    /// <summary>
    /// Queries over the enabled colliders of active objects, filtered by layer mask. A zero
    /// direction (or zero distance) tests the start shape only. Hits at the same distance come
    /// front first (smaller z).
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        private static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            return list;
        }

        private static RaycastHit2D Nearest(List<RaycastHit2D> hits)
        {
            hits.Sort((a, b) =>
            {
                var d = a.distance.CompareTo(b.distance);
                return d != 0 ? d : a.collider.transform.position.z.CompareTo(b.collider.transform.position.z);
            });
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return Raycast(origin, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var still = direction.sqrMagnitude < 1e-12f || distance <= 0f;
            var dir = still ? Vector2.zero : direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                var shape = c.WorldShape();
                Vector2 normal;
                float t;
                if (still)
                {
                    if (!shape.Contains(origin)) continue;
                    t = 0f;
                    normal = Vector2.zero;
                }
                else
                {
                    t = shape.Cast(origin, dir, out normal);
                    if (t < 0f || t > distance) continue;
                }
                hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, normal = normal, distance = t });
            }
            return Nearest(hits);
        }

        /// <summary>A box turned by angle degrees; moving casts are checked in small steps along the way.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            var still = direction.sqrMagnitude < 1e-12f || distance <= 0f;
            var dir = still ? Vector2.zero : direction.normalized;
            // Moving casts advance the box by this step, a quarter of its smaller side but at
            // least 0.01, so the distance reported is that of the first step that overlaps, not
            // the exact contact distance Unity gives.
            var step = Mathf.Max(0.01f, Mathf.Min(Mathf.Abs(size.x), Mathf.Abs(size.y)) * 0.25f);
            var travel = still ? 0f : Mathf.Min(distance, 10000f);
            var colliders = Colliders(layerMask);
            for (var t = 0f; ; t = Mathf.Min(t + step, travel))
            {
                var box = Shape2D.Box(origin + dir * t, size, angle);
                var hits = new List<RaycastHit2D>();
                foreach (var c in colliders)
                    if (box.Overlaps(c.WorldShape()))
                        hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, normal = -dir, distance = t });
                if (hits.Count > 0) return Nearest(hits);
                if (t >= travel) return default(RaycastHit2D);
            }
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB)
        {
            return OverlapArea(pointA, pointB, DefaultRaycastLayers);
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var min = Vector2.Min(pointA, pointB);
            var max = Vector2.Max(pointA, pointB);
            var area = Shape2D.Box((min + max) * 0.5f, max - min, 0f);
            foreach (var c in Colliders(layerMask))
                if (area.Overlaps(c.WorldShape())) return c;
            return null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return OverlapCircleAll(point, radius, DefaultRaycastLayers);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            var circle = Shape2D.Circle(point, radius);
            var found = new List<Collider2D>();
            foreach (var c in Colliders(layerMask))
                if (circle.Overlaps(c.WorldShape())) found.Add(c);
            return found.ToArray();
        }
    }
}
