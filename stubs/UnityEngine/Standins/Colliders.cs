// Part of the stand-in for Unity's physics, written from the game's callers: colliders keep their shape and answer
// ray and sphere queries against their world-space box, sphere or capsule; nothing collides.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public Bounds bounds { get { return WorldBounds(); } }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            Vector3 normal;
            if (!enabled || !CastRay(ray.origin, ray.direction, 0f, out t, out normal) || t > maxDistance) return false;
            hitInfo = new RaycastHit(this, ray.origin + ray.direction * t, normal, t);
            return true;
        }

        // Where a ray (unit direction) that carries a sphere of the given radius first touches the shape; false if
        // it misses or starts inside.
        internal virtual bool CastRay(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        // The shape's distance from a point (0 inside).
        internal virtual float DistanceTo(Vector3 point) { return float.PositiveInfinity; }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }

        internal static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        internal static Vector3 WithAxis(Vector3 v, int i, float value)
        {
            if (i == 0) v.x = value;
            else if (i == 1) v.y = value;
            else v.z = value;
            return v;
        }

        // Entry distance of a ray into a sphere; false if it misses, points away or starts inside.
        internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float t)
        {
            t = 0f;
            Vector3 oc = origin - center;
            float b = Vector3.Dot(oc, direction);
            float c = Vector3.Dot(oc, oc) - radius * radius;
            if (c < 0f) return false;
            float h = b * b - c;
            if (h < 0f) return false;
            t = -b - Mathf.Sqrt(h);
            return t >= 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

        internal override bool CastRay(Vector3 origin, Vector3 direction, float radius, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(origin) - center;
            Vector3 d = toLocal.MultiplyVector(direction);
            Vector3 scale = transform.lossyScale;
            Vector3 ext = extents;
            for (int i = 0; i < 3; i++)
            {
                float s = Mathf.Abs(Axis(scale, i));
                ext = WithAxis(ext, i, Mathf.Abs(Axis(ext, i)) + (s != 0f ? radius / s : 0f));
            }
            if (Mathf.Abs(o.x) < ext.x && Mathf.Abs(o.y) < ext.y && Mathf.Abs(o.z) < ext.z) return false;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Axis(o, i), di = Axis(d, i), ei = Axis(ext, i);
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < -ei || oi > ei) return false;
                    continue;
                }
                float t1 = (-ei - oi) / di, t2 = (ei - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            if (axis < 0 || tEnter < 0f) return false;
            Vector3 n = WithAxis(Vector3.zero, axis, Axis(d, axis) > 0f ? -1f : 1f);
            distance = tEnter;
            normal = toLocal.transpose.MultiplyVector(n).normalized;
            return true;
        }

        internal override float DistanceTo(Vector3 point)
        {
            Vector3 p = transform.InverseTransformPoint(point) - center;
            Vector3 ext = extents;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, -Mathf.Abs(ext.x), Mathf.Abs(ext.x)), Mathf.Clamp(p.y, -Mathf.Abs(ext.y), Mathf.Abs(ext.y)), Mathf.Clamp(p.z, -Mathf.Abs(ext.z), Mathf.Abs(ext.z)));
            return Vector3.Distance(transform.TransformPoint(q + center), point);
        }

        internal override Bounds WorldBounds()
        {
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            Vector3 e = extents;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return Mathf.Abs(radius) * MaxAbs(MaxAbs(s.x, s.y), s.z); }
        }

        internal override bool CastRay(Vector3 origin, Vector3 direction, float castRadius, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            if (!RaySphere(origin, direction, c, WorldRadius + castRadius, out distance)) return false;
            normal = (origin + direction * distance - c).normalized;
            return true;
        }

        internal override float DistanceTo(Vector3 point) { return Mathf.Max(0f, Vector3.Distance(point, WorldCenter) - WorldRadius); }

        internal override Bounds WorldBounds() { return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f)); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            int i = Mathf.Clamp(direction, 0, 2);
            r = Mathf.Abs(radius) * MaxAbs(Axis(s, (i + 1) % 3), Axis(s, (i + 2) % 3));
            Vector3 axis = WithAxis(Vector3.zero, i, 1f);
            float axisScale = Mathf.Abs(Axis(s, i));
            float half = axisScale > 0f ? Mathf.Max(0f, Mathf.Abs(height) * 0.5f * axisScale - r) / axisScale : 0f;
            a = transform.TransformPoint(center - axis * half);
            b = transform.TransformPoint(center + axis * half);
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = Vector3.Dot(ab, ab);
            return len > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len) : a;
        }

        internal override bool CastRay(Vector3 origin, Vector3 dir, float castRadius, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            r += castRadius;
            if (Vector3.Distance(origin, ClosestOnSegment(a, b, origin)) < r) return false;
            float best = float.PositiveInfinity, t;
            if (RaySphere(origin, dir, a, r, out t)) best = t;
            if (RaySphere(origin, dir, b, r, out t) && t < best) best = t;
            Vector3 ba = b - a, oa = origin - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, dir), baoa = Vector3.Dot(ba, oa);
            float k2 = baba - bard * bard;
            if (baba > 0f && k2 > 1e-9f)
            {
                float k1 = baba * Vector3.Dot(oa, dir) - baoa * bard;
                float k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
                float h = k1 * k1 - k2 * k0;
                if (h >= 0f)
                {
                    t = (-k1 - Mathf.Sqrt(h)) / k2;
                    float y = baoa + t * bard;
                    if (t >= 0f && y > 0f && y < baba && t < best) best = t;
                }
            }
            if (float.IsPositiveInfinity(best)) return false;
            distance = best;
            Vector3 p = origin + dir * best;
            normal = (p - ClosestOnSegment(a, b, p)).normalized;
            return true;
        }

        internal override float DistanceTo(Vector3 point)
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            return Mathf.Max(0f, Vector3.Distance(point, ClosestOnSegment(a, b, point)) - r);
        }

        internal override Bounds WorldBounds()
        {
            Vector3 a, b;
            float r;
            Segment(out a, out b, out r);
            Bounds bounds = new Bounds(a, Vector3.one * (2f * r));
            bounds.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
            return bounds;
        }
    }

    // A mesh collider keeps its mesh; with no mesh data to test against, queries pass through it.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        public bool smoothSphereCollisions { get; set; }
    }
}
