/*
 * Holds a human spawner's placement data: fire points, the fire points reachable from its
 * position, escape points, and a patrol route. The patrol route comes either from a Trajectory or
 * from patrol point dummies. OnCreateOnRestartSpawners fills the reachable fire points from the
 * current blocking's points controller. When a Trajectory is set, HasPatrolPoints and
 * GetPatrolPoints both use it in preference to the patrol points.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIHumanSpawner : AISpawnObject
{
    List<AIHumanFirePoint_Base> _firepoints;
    List<AIHumanDummyPath> _reachableFirepoints;
    List<AIHumanEscapePoint> _escapePoints;

    public List<AIHumanFirePoint_Base> FPs
    {
        get
        {
            return _firepoints;
        }
        set
        {
            _firepoints = value;
        }
    }
    public List<AIHumanDummyPath> ReachableFirepoints
    {
        get
        {
            return _reachableFirepoints;
        }
        set
        {
            _reachableFirepoints = value;
        }
    }
    public List<AIHumanEscapePoint> EscapePoints
    {
        get
        {
            return _escapePoints;
        }
        set
        {
            _escapePoints = value;
        }
    }

    [SerializeField] private AIHumanPatrolPoint[] PatrolPoints;

    [SerializeField]
    private Trajectory Trajectory;

    /// <summary>
    /// The base version returns null and ignores assignments.
    /// </summary>
    public virtual AIHumanFirePoint_Base DefaultFirePoint
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    public Trajectory GetTrajectory()
    {
        return Trajectory;
    }

    public bool HasPatrolPoints()
    {
        return Trajectory != null || (PatrolPoints != null && PatrolPoints.Length > 0);
    }

    /// <summary>
    /// With a Trajectory, a new list copied from its points is returned; otherwise the points
    /// controller picks 3 points from the patrol point dummies.
    /// </summary>
    public List<Vector3> GetPatrolPoints()
    {
        if (Trajectory != null)
        {
            return new List<Vector3>(Trajectory.Points);
        }

        return BlockingPointsController.CalculateMostFreePatrolPoints(3, PatrolPoints);
    }

    protected void Start()
    {
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_START_STAGE_SPAWNER, transform.position);
    }

    public override void OnCreateOnRestartSpawners()
    {
        // Recomputed each time the spawner is created on restart, so the list matches this
        // instance's position.
        ReachableFirepoints = LevelRoot.CurrentBlocking.GetPointsController().CalculateReachableFirepoints(transform.position, false);
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
        // Only the visible case shows the trajectory here; hiding goes through the base call
        // alone.
        if (visible && Trajectory)
        {
            Trajectory.SetVisible(true);
        }
    }
}
