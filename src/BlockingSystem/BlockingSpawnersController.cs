using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spawners of a blocking by kind, and how a spawner node shares its enemies among its spawners.
/// </summary>
[Serializable]
public class BlockingSpawnersController
{
    // Off while the mission text is generated, so that the text names the same enemies every time.
    public static bool LetRandom = true;

    public List<AIHumanSpawner> _humanSpawners = new List<AIHumanSpawner>();

    public List<AITankSpawner> _tankSpawners = new List<AITankSpawner>();

    public List<AIDestructionSpawner> _destructionSpawns = new List<AIDestructionSpawner>();

    public List<AIGroupAirPlaneSpawner> _airPlaneSpawners = new List<AIGroupAirPlaneSpawner>();

    public List<AIHumanSpawner> HumanSpawners
    {
        get { return _humanSpawners; }
    }

    public List<AITankSpawner> TankSpawners
    {
        get { return _tankSpawners; }
    }

    public List<AIDestructionSpawner> DestructionSpawns
    {
        get { return _destructionSpawns; }
    }

    public List<AIGroupAirPlaneSpawner> AirPlaneSpawners
    {
        get { return _airPlaneSpawners; }
    }

    /// <summary>
    /// The firepoints that the soldiers of each human spawner can run to, on the current blocking's navigation.
    /// </summary>
    public void CalculateShootingFirepoints()
    {
        IBlocking blocking = LevelRoot.CurrentBlocking;
        if (blocking == null)
        {
            return;
        }
        foreach (AIHumanSpawner spawner in HumanSpawners)
        {
            if (spawner != null)
            {
                spawner.ReachableFirepoints = blocking.GetPointsController().CalculateReachableFirepoints(spawner.transform.position, false);
            }
        }
    }

    /// <summary>
    /// A disposable spawner lets out one enemy only: the enemies beyond what the spawners can let out are dropped.
    /// </summary>
    public static void FixDisposableSpawnsShortage(List<AISpawnObject> spawners, List<EnemySetting> enemySettings)
    {
        if (spawners == null || enemySettings == null || spawners.Count == 0)
        {
            return;
        }
        if (spawners.Exists(s => s != null && !s.IsDisposable()))
        {
            return;
        }
        int capacity = spawners.FindAll(s => s != null).Count;
        if (enemySettings.Count > capacity)
        {
            Debug.LogWarning("BlockingSpawnersController: " + enemySettings.Count + " enemies for " + capacity + " disposable spawners");
            enemySettings.RemoveRange(capacity, enemySettings.Count - capacity);
        }
    }

    /// <summary>
    /// Shares the enemies among the spawners, one list per spawner in the spawners' order: in turn, or each to a
    /// spawner at random (random and LetRandom). A disposable spawner takes one enemy at most; with skipUnusable a
    /// one-time spawner that was used already takes none.
    /// </summary>
    public static List<List<EnemySetting>> DistributionUnitsInSpawners(List<AISpawnObject> spawners, List<EnemySetting> enemySettings, bool random, bool skipUnusable)
    {
        List<List<EnemySetting>> result = new List<List<EnemySetting>>();
        if (spawners == null)
        {
            return result;
        }
        List<int> open = new List<int>();
        for (int i = 0; i < spawners.Count; i++)
        {
            result.Add(new List<EnemySetting>());
            AISpawnObject spawner = spawners[i];
            if (spawner != null && (!skipUnusable || spawner.CanBeUsed()))
            {
                open.Add(i);
            }
        }
        if (enemySettings == null)
        {
            return result;
        }
        int next = 0;
        foreach (EnemySetting setting in enemySettings)
        {
            if (open.Count == 0)
            {
                Debug.LogWarning("BlockingSpawnersController: no spawner left for " + setting.EnemyID);
                break;
            }
            int pick = random && LetRandom ? UnityEngine.Random.Range(0, open.Count) : next % open.Count;
            int index = open[pick];
            result[index].Add(setting);
            if (spawners[index].IsDisposable())
            {
                open.RemoveAt(pick);
                next = pick;
            }
            else
            {
                next = pick + 1;
            }
        }
        return result;
    }
}
