/*
 * Spawner for an allied AI tied to one fire point. Init makes that point both the start transform
 * and the default fire point. It also replaces the reachable list with a single path whose closest
 * point is the fire point's position. IsOnCurrentBlocking always returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIAllySpawner : AIHumanSpawner
{
    private Transform _startTransform;
    public override Transform StartTransform
    {
        get { return _startTransform; }
        set { _startTransform = value; }
    }

    private AIHumanFirePoint_Base _defaultFirePoint;

    public override AIHumanFirePoint_Base DefaultFirePoint
    {
        get { return _defaultFirePoint; }
        set { _defaultFirePoint = value; }
    }

    public void Init(AIHumanFirePoint_Base fp)
    {
        AIHumanDummyPath dummyPath = new AIHumanDummyPath();
        dummyPath.PointClosestToVP = fp.transform.position;
        _startTransform = fp.transform;
        ReachableFirepoints = new List<AIHumanDummyPath>();
        ReachableFirepoints.Add(dummyPath);
        _defaultFirePoint = fp;
    }

    public bool IsOnCurrentBlocking()
    {
        return false;
    }
}
