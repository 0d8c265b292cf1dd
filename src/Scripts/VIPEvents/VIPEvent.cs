/*
 * Base for a time-limited spending event. A running total of spending, stored per event id, is
 * compared against tier goals grouped by reward level. AddSpendedAmount updates and saves the
 * total, raises TierAcquired for tiers newly reached, recomputes the current reward level and
 * notifies listeners. Check combines the subclass's availability test with whether the final tier
 * is still open, and completes a started event once it is no longer available. Subclasses supply
 * the start date and can react to Start through OnStarted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.RuntimeDataProtection;
using UnityEngine;

public abstract class VIPEvent
{
    private readonly string _vipEventStartedPath;
    private readonly string _spendedAmountPath;
    /// <summary>
    /// Loaded from storage in the constructor and kept in encrypted form in memory.
    /// </summary>
    private Encrypted<int> _totalSpended = new Encrypted<int>(0);

    //EVENT
    private int _duratioHours;

    private string _availableAfterMission;

    protected abstract DateTime GetStartDate();

    //STATE
    private bool _isRunning;
    private bool _isStarted;

    //REWARDS
    Dictionary<int, List<VIPEventTier>> _tiersPerLevel = new Dictionary<int, List<VIPEventTier>>();//reward level => tiers per reward level

    //EVENTS
    public event Action<VIPEvent> CurrentRewardsLevelChanged = delegate { };
    public event Action<VIPEvent> TotalSpendedChanged = delegate { };
    public event Action<VIPEvent> Started = delegate { };
    public event Action<VIPEvent> Completed = delegate { };
    public event Action<VIPEventTier> TierAcquired = delegate { };

    public VIPEvent(string id, string eventType, int durationHours, string availableAfterMission, Dictionary<int, List<VIPEventTier>> tiersPerLevel)
    {
        this.id = id;
        this.eventType = eventType;

        // read started flag/date from storage -> if not started, not running
        this._vipEventStartedPath = string.Format("VIPEvent.{0}.Started", id);
        this._isStarted = StorageHelper.ReadBool(this._vipEventStartedPath);

        // read spended amount per event from storage
        this._spendedAmountPath = string.Format("VIPEvent.{0}.Spended", id);
        this._totalSpended = (Encrypted<int>)StorageHelper.ReadInt(this._spendedAmountPath);

        this._duratioHours = durationHours;
        this._availableAfterMission = availableAfterMission;
        this._tiersPerLevel = tiersPerLevel;
        // Computed from the stored total before the tiers are initialized.
        this.currentRewardsLevel = this.GetCurrentRewardsLevel();

        foreach (var tier in this._tiersPerLevel.SelectMany(item => item.Value))
        {
            // Each tier receives the stored spending total when the event is built.
            tier.Initialize(this._totalSpended);
        }

        this.isFirstTimeStarted = false;
    }

    public string id { get; private set; }

    public string eventType { get; private set; }

    public int totalSpended
    {
        get
        {
            return this._totalSpended;
        }
    }

    public int currentRewardsLevel { get; private set; }

    public IEnumerable<int> rewardsLevels
    {
        get
        {
            return this._tiersPerLevel.Keys.ToArray();
        }
    }

    public DateTime endDate
    {
        get
        {
            return GetStartDate().AddHours(_duratioHours);
        }
    }

    public IReward bestReward
    {
        get
        {
            // Gathers the rewards of every tier at the current level and returns the last one
            // marked exclusive, otherwise the very last reward. Last throws if that level has no
            // rewards.
            var rewards = this._tiersPerLevel[this.currentRewardsLevel].SelectMany(item => item.rewards);
            var exclusive = rewards.LastOrDefault(reward => reward.exclusive);
            return exclusive ?? rewards.Last();
        }
    }

    public bool allTiersAcquired
    {
        get
        {
            // Picks the tier with the largest goal in the highest level; >= makes a later tier win
            // ties, so goals 100, 300, 300 select the third tier.
            var tier = this._tiersPerLevel[this._tiersPerLevel.Keys.Max()].Aggregate((prev, current) => current.goal >= prev.goal ? current : prev);
            return tier.acquired;
        }
    }

    public bool isFirstTimeStarted
    {
        get;
        protected set;
    }

    public bool isVIPEventStarted
    {
        get
        {
            return this._isStarted;
        }
        protected set
        {
            this._isStarted = value;

            // Each write is stored through the cached storage, with no flush here.
            StorageManagerCached.WriteCached(this._vipEventStartedPath, this._isStarted);
        }
    }

    public void AddSpendedAmount(int amount)
    {
        // Clamping keeps the total at 0 or above, so a negative amount can lower it but not below
        // zero.
        this._totalSpended = Mathf.Clamp((int)this._totalSpended + amount, 0, int.MaxValue);

        StorageManagerCached.WriteCached(this._spendedAmountPath, this._totalSpended.Get());
        StorageManagerCached.Flush();

        var tiers = this._tiersPerLevel.SelectMany(item => item.Value).ToList();
        // Runs before CheckAcquired below, so tiers crossed by this call are still counted as not
        // acquired. It returns -1 when there are none.
        int lastAcquiredIndex = tiers.FindLastIndex(tier => !tier.acquired && tier.goal <= this._totalSpended);
        if (GameStatisticAnalytics.MaxPlayerAward < lastAcquiredIndex)
        {
            GameStatisticAnalytics.PreviousPlayerAward = GameStatisticAnalytics.MaxPlayerAward;
            GameStatisticAnalytics.MaxPlayerAward = lastAcquiredIndex;
        }

        // Only levels at or above the current one are scanned. The query is evaluated lazily
        // inside the foreach, so CheckAcquired runs during enumeration and TierAcquired fires only
        // for tiers it reports as reached.
        var newAcquired = this._tiersPerLevel.Where(item => item.Key >= this.currentRewardsLevel).SelectMany(item => item.Value).Where(tier => !tier.acquired && tier.CheckAcquired(this._totalSpended));
        foreach (var tier in newAcquired)
            this.TierAcquired(tier);

        var currentLevel = this.GetCurrentRewardsLevel();
        if (currentLevel != this.currentRewardsLevel)
        {
            this.currentRewardsLevel = currentLevel;
            this.CurrentRewardsLevelChanged(this);
        }

        this.TotalSpendedChanged(this);
    }

    public void Start()
    {
        this._isRunning = true;
        this.OnStarted();

        this.Started(this);
    }

    private void Complete()
    {
        if (!this.isVIPEventStarted)
            return;

        this._isRunning = false;
        this.isVIPEventStarted = false;

        this.Completed(this);
    }

    public bool Check()
    {
        // if not running and not ready -> false
        // if running and not ready -> Complete()
        // if running and ready -> true

        var status = this.InternalCheck(); // check env conditions and mission

        // if all rewards acquired -> false
        if (status)
        {
            // Even when InternalCheck passes, the event is unavailable once the highest-goal tier
            // is acquired.
            status = status && !this.allTiersAcquired;
        }

        if (this._isRunning || this.isVIPEventStarted) // started
        {
            // not available anymore -> Complete()
            if (status == false)
                this.Complete();
        }

        return status ;
    }

    public IEnumerable<VIPEventTier> GetTiersForLevel(int level)
    {
        return _tiersPerLevel[level];
    }
    public int GetIndexForTier(VIPEventTier tier)
    {
        var tiers = _tiersPerLevel.SelectMany(item => item.Value).ToList();
        // Matches by reference and returns -1 if the tier is not in this event.
        var index = tiers.FindIndex(item => (object)item == (object)tier);

        return index;
    }

    protected virtual bool InternalCheck()
    {
        return String.IsNullOrEmpty(_availableAfterMission) || MainSingleton.LevelProgression.IsMissionPassed(_availableAfterMission);
    }

    protected bool CheckDate(DateTime startDate)
    {
        var current = DateTime.UtcNow;
        // Both ends are inclusive. A start at 10:00 with 24 hours is valid through 10:00 the next
        // day.
        return current >= startDate && current <= startDate.AddHours(_duratioHours);
    }

    protected virtual void OnStarted()
    {
    }

    private int GetCurrentRewardsLevel()
    {
        // Returns the first level that still has a goal above the total. For example, level goals
        // 100 and 200 with a total of 250 skip to the next level. If every goal is reached, the
        // highest key is returned. An empty dictionary makes Max throw.
        foreach (var items in this._tiersPerLevel)
        {
            if (items.Value.Any(item => item.goal > this._totalSpended))
                return items.Key;
        }

        return this._tiersPerLevel.Keys.Max();
    }
}
