// Part of the stand-in for Unity's physics, written from the game's callers: a body keeps what the code sets; a force
// changes its velocity at once as one physics step would; each frame a body that is not kinematic moves by its velocity,
// under gravity where it uses it, and stops where its way meets a collider (no bounce, no collision messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        static readonly List<Rigidbody> s_bodies = new List<Rigidbody>();

        bool m_sleeping;

        public Rigidbody() { s_bodies.Add(this); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool freezeRotation { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            velocity += Change(force, mode);
            m_sleeping = false;
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            angularVelocity += Change(torque, mode);
            m_sleeping = false;
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeTorque(new Vector3(x, y, z), mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // The force falls off linearly to zero at the radius, pushing away from the explosion (lifted by upwardsModifier).
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = worldCenterOfMass - from;
            float distance = Vector3.Distance(worldCenterOfMass, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce((d.sqrMagnitude > 0f ? d.normalized : Vector3.up) * (explosionForce * falloff), mode);
        }

        public void Sleep() { m_sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { m_sleeping = false; }
        public bool IsSleeping() { return m_sleeping; }

        internal static void MoveAll(float deltaTime)
        {
            s_bodies.RemoveAll(b => !b);
            foreach (Rigidbody body in s_bodies.ToArray())
                if (body && body.gameObject.m_inScene && body.gameObject.activeInHierarchy && !body.isKinematic && !body.m_sleeping)
                {
                    if (body.useGravity) body.velocity += Physics.gravity * deltaTime;
                    Vector3 step = body.velocity * deltaTime;
                    RaycastHit hit;
                    if (body.Meets(step, out hit))
                    {
                        body.transform.position = hit.point;
                        body.velocity = Vector3.zero;
                    }
                    else body.transform.position += step;
                }
        }

        // The first collider on the body's way over this step that it may touch (not its own, not a trigger).
        bool Meets(Vector3 step, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (step == Vector3.zero) return false;
            Collider own = GetComponent<Collider>();
            foreach (RaycastHit h in Physics.RaycastAll(transform.position, step, step.magnitude, Physics.AllLayers))
                if (!h.collider.transform.IsChildOf(transform) && !h.collider.isTrigger && (own == null || Physics.CanCollide(own, h.collider)))
                {
                    hit = h;
                    return true;
                }
            return false;
        }

        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Impulse: return amount / m;
                case ForceMode.VelocityChange: return amount;
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                default: return amount * (Time.fixedDeltaTime / m);
            }
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
}
