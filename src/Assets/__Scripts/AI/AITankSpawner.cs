/*
 * A spawner that also exposes movement trajectories set in the inspector and a speed multiplier.
 * It overrides counting so that only tank wrappers and special targets are tallied. SetVisible
 * also reveals its trajectories.
 */
using UnityEngine;
using System.Collections.Generic;

public class AITankSpawner : AISpawnObject
{
    [SerializeField]
    private Trajectory[] MoveTrajectories;

    public float speedMultiplier = 1f;

    public Trajectory[] GetMoveTrajectories()
    {
        return MoveTrajectories;
    }

    protected override void CalculateCounters(AIBehaviour beh)
    {
        if (beh.SpawnObject != this)
            return;
        beh.SpawnObject = null;
        _aliveEnemies.Remove(beh);

        // An AI that is neither a tank wrapper nor a special target leaves the alive list but adds
        // to no counter. Its setting stays in _enemySettingsSpawned.
        if (beh == null || !(beh is AITankBehaviour_Wrapper) && !beh.IsSpecialTarget())
            return;

        // A special target that is not a tank always counts as a killed target, whatever its
        // escape or killedRight flags. Its setting is not moved to the cleared list.
        if (!(beh is AITankBehaviour_Wrapper) && beh.IsSpecialTarget())
        {
            if (beh.IsSpecialTarget())
                ++_killedTargetEnemiesCount;

            if (beh is AIHumanBehaviour_Wrapper)
            {
                List<int> toPartEnemies = _killedToPartEnemies;
                PartOfBodyWoundedType index = (beh as AIHumanBehaviour_Wrapper).DamagingParameters.LastWoundedPart;
                toPartEnemies[(int)index] = toPartEnemies[(int) index] + 1;
            }
        }
        else
        {
            if (beh.Escaped)
            {
                ++_escapedEnemiesCount;
                if (beh.IsSpecialTarget())
                    ++_escapedTargetEnemiesCount;
            }
            else if (!beh.killedRight)
            {
                ++_unspecifiedDeadEnemiesCount;
                if (beh.IsSpecialTarget())
                    ++_unspecifiedDeadTargetEnemiesCount;
            }
            else
            {
                ++_killedEnemiesCount;
                if (beh.IsSpecialTarget())
                    ++_killedTargetEnemiesCount;
                if (beh is AIHumanBehaviour_Wrapper)
                {
                    List<int> toPartEnemies = _killedToPartEnemies;
                    PartOfBodyWoundedType index = (beh as AIHumanBehaviour_Wrapper).DamagingParameters.LastWoundedPart;
                    toPartEnemies[(int)index] = toPartEnemies[(int) index] + 1;
                }
            }

            // Tank wrappers move their setting to the cleared list, or log a warning if it was
            // never recorded.
            if (_enemySettingsSpawned.ContainsKey(beh))
            {
                _clearedEnemySettings.Add(_enemySettingsSpawned[beh]);
                _enemySettingsSpawned.Remove(beh);
            }
            else
                Debug.LogWarning(string.Concat("no ", beh, " in _enemySettingsSpawned"));
        }
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
        if (!visible)
            return;
        // Trajectories are only switched on when showing, and null entries are skipped.
        foreach (Trajectory src in GetMoveTrajectories())
        {
            if (src)
                src.SetVisible(true);
        }
    }
}
