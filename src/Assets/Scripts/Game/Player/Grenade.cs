/*
 * Rigidbody-driven thrown projectile. Fire detaches it and turns physics on, aims it from the
 * launch start toward the end position tilted by StartDeltaAngle, gives it velocity and spin, and
 * starts a timer that blows it up after LiveTime seconds. BlowUp spawns the Explosion prefab
 * through the projectile factory and passes on the same launch parameters, then parks the grenade
 * and makes it kinematic again. BindTo with EnablePhysics(false) keeps it attached to a parent
 * transform.
 */
using System.Collections;
using System.Collections.Generic;
using Normandy.Player;
using UnityEngine;

public class Grenade : Projectile
{
    public Explosion ExplosionObject;
    SphereCollider col;
    Rigidbody rBody;
    public float Range = 5f;
    public float TankRange = 15.0f;
    public float Velocity = 20f;
    public float Torque = 100f;
    public float LiveTime = 5f;
    public Vector3 StartDeltaAngle = new Vector3(-15, 0, 0);
    /// <summary>
    /// Stored by Fire and reused by BlowUp and the editor gizmos.
    /// </summary>
    SerializableProjectileLaunchParameters _launchParameters;

    void Awake()
    {
        col = GetComponent<SphereCollider>();
        rBody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // The collider radius peaks when the speed is half of Velocity. With Velocity 20, speed 10
        // gives (10-0)/20 = 0.5, clamped to 0.3; speed 4 gives (10-6)/20 = 0.2; speeds 0 and 20
        // give 0, clamped to 0.1.
        col.radius = Mathf.Clamp((Velocity / 2f - Mathf.Abs(rBody.velocity.magnitude - Velocity / 2)) / Velocity, 0.1f, 0.3f);
    }

    void BlowUp(Vector3 point)
    {
        Explosion explScript = MainSingleton.ProjectileFactory.GetInstanceByPrefab(ExplosionObject, point, Quaternion.identity) as Explosion;
        if (explScript)
        {
            explScript.Fire(_launchParameters);
        }

        // Kill hands the grenade back to the factory; physics is then turned off so the parked
        // object stops moving.
        Kill();
        EnablePhysics(false);

    }

    public void BindTo(Transform parent)
    {
        // A null parent only detaches the grenade, keeping its world placement; a real parent
        // snaps it to the parent's origin.
        transform.parent = parent;
        if (parent != null)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
    }

    public void EnablePhysics(bool enable)
    {
        rigidbody.isKinematic = !enable;
        rigidbody.useGravity = enable;
        // Continuous collision detection is set whether physics is enabled or not.
        rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
    }

    public void Fire(SerializableProjectileLaunchParameters launchParameters)
    {
        _launchParameters = launchParameters;
        EnablePhysics(true);
        BindTo(null);

        transform.position = launchParameters.StartPosition;
        Vector3 directionTarg = launchParameters.EndPosition - launchParameters.StartPosition;
        transform.rotation = Quaternion.LookRotation(directionTarg.normalized);
        transform.Rotate(StartDeltaAngle);
        // Speed is Velocity along the tilted local forward axis, scaled by the launch parameters'
        // speed coefficient.
        rigidbody.velocity = transform.TransformDirection(new Vector3(0, 0, Velocity)) * launchParameters.GetProjectileSpeedCoef();
        rigidbody.AddRelativeTorque(Vector3.right * Torque);
        StartCoroutine(WaitAndExplode(LiveTime));
    }

    /// <summary>
    /// In the editor, draws a red cube at the launch start, a blue cube at the target and a white
    /// sphere of Range1 around the target.
    /// </summary>
    void OnDrawGizmos()
    {
        if (_launchParameters != null)
        {

            Vector3 s = new Vector3(0.5f, 0.5f, 0.5f);
            Gizmos.color = Color.red;
            Gizmos.DrawCube(_launchParameters.StartPosition, s);

            Gizmos.color = Color.blue;
            Gizmos.DrawCube(_launchParameters.EndPosition, s);
            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(_launchParameters.EndPosition, _launchParameters.Range1);
        }
    }

    IEnumerator WaitAndExplode(float time)
    {
        yield return new WaitForSeconds(time);
        BlowUp(transform.position);
    }
}
