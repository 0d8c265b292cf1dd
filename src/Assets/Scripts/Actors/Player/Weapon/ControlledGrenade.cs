/*
 * Flies a grenade along a fixed parabola from the launch start to the end at constant ground
 * speed. After landing and BlastDelay, it spawns ExplosionObject with the same launch parameters.
 * While not in flight it can be bound to a parent at a fixed local pose. Fire sets up the curve,
 * Update advances the flight, and BlowUp runs through Invoke once the flight ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is new implementation of controlled projectile.
/// K.I.S.S - Keepp-It-Simple-Stupid!
/// No dropping, driven by math.
/// </summary>
public class ControlledGrenade : Projectile
{
    #region Class Methods

    /// <summary>
    /// Passing null only detaches; a real parent also snaps the grenade to MagicPosition and
    /// MagicRotation in the parent's local space.
    /// </summary>
    public void BindTo(Transform parent)
    {
        transform.parent = parent;
        if (parent != null)
        {
            transform.localPosition = MagicPosition;
            transform.localRotation = Quaternion.Euler(MagicRotation);
        }
    }


    public void Fire(SerializableProjectileLaunchParameters launchParameters)
    {
        _launchParameters = launchParameters;

        Vector3 groundDelta = launchParameters.EndPosition - launchParameters.StartPosition;
        groundDelta.y = 0.0f;
        float groundDistance = groundDelta.magnitude;

        // Apex height is interpolated by ground distance and clamped by Lerp. With default
        // heights, 50.5 m gives 4.0 m, and anything under 1 m uses the 1 m height.
        float height = Mathf.Lerp(TrajectoryHeightAt1m, TrajectoryHeightAt100m, (groundDistance - 1.0f) / 99.0f);

        Vector3 startPoint = launchParameters.StartPosition;
        Vector3 endPoint = launchParameters.EndPosition;
        Vector3 middlePoint = 0.5f * (startPoint + endPoint) + height * Vector3.up;

        // Coefficients of P(t) = A t² + B t + C, chosen so that P(0) is the start, P(0.5) the
        // raised middle point and P(1) the end.
        _A = 2.0f * (startPoint + endPoint - 2.0f * middlePoint);
        _B = 4.0f * middlePoint - 3.0f * startPoint - endPoint;
        _C = startPoint;

        _time = 0.0f;
        _inFlight = true;
        // Flight time grows with ground distance, e.g. 50.5 m at 10 m/s takes 5.05 s.
        _totalTime = groundDistance / GroundSpeed;

        // Detaching makes the flight run in world space, independent of whatever held the grenade.
        BindTo(null);

        // The 101 sampled points are used only to draw the path in OnDrawGizmos.
        _debugPoints = new List<Vector3>();
        for (int i = 0; i <= 100; i++)
        {
            _debugPoints.Add(GetPos(i / 100.0f));
        }
    }

    Vector3 GetPos(float t)
    {
        // Clamping keeps the grenade at its end point once time passes the flight length.
        t = Mathf.Clamp01(t);
        return t * t * _A + t * _B + _C;
    }

    void Update()
    {   
        if (_inFlight)
        {
            _time += Time.deltaTime;
            float t = _time / _totalTime;
            transform.position = GetPos(t);

            if (t > 1.0f)
            {
                _inFlight = false;
                // BlastDelay is read only here, so a value set after Fire still applies.
                Invoke("BlowUp", BlastDelay);
            }
        }
    }

    public void BlowUp()
    {
        Vector3 position = transform.position;
        if (ExplosionObject != null)
        {
            Explosion explosion = MainSingleton.ProjectileFactory.GetInstanceByPrefab(ExplosionObject, position, Quaternion.identity) as Explosion;
            if (explosion)
            {
                explosion.Fire(_launchParameters);
            }
        }

        // Kill runs even when no explosion was spawned.
        Kill();
    }

    void OnDrawGizmos()
    {
        if (_debugPoints != null)
        {
            Gizmos.color = Color.yellow;
            for (int i = 1; i < _debugPoints.Count; i++)
            {
                Gizmos.DrawLine(_debugPoints[i - 1], _debugPoints[i]);
            }
        }
    }
    #endregion

    #region Class Data

    public Explosion ExplosionObject;

    public float Damage = 1000;
    public float DamageInCover = 1000;
    public float Range = 5.0f;

    public float BlastDelay = 3.0f; // in secs
    public float GroundSpeed = 10.0f;

    public float TrajectoryHeightAt1m = 1.0f;
    public float TrajectoryHeightAt100m = 7.0f;

    public Vector3 MagicPosition = new Vector3(-0.06570759f, 0.004082873f, 0.007211089f);
    public Vector3 MagicRotation = new Vector3(3.238266f, 348.5327f, 169.2699f);

    // parabole coefficients
    Vector3 _A;
    Vector3 _B;
    Vector3 _C;

    List<Vector3> _debugPoints;

    float _time;
    float _totalTime;

    bool _inFlight;

    SerializableProjectileLaunchParameters _launchParameters;

    #endregion
}
