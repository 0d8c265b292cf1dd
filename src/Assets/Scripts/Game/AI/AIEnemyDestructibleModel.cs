/*
 * Breaks a model apart as soon as it starts. Awake freezes every child Rigidbody, inactive ones
 * included, and records their average position; Start then releases them all, spawns a hit effect
 * at each one and pushes it away from that center.
 */
using UnityEngine;

public class AIEnemyDestructibleModel : MonoBehaviour
{
    Rigidbody[] _rigidBodies;
    float _explosionRadius = 10f;
    float _upwardsModifier = 5f;

    public HitDescriptor hitDescriptor;

    Vector3 _geometryCenter = Vector3.zero;

    void Awake()
    {
        _rigidBodies = gameObject.GetComponentsInChildren<Rigidbody>(true);

        if (_rigidBodies != null)
        {
            foreach (var rigidBody in _rigidBodies)
            {
                EnablePhysics(rigidBody, false);
                _geometryCenter += rigidBody.transform.position;
            }

            // Max with 1 avoids dividing by zero when there are no bodies, which leaves the center
            // at the origin.
            _geometryCenter *= 1f / Mathf.Max(_rigidBodies.Length, 1);
        }
    }

    private void EnablePhysics(Rigidbody rigidBody, bool enable)
    {
        rigidBody.isKinematic = !enable;
        rigidBody.useGravity = enable;
    }

    public void Start()
    {
        Break(hitDescriptor);
    }

    public void Break(HitDescriptor hitDescriptor)
    {
        hitDescriptor.normal = Vector3.zero;
        foreach (var rigidBody in _rigidBodies)
        {
            EnablePhysics(rigidBody, true);
            hitDescriptor.position = rigidBody.position;
            EffectsRoot.SpawnHitEffect("HumanRailGunHit", hitDescriptor);
            // The force comes from powerExplosion in the descriptor, with radius 10 and upwards
            // modifier 5 around the center recorded in Awake.
            rigidBody.AddExplosionForce(hitDescriptor.powerExplosion, _geometryCenter, _explosionRadius, _upwardsModifier);
        }
    }
}
