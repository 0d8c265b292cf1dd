/*
 * Aims a tank's turret and barrel, found by name under a root transform, by keeping a start and a
 * target local rotation for each. DoTowerLookAtTarget turns a world point into a yaw for the tower
 * and a pitch for the barrel and records the current rotations as starts; UpdateTowerLookAtTarget
 * refreshes only the targets. Callers then move the parts either by a fixed angular step with
 * RotateTowardsTarget or by interpolation with LerpRotations, using CalculateWorkTime to size the
 * motion.
 */
using System;
using UnityEngine;

[Serializable]
public class TankModelBarrelAndTower
{
    private Transform _tower;
    private Transform _barrel;

    /// <summary>
    /// Target and start rotations are local; LerpRotations blends from start to target and
    /// CalculateWorkTime measures the angle between them.
    /// </summary>
    private Quaternion _targetTowerRotation;
    private Quaternion _targetBarrelRotation;

    private Quaternion _startTowerRotation;
    private Quaternion _startBarrelRotation;

    public Vector3 BarrelHorRotAxis = Vector3.up;
    public Vector3 BarrelVerRotAxis = Vector3.back;
    public Transform BarrelTransform
    {
        get { return _barrel; }
    }
    public Transform TowerTransform
    {
        get { return _tower; }
    } 
    public void Find(Transform transform, string turretName, string barrelName)
    {
        _tower = Utils.FindTransform(transform, turretName, true);
        _barrel = Utils.FindTransform(transform, barrelName, true);
    }

    public void StoreRotationsToTarget()
    {
        if (_tower)
            _targetTowerRotation = _tower.localRotation;

        if (_barrel)
            _targetBarrelRotation = _barrel.localRotation;
    }

    public void SetRotationsToTarget()
    {
        if (_tower != null)
            _tower.localRotation = _targetTowerRotation;

        if (_barrel)
            _barrel.localRotation = _targetBarrelRotation;
    }

    /// <summary>
    /// Targets go back to identity and the current pose becomes the start, so LerpRotations then
    /// returns both parts to their rest rotation.
    /// </summary>
    public void StoreRotationsToStart()
    {
        _targetTowerRotation = Quaternion.identity;
        _targetBarrelRotation = Quaternion.identity;

        if (_tower != null)
            _startTowerRotation = _tower.localRotation;

        if (_barrel != null)
            _startBarrelRotation = _barrel.localRotation;
    }

    /// <summary>
    /// speed is the largest step in degrees per call, so a per-frame caller passes degrees per
    /// second times the frame time.
    /// </summary>
    public void RotateTowardsTarget(float speed)
    {
        if (_tower != null)
        {
            if (!_tower.localRotation.Equals(_targetTowerRotation))
                _tower.localRotation = Quaternion.RotateTowards(_tower.localRotation, _targetTowerRotation, speed);
        }
        if (_barrel)
        {
            if (!_barrel.localRotation.Equals(_targetBarrelRotation))
                _barrel.localRotation = Quaternion.RotateTowards(_barrel.localRotation, _targetBarrelRotation, speed);
        }
    }

    /// <summary>
    /// Quaternion.Lerp clamps t to 0..1: 0 gives the start pose, 1 the target.
    /// </summary>
    public void LerpRotations(float t)
    {
        if (_tower != null)
        {
            _tower.localRotation = Quaternion.Lerp(_startTowerRotation, _targetTowerRotation, t);
        }
        if (_barrel)
        {
            _barrel.localRotation = Quaternion.Lerp(_startBarrelRotation, _targetBarrelRotation, t);
        }
    }

    private Quaternion CalcNeededTowerRotation(Vector3 target)
    {
        Vector3 currentRight = _tower.transform.right;
        // The double cross product removes the component along the tower's up axis, leaving the
        // target direction flattened into the tower's plane.
        Vector3 needRight = Vector3.Cross(_tower.transform.up, Vector3.Cross((target - _tower.position).normalized, _tower.transform.up));

        float angle = Vector3.Angle(currentRight, needRight);

        // The sign comes from the world y of the cross product. Example: a tower with identity
        // world rotation and the target straight along its forward axis gives 90 degrees, and
        // Cross(right, forward).y is -1, so -90.
        angle = Vector3.Cross(currentRight, needRight).y < 0 ? -angle : angle;

        return Quaternion.AngleAxis(angle, BarrelHorRotAxis);
    }

    private Quaternion CalcNeededBarelRotation(Vector3 target)
    {
        Vector3 currentRight = _tower.transform.right;
        Vector3 needRight = Vector3.Cross(_tower.transform.up, Vector3.Cross((target - _tower.position).normalized, _tower.transform.up));

        Vector3 barelUp = _barrel.transform.right;
        Vector3 targetDir = (target - _barrel.position).normalized;

        // Signed angles: how far the barrel's right axis tilts from the tower's right axis, and
        // how far the target lies above or below the flattened direction, each negative when below
        // the tower's plane.
        float currentAngle = Mathf.Sign(Vector3.Dot(_tower.transform.up, barelUp)) * Vector3.Angle(barelUp, currentRight);
        float needAngle = Mathf.Sign(Vector3.Dot(_tower.transform.up, targetDir)) * Vector3.Angle(targetDir, needRight);


        // Example: a level barrel (0) and a target 10 degrees up (10) give delta -10 around
        // BarrelVerRotAxis.
        float delta = currentAngle - needAngle;

        return Quaternion.AngleAxis(delta, BarrelVerRotAxis);
    }


	public void DoTowerLookAtTarget(Vector3 target)
    {
        if (_barrel == null || _tower == null)
            return;

        Quaternion rot = CalcNeededTowerRotation(target);
        // Premultiplying applies the turn in the parent's frame on top of the current local
        // rotation.
        _targetTowerRotation = rot * _tower.localRotation;
        // Starts are taken here so a following LerpRotations or CalculateWorkTime runs from the
        // current pose.
        _startTowerRotation = _tower.localRotation;

        rot = CalcNeededBarelRotation(target);
        _targetBarrelRotation = rot * _barrel.localRotation;
        _startBarrelRotation = _barrel.localRotation;


    }

    /// <summary>
    /// Leaves starts untouched, so an interpolation under way keeps its origin while the target
    /// moves.
    /// </summary>
    public void UpdateTowerLookAtTarget(Vector3 target)
    {
        if (_barrel == null || _tower == null)
            return;

        Quaternion rot = CalcNeededTowerRotation(target);
        _targetTowerRotation = rot*_tower.localRotation;

        rot = CalcNeededBarelRotation(target);
        _targetBarrelRotation = rot * _barrel.localRotation;
    }

    public float CalculateWorkTime(float speed)
    {
        // Returns the time for the larger turn: tower 90 and barrel 10 degrees at speed 45 give 2;
        // speed 0 gives infinity, or NaN when an angle is also 0.
        float towerAngle = Quaternion.Angle(_startTowerRotation, _targetTowerRotation)/speed;
        float barrelAngle = Quaternion.Angle(_startBarrelRotation, _targetBarrelRotation) / speed;

        return towerAngle > barrelAngle ? towerAngle : barrelAngle;
    }
    public float CalculateWorkTime(ref float speed, float time)
    {
        // Only the tower angle sets speed, and time comes back unchanged: 90 degrees over 3 gives
        // speed 30.
        speed = Quaternion.Angle(_startTowerRotation, _targetTowerRotation) / time;
        return time ;
    }


    //from 0 to 360
    public float GetTargetAngle()
    {
        // Adds 22.5 and wraps into [0, 359.9): a yaw of 350 gives 12.6.
        return Mathf.Repeat(TowerTransform.localRotation.eulerAngles.y + 22.5f, 359.9f);
    }
}
