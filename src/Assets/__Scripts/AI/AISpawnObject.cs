/*
 * Spawns a queued list of enemy settings over time from a coroutine and follows each spawned AI
 * until it dies, escapes or parks. It tallies those outcomes for later win and target checks.
 * StartSpawner enables the component, starts SpawnCoroutine and subscribes to the AIDied, AIParked
 * and AIEscape messages, which all lead to CalculateCounters. StopSpawner undoes these three
 * steps. Subclasses can override PrepareBeforeSpawning to move the spawn point and
 * CalculateCounters to change how outcomes are counted. SaveContext and LoadContext copy the
 * counters and lists into the _saved fields and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract class AISpawnObject : AISpawner, ISpawner
{
    /// <summary>
    /// Maps each spawned AI that has not yet been counted to the setting it was spawned from.
    /// CalculateCounters moves the entry into _clearedEnemySettings.
    /// </summary>
    protected Dictionary<AIBehaviour, EnemySetting> _enemySettingsSpawned = new Dictionary<AIBehaviour, EnemySetting>();
    protected List<EnemySetting> _clearedEnemySettings = new List<EnemySetting>();
    /// <summary>
    /// This and the other _saved fields are written only by SaveContext and read only by
    /// LoadContext.
    /// </summary>
    protected Dictionary<AIBehaviour, EnemySetting> _savedEnemySettingsSpawned = new Dictionary<AIBehaviour, EnemySetting>();
    protected List<EnemySetting> _savedClearedEnemySettings = new List<EnemySetting>();
    /// <summary>
    /// The caller's list, stored by reference in SetEnemies, so AddEnemies and StopSpawner's Clear
    /// change that same list. It is null until SetEnemies is called and is indexed by
    /// _alreadySpawnedCount.
    /// </summary>
    private List<EnemySetting> _enemySettingsToSpawn;
    public bool ForceStoped;
    public bool Disposable;
    public bool OneTime;
    /// <summary>
    /// While this is set and returns false, the coroutine waits frame by frame before the next
    /// spawn.
    /// </summary>
    public Func<bool> SpawningAllowedDelegate;
    /// <summary>
    /// Pause after each successful spawn. Subclasses may rewrite it for each spawn.
    /// </summary>
    public float DelayBetweenSpawns;
    /// <summary>
    /// Set on the first spawn. Together with OneTime it makes CanBeUsed return false.
    /// </summary>
    protected bool _used;
    protected int _escapedEnemiesCount;
    protected int _unspecifiedDeadEnemiesCount;
    protected int _killedEnemiesCount;
    protected int _escapedTargetEnemiesCount;
    protected int _unspecifiedDeadTargetEnemiesCount;
    protected int _killedTargetEnemiesCount;
    /// <summary>
    /// Per-body-part kill counts, indexed by PartOfBodyWoundedType cast to int. Awake creates four
    /// zero entries, so an index of four or more is out of range.
    /// </summary>
    protected List<int> _killedToPartEnemies;
    protected List<AIBehaviour> _aliveEnemies;
    /// <summary>
    /// Index of the next setting to spawn, and therefore also the number already spawned.
    /// </summary>
    protected int _alreadySpawnedCount;
    private AIHumanSpawner _humanSpawner;
    protected int _savedEscapedEnemiesCount;
    protected int _savedUnspecifiedDeadEnemiesCount;
    protected int _savedKilledEnemiesCount;
    protected int _savedEscapedTargetEnemiesCount;
    protected int _savedUnspecifiedDeadTargetEnemiesCount;
    protected int _savedKilledTargetEnemiesCount;
    protected List<int> _savedKilledToPartEnemies;
    protected List<AIBehaviour> _savedAliveEnemies;
    protected int _savedAlreadySpawnedCount;

    public List<EnemySetting> EnemySettingsToSpawn
    {
        get
        {
            return _enemySettingsToSpawn;
        }
    }

    public List<AIBehaviour> AliveEnemies
    {
        get
        {
            return _aliveEnemies;
        }
    }

    public int AlreadySpawnedCount
    {
        get
        {
            return _alreadySpawnedCount;
        }
    }

    protected virtual void Awake()
    {
        // A spawner whose name contains "Ally" destroys its own GameObject at once, so its lists
        // are never created.
        if (name.Contains("Ally"))
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            _aliveEnemies = new List<AIBehaviour>();
            _killedToPartEnemies = new List<int>();
            for (int index = 0; index < 4; ++index)
                _killedToPartEnemies.Add(0);
            // The component stays disabled until StartSpawner, which treats enabled as its
            // "running" flag.
            enabled = false;
        }
    }

    public void SetHumanSpawner(AIHumanSpawner hSpawner)
    {
        _humanSpawner = hSpawner;
    }

    public virtual void OnCreateOnRestartSpawners()
    {
    }

    public void AddEnemies(List<EnemySetting> enemySettings)
    {
        _enemySettingsToSpawn.AddRange(enemySettings);
    }

    public void AddEnemiesAndRestart(List<EnemySetting> enemySettings)
    {
        // Checked before adding. If every queued entry was already spawned, the coroutine has
        // ended and must be restarted. Otherwise the running loop re-reads Count and picks up the
        // new entries. Example: 3 of 3 spawned, add 2, restart, indices 3 and 4 spawn. The list
        // must have been set by SetEnemies.
        bool flag = AlreadySpawnedCount >= EnemySettingsToSpawn.Count;
        AddEnemies(enemySettings);
        if (!flag)
            return;
        RestartSpawner();
    }

    public void SetEnemies(List<EnemySetting> enemySettings)
    {
        _enemySettingsToSpawn = enemySettings;
    }

    public void ResetCounters()
    {
        _escapedEnemiesCount = 0;
        _unspecifiedDeadEnemiesCount = 0;
        _killedEnemiesCount = 0;
        _escapedTargetEnemiesCount = 0;
        _unspecifiedDeadTargetEnemiesCount = 0;
        _killedTargetEnemiesCount = 0;
        for (int index = 0; index < 4; ++index)
            _killedToPartEnemies[index] = 0;
    }

    public virtual void ActivatePrespawnedObjects()
    {
        for (int index = 0; index < _aliveEnemies.Count; ++index)
        {
            _aliveEnemies[index].Activate();
            GameMessenger.Send(GameMessenger.Messages.AISpawned, _aliveEnemies[index]);
        }
    }

    public virtual void StopSpawner(bool nextWave)
    {
        StopSpawner(nextWave, false);
    }

    /// <summary>
    /// With nextWave true, the counters and alive list are kept, but the message subscriptions are
    /// still dropped. Deaths that happen before the next StartSpawner are therefore not counted.
    /// </summary>
    public virtual void StopSpawner(bool nextWave, bool force)
    {
        if (!nextWave)
        {
            ResetCounters();
            _aliveEnemies.Clear();
        }
        _alreadySpawnedCount = 0;
        if (_enemySettingsToSpawn != null)
            _enemySettingsToSpawn.Clear();
        _clearedEnemySettings.Clear();
        StopAllCoroutines();
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIEscape, this);
        enabled = false;
        ForceStoped = force;
    }

    public virtual void StartSpawner(IBlocking blocking, bool pspawn)
    {
        // A second start without a StopSpawner in between is ignored.
        if (enabled)
            return;
        enabled = true;
        StopAllCoroutines();
        StartCoroutine(SpawnCoroutine(blocking, pspawn));
        GameMessenger.Subscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIEscape, this);
    }

    /// <summary>
    /// Leaves enabled and the subscriptions as they are. It resumes from _alreadySpawnedCount using
    /// the current level blocking, never as a prespawn.
    /// </summary>
    public virtual void RestartSpawner()
    {
        StopAllCoroutines();
        StartCoroutine(SpawnCoroutine(LevelRoot.CurrentBlocking, false));
    }

    public virtual void PrepareBeforeSpawning(EnemySetting setting, EnemySetting nextSetting)
    {
    }

    /// <summary>
    /// For each remaining setting, waits until spawning is allowed and no live enemy stands exactly
    /// on the spawn point. It then waits SpawnTimeout plus a random extra up to AddSpawnTimeout,
    /// for example 2 plus 0..1 gives 2 to 3 seconds, and spawns. If AIFactory returns null, the
    /// index does not advance and the same setting is tried again after another wait.
    /// </summary>
    private IEnumerator SpawnCoroutine(IBlocking blocking, bool pspawn)
    {
        while (_enemySettingsToSpawn != null && _alreadySpawnedCount < _enemySettingsToSpawn.Count)
        {
            // && binds tighter than ||, so this waits while the delegate forbids spawning or while
            // the spawn point is occupied.
            while (SpawningAllowedDelegate != null && !SpawningAllowedDelegate() || _aliveEnemies.Find(e => e.transform.position == transform.position))
                yield return null;
            yield return new WaitForSeconds(_enemySettingsToSpawn[_alreadySpawnedCount].SpawnTimeout + UnityEngine.Random.Range(0.0f, _enemySettingsToSpawn[_alreadySpawnedCount].AddSpawnTimeout));

            AIBehaviour spawnedBehaviour = AIFactory.Spawn(_enemySettingsToSpawn[_alreadySpawnedCount].EnemyID);
            if (spawnedBehaviour != null)
            {
                // The following setting is passed, or null for the last one. This runs before the
                // position copy below so that a subclass can move the transform first.
                PrepareBeforeSpawning(_enemySettingsToSpawn[_alreadySpawnedCount], _alreadySpawnedCount < _enemySettingsToSpawn.Count - 1 ? _enemySettingsToSpawn[_alreadySpawnedCount + 1] : (EnemySetting)null);
                spawnedBehaviour.transform.position = transform.position;
                _aliveEnemies.Add(spawnedBehaviour);
                _enemySettingsSpawned[spawnedBehaviour] = _enemySettingsToSpawn[_alreadySpawnedCount];
                spawnedBehaviour.OnSpawn(blocking, this, _enemySettingsToSpawn[_alreadySpawnedCount], pspawn);
                _used = true;
                if (!pspawn)
                    GameMessenger.Send(GameMessenger.Messages.AISpawned, spawnedBehaviour);
                else
                    GameMessenger.Send(GameMessenger.Messages.AIPrespawned, spawnedBehaviour);
                // Vehicle sitters are spawned before the index advances, so they use the same
                // setting.
                SpawnFromSlots(spawnedBehaviour, _enemySettingsToSpawn[_alreadySpawnedCount], pspawn);
                ++_alreadySpawnedCount;
                yield return new WaitForSeconds(DelayBetweenSpawns);
            }
        }
    }

    /// <summary>
    /// For each slot id, and only when a human spawner is set, looks up a sitter config with a
    /// matching id in the current region. Each sitter found is spawned at this spawn point,
    /// registered in the human spawner's lists, and takes the parent's blocking. AISpawned is sent
    /// even during a prespawn.
    /// </summary>
    private void SpawnFromSlots(AIBehaviour parent, EnemySetting enemySettings, bool pspawn)
    {
        if (enemySettings.VehicleSlotIDs == null || enemySettings.VehicleSlotIDs.Count <= 0)
            return;
        for (int index = 0; index < enemySettings.VehicleSlotIDs.Count; ++index)
        {
            if (!(_humanSpawner == null))
            {
                EnemyVehicleSitter enemyVehicleSitter = Singleton<AIConfiguration>.Instance.EnemyVehicleSitters.items.Find(s =>
                {
                    if (s.RegionID == RegionsHelper.GetCurrentRegion())
                        return s.SitterID == enemySettings.VehicleSlotIDs[index];
                    return false;
                });
                if (enemyVehicleSitter != null)
                {
                    AIBehaviour aiBehaviour = AIFactory.Spawn(enemyVehicleSitter.EnemyID);
                    if (!(aiBehaviour == null))
                    {
                        aiBehaviour.transform.position = transform.position;
                        _humanSpawner._aliveEnemies.Add(aiBehaviour);
                        _humanSpawner._enemySettingsSpawned[aiBehaviour] = new EnemySetting(enemyVehicleSitter);
                        aiBehaviour.OnSpawn(parent.ParentBlocking, _humanSpawner, _humanSpawner._enemySettingsSpawned[aiBehaviour], pspawn);
                        GameMessenger.Send(GameMessenger.Messages.AISpawned, aiBehaviour);
                    }
                }
            }
        }
    }

    protected void OnAIEscape(AIBehaviour beh)
    {
        CalculateCounters(beh);
    }

    protected void OnAIParked(AIBehaviour beh)
    {
        CalculateCounters(beh);
    }

    protected void OnAIDied(AIBehaviour beh)
    {
        CalculateCounters(beh);
    }

    /// <summary>
    /// Only AI owned by this spawner is counted. Clearing SpawnObject means a later message for the
    /// same AI is ignored, so each AI is tallied once. The outcome is chosen in order: escaped,
    /// then not killedRight (unspecified death), then killed. A parked AI follows the same checks.
    /// </summary>
    protected virtual void CalculateCounters(AIBehaviour beh)
    {
        if (beh.SpawnObject != this)
            return;
        beh.SpawnObject = null;
        _aliveEnemies.Remove(beh);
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
                // Only rightful kills of human wrappers add to the count for their last wounded
                // body part.
                toPartEnemies[(int) index] = toPartEnemies[(int)index] + 1;
            }
        }
        if (_enemySettingsSpawned != null && _enemySettingsSpawned.ContainsKey(beh))
            _clearedEnemySettings.Add(_enemySettingsSpawned[beh]);
        _enemySettingsSpawned.Remove(beh);
    }

    public List<EnemySetting> GetClearedEnemySpawned()
    {
        return _clearedEnemySettings;
    }

    public void ClearClearedEnemySpawned()
    {
        _clearedEnemySettings.Clear();
    }

    public virtual bool DestroyedAllSpawned
    {
        get
        {
            // && binds tighter than ||. With no list the result is true. Otherwise all entries
            // must be spawned, none alive and none escaped. Example: 5 of 5 spawned, 0 alive, 1
            // escaped gives false.
            return EnemySettingsToSpawn == null || EnemySettingsToSpawn.Count == _alreadySpawnedCount && _aliveEnemies.Count == 0 && _escapedEnemiesCount == 0;
        }
    }

    public virtual bool DestroyedAllSpecialTarget
    {
        get
        {
            if (EnemySettingsToSpawn == null)
                return true;
            // True only when everything is spawned, no special target is alive, and none escaped
            // or died an unspecified death.
            if (EnemySettingsToSpawn.Count == _alreadySpawnedCount && (_aliveEnemies.Find(x => x.IsSpecialTarget()) == null && _escapedTargetEnemiesCount == 0))
                return _unspecifiedDeadTargetEnemiesCount == 0;
            return false;
        }
    }

    public int DestroyedEnemyCount
    {
        get
        {
            return _killedEnemiesCount + _escapedEnemiesCount + _unspecifiedDeadEnemiesCount;
        }
    }

    public virtual bool EscapedSpecialTarget
    {
        get
        {
            return _escapedTargetEnemiesCount != 0;
        }
    }

    public virtual bool UnspecifiedDeadSpecialTarget
    {
        get
        {
            return _unspecifiedDeadTargetEnemiesCount != 0;
        }
    }

    public virtual bool DeadNotSpecialTarget
    {
        get
        {
            // True once at least one special target was killed rightly.
            return _killedTargetEnemiesCount != 0;
        }
    }

    public virtual int KilledTargetsCount
    {
        get
        {
            // Returns all rightful kills, special targets or not.
            return _killedEnemiesCount;
        }
    }

    public virtual int GetEscapedTargetsCount
    {
        get
        {
            // Returns all escapes, special targets or not.
            return _escapedEnemiesCount;
        }
    }

    public virtual int KilledSpecialTargetsCount
    {
        get
        {
            return _killedTargetEnemiesCount;
        }
    }

    public virtual int EscapedSpecialTargetsCount
    {
        get
        {
            return _escapedTargetEnemiesCount;
        }
    }

    public virtual int UnspecifiedDeadTargetEnemiesCount
    {
        get
        {
            return _unspecifiedDeadTargetEnemiesCount;
        }
    }

    public virtual bool AnyDamaged
    {
        get
        {
            // True if any live enemy is below full health (HealthPercentage under 1.0).
            return _aliveEnemies.FindIndex(b => b.HealthPercentage < 1.0) >= 0;
        }
    }

    public virtual int GetKilledTopart(PartOfBodyWoundedType KilledToPartOfBody)
    {
        return _killedToPartEnemies[(int) KilledToPartOfBody];
    }

    public virtual bool IsDisposable()
    {
        return Disposable;
    }

    public virtual bool CanBeUsed()
    {
        if (!OneTime)
            return true;
        return !_used;
    }

    public virtual Transform StartTransform
    {
        get
        {
            return transform;
        }
        // Assignments are ignored; the spawner's own transform is always returned.
        set
        {
        }
    }

    /// <summary>
    /// Lists and the dictionary are copied into new containers, so later changes do not alter the
    /// snapshot. The AIBehaviour objects themselves are shared.
    /// </summary>
    public void SaveContext()
    {
        _savedEscapedEnemiesCount = _escapedEnemiesCount;
        _savedUnspecifiedDeadEnemiesCount = _unspecifiedDeadEnemiesCount;
        _savedKilledEnemiesCount = _killedEnemiesCount;
        _savedEscapedTargetEnemiesCount = _escapedTargetEnemiesCount;
        _savedUnspecifiedDeadTargetEnemiesCount = _unspecifiedDeadTargetEnemiesCount;
        _savedKilledTargetEnemiesCount = _killedTargetEnemiesCount;
        _savedKilledToPartEnemies = new List<int>(_killedToPartEnemies);
        _savedAliveEnemies = new List<AIBehaviour>(_aliveEnemies);
        _savedAlreadySpawnedCount = _alreadySpawnedCount;
        _savedEnemySettingsSpawned = new Dictionary<AIBehaviour, EnemySetting>(_enemySettingsSpawned);
        _savedClearedEnemySettings = new List<EnemySetting>(_clearedEnemySettings);
    }

    /// <summary>
    /// The snapshot is copied again rather than reused, so it can be loaded more than once. The
    /// queue, enabled state, coroutine and subscriptions are not restored. Call SaveContext first,
    /// or the null saved lists make the copies throw.
    /// </summary>
    public void LoadContext()
    {
        _escapedEnemiesCount = _savedEscapedEnemiesCount;
        _unspecifiedDeadEnemiesCount = _savedUnspecifiedDeadEnemiesCount;
        _killedEnemiesCount = _savedKilledEnemiesCount;
        _escapedTargetEnemiesCount = _savedEscapedTargetEnemiesCount;
        _unspecifiedDeadTargetEnemiesCount = _savedUnspecifiedDeadTargetEnemiesCount;
        _killedTargetEnemiesCount = _savedKilledTargetEnemiesCount;
        _killedToPartEnemies = new List<int>(_savedKilledToPartEnemies);
        _aliveEnemies = new List<AIBehaviour>(_savedAliveEnemies);
        _alreadySpawnedCount = _savedAlreadySpawnedCount;
        _enemySettingsSpawned = new Dictionary<AIBehaviour, EnemySetting>(_savedEnemySettingsSpawned);
        _clearedEnemySettings = new List<EnemySetting>(_savedClearedEnemySettings);
    }

    /// <summary>
    /// Counts an AI without a message. The ownership check in CalculateCounters still applies.
    /// </summary>
    public void AIDiedForced(AIBehaviour aiBehaviour)
    {
        CalculateCounters(aiBehaviour);
    }
}
