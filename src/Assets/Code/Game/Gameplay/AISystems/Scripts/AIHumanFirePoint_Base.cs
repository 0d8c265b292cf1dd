/*
 * Fire point state for AI humans: who occupies it, a "temperature" that rises when an occupier
 * leaves and then cools each frame, and paths to other fire points. Occupancy changes go through
 * the Occupier setter, which drives the temperature. Update cools it at a rate that depends on
 * whether the last occupier was alive. Cleanup also snaps the point onto ground directly below it.
 */
using System;
using System.Collections.Generic;
using Normandy.AIHuman;
using UnityEngine;

public class AIHumanFirePoint_Base : DesignDummy
{
    public enum EPoseMode
    {
        Auto,
        AlwaysEnabled,
        AlwaysDisabled
    }

    public bool Ally = false;
    private float _temperature;
    private bool _lastOccupierIsAlive;
    private AIHumanBehaviour _occupier;
    public EGamePlayType AllowedGameplayMode;
    public EFirePointType Type;

    public AIHumanBehaviour Occupier
    {
        get { return _occupier; }
        // Clearing a non-null occupier heats the point to the configured value and records whether
        // that occupier was alive. Assigning someone while the point is still warm logs a warning
        // and zeroes the temperature. Replacing one non-null occupier with another does neither.
        set
        {
            if (_occupier != null && value == null)
            {
                _temperature = AIHivemind.Config.FPOccupiedTemperature;
                _lastOccupierIsAlive = _occupier.IsAlive;
            }
            if (value != null && _temperature > 0f)
            {
                UnityEngine.Debug.LogWarning("" + value + " occupied fp with temperature=" + _temperature);
                _temperature = 0;
            }
            _occupier = value;
        }
    }

    public float Temperature => _temperature;

    /// <summary>
    /// Cooling can overshoot below zero. For example, 0.2 left with a 1.5/s rate over a 0.2 s frame
    /// gives -0.1, and the &gt; 0 check then stops further cooling.
    /// </summary>
    private void Update()
    {
        if (_temperature > 0)
        {
            _temperature -= Time.deltaTime * (_lastOccupierIsAlive ? AIHivemind.Config.FPCoolingRateAfterLeave : AIHivemind.Config.FPCoolingRateAfterDeath);
        }
    }

    public bool Usable = true;

    /// <summary>
    /// Ignores temperature. Only occupancy and the Usable flag decide.
    /// </summary>
    public bool IsReadyToUse()
    {
        return (Occupier == null && Usable);
    }

    private List<AIDestructionBehaviour> _nearCovers;
    public List<AIHumanDummyPath> _reachableFirepoints;
    public List<AIHumanDummyPath> _shootingAvailableFirepoints;

    /// <summary>
    /// The list is created lazily, so it stays null until the first successful path. Unreachable
    /// fire points, which return a null path, are not added.
    /// </summary>
    public void AddReachableFirePoint(AIHumanFirePoint_Base fp)
    {
        var fpPath = BlockingPointsController.CalculateReachableDummy(transform.position, fp, null, 0f);
        if (fpPath == null) return;

        if (_reachableFirepoints == null) _reachableFirepoints = new List<AIHumanDummyPath>();
        _reachableFirepoints.Add(fpPath);
    }

    /// <summary>
    /// Removes paths that point back at this fire point from the other fire points' lists. This
    /// point's own list is left unchanged.
    /// </summary>
    public void RemoveReachableFirePoint()
    {
        if (_reachableFirepoints == null) return;

        foreach (var fp in _reachableFirepoints)
        {
            var fp_other = fp.dummy as AIHumanFirePoint_Base;
            if (fp_other == null) continue;

            fp_other._reachableFirepoints.RemoveAll(rfp => rfp.dummy == this);
        }
    }

    public List<AIHuman_ShootPoseType> ShootPosesSupported => GetShootPosesSupported();

    public virtual List<AIHuman_ShootPoseType> GetShootPosesSupported()
    {
        return null;
    }

    public virtual Vector3 ShootingPosePosition(AIHuman_ShootPoseType pose)
    {
        return Vector3.zero;
    }

    /// <summary>
    /// True when no covers were assigned, or when every assigned cover offers good protection.
    /// </summary>
    public virtual bool HasGoodProtection => _nearCovers == null || _nearCovers.Count == 0 ||
                                             _nearCovers.TrueForAll(dc => dc.OffersGoodProtection);

    public virtual bool SpecialToUse => false;

    public virtual bool IsVehiclePoint()
    {
        return false;
    }

    public List<AIDestructionBehaviour> NearCovers
    {
        set { _nearCovers = value; }
    }

    public override void Cleanup()
    {
        base.Cleanup();

        SnapToGround();
    }

    /// <summary>
    /// The ray starts 0.5 above the point and is 1 long, so it only finds ground within 0.5 above
    /// or below. Only colliders on an object named "Ground" count. If several are hit, the last one
    /// in the results wins.
    /// </summary>
    private void SnapToGround()
    {
        var r = new Ray(transform.position + new Vector3(0f, 0.5f, 0f), new Vector3(0, -1, 0));
        var hits = Physics.RaycastAll(r, 1);
        foreach (var h in hits)
        {
            if (h.collider.gameObject.name == "Ground")
            {
                transform.position = h.point;
            }
        }
    }

    public List<AIHumanDummyPath> ReachableFirepoints => _reachableFirepoints;

    public List<AIHumanDummyPath> ShootingAvailableFirepoints
    {
        get { return _shootingAvailableFirepoints; }
        set { _shootingAvailableFirepoints = value; }
    }
}
