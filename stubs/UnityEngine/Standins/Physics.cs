// Part of the stand-in for Unity's physics, written from the game's callers: queries are answered against the
// colliders of the scene (enabled, on active objects, in the layer mask); there is no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        static readonly int[] s_ignoredLayers = new int[32];
        static readonly HashSet<KeyValuePair<Collider, Collider>> s_ignoredPairs = new HashSet<KeyValuePair<Collider, Collider>>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, 0f, distance, layerMask), out hitInfo);
        }

        public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, 0f, distance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, distance, layerMask).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, radius, distance, layerMask), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return SphereCast(ray.origin, radius, ray.direction, out hit, distance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, distance, layerMask).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCastAll(ray.origin, radius, ray.direction, distance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
                if (c.DistanceTo(position) <= radius) result.Add(c);
            return result.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider c in Colliders(layerMask))
                if (c.DistanceTo(position) <= radius) return true;
            return false;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                s_ignoredLayers[layer1] |= 1 << layer2;
                s_ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                s_ignoredLayers[layer1] &= ~(1 << layer2);
                s_ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_ignoredLayers[layer1] & (1 << layer2)) != 0; }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(collider1, collider2);
            if (ignore)
            {
                s_ignoredPairs.Add(pair);
                s_ignoredPairs.Add(new KeyValuePair<Collider, Collider>(collider2, collider1));
            }
            else
            {
                s_ignoredPairs.Remove(pair);
                s_ignoredPairs.Remove(new KeyValuePair<Collider, Collider>(collider2, collider1));
            }
        }

        // Whether two colliders may touch: not when their layers or the pair are set to ignore each other.
        internal static bool CanCollide(Collider a, Collider b)
        {
            return !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) && !s_ignoredPairs.Contains(new KeyValuePair<Collider, Collider>(a, b));
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Object o in Engine.FindObjects(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
            }
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders(layerMask))
            {
                float t;
                Vector3 normal;
                if (!c.CastRay(origin, dir, radius, out t, out normal) || t > maxDistance) continue;
                hits.Add(new RaycastHit(c, origin + dir * t - normal * radius, normal, t));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
    }

    // The hit's data sits in one private object, so that (as with Unity's own struct) a RaycastHit local that is
    // declared and only filled by an out argument on some paths still compiles in the game's code.
    public struct RaycastHit
    {
        sealed class Data
        {
            public Collider collider;
            public Vector3 point;
            public Vector3 normal;
            public float distance;
        }

        Data m_data;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_data = new Data { collider = collider, point = point, normal = normal, distance = distance };
        }

        Data Copy() { return m_data == null ? new Data() : new Data { collider = m_data.collider, point = m_data.point, normal = m_data.normal, distance = m_data.distance }; }

        public Vector3 point
        {
            get { return m_data != null ? m_data.point : Vector3.zero; }
            set { Data d = Copy(); d.point = value; m_data = d; }
        }

        public Vector3 normal
        {
            get { return m_data != null ? m_data.normal : Vector3.zero; }
            set { Data d = Copy(); d.normal = value; m_data = d; }
        }

        public float distance
        {
            get { return m_data != null ? m_data.distance : 0f; }
            set { Data d = Copy(); d.distance = value; m_data = d; }
        }

        public Collider collider { get { return m_data != null ? m_data.collider : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    // What a collision message carries; the stand-in generates no collisions, so only a caller builds one.
    public class Collision
    {
        public Collision() { contacts = new ContactPoint[0]; }

        public ContactPoint[] contacts { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider) : this()
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
        }

        public Vector3 point { get; private set; }
        public Vector3 normal { get; private set; }
        public Collider thisCollider { get; private set; }
        public Collider otherCollider { get; private set; }
    }
}
