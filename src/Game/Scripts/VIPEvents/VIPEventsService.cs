/*
 * Builds a priority-ordered list of VIP events from three configs when constructed. Each
 * CheckEvent call then makes the highest-priority event that passes Check the current one,
 * starting it and showing its popup and short info view when it changes. Spending goes to the
 * current event until its end date. Acquired tiers either show a reward popup and save their
 * rewards at once, or are queued while loading, gameplay, a storyline or the block flag is active,
 * and replayed when the queue is processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class VIPEventsService
{
    /// <summary>
    /// Set by BlockRewardsPopups; while true, HandleTierAcquired queues tiers instead of showing
    /// them.
    /// </summary>
    private bool _popupsBlocked = false;
    private IVIPEventsUIView _eventsUIView;
    /// <summary>
    /// Reassigned on every CheckEvent call and null when no event passes Check, which makes the id
    /// and type properties return an empty string and the level -1.
    /// </summary>
    private VIPEvent _currentVIPEvent;
    
    /// <summary>
    /// Highest priority first; an event with equal priority goes after those already inserted.
    /// </summary>
    private readonly List<VIPEvent> _prioritySortedPossibleEvents = new List<VIPEvent>();
    /// <summary>
    /// Replayed in arrival order by ProcessPendingAcquiredTiers, then cleared.
    /// </summary>
    private readonly List<VIPEventTier> _pendingAcquiredTiers = new List<VIPEventTier>();
    
    /// <summary>
    /// Starts with an empty handler so it can be invoked without a null check.
    /// </summary>
    public event Action<VIPEvent> VIPEventStarted = (x => {});

    public VIPEventsService(IVIPEventsUIView eventsUIView)
    {
        _eventsUIView = eventsUIView;
        // The view's request passes null because HandleFullInfoRequested ignores its argument.
        _eventsUIView.FullInfoRequested += () => HandleFullInfoRequested(null);
        // Events are built once here from the configs loaded at this moment; nothing rebuilds them
        // later.
        FillPossibleEvents(VIPEventsConfig.LoadInstance().items,
            VIPEventTiersConfig.LoadInstance().items,
            VIPEventTierRewardsConfig.LoadInstance().items);
    }

    /// <summary>
    /// Attaches to every listed event, including ones never started; a null handler is skipped, so
    /// a caller can listen to only one of the two. UnsubscribeOnAllVIPEvents must be given the same
    /// delegates to detach them.
    /// </summary>
    public void SubscribeOnAllVIPEvents(Action<VIPEvent> vipEventStarted, Action<VIPEvent> vipEventCompleted)
    {
        foreach (var vipEvent in _prioritySortedPossibleEvents)
        {
            if (vipEvent == null)
                continue;

            if (vipEventStarted != null)
                vipEvent.Started += vipEventStarted;

            if (vipEventCompleted != null)
                vipEvent.Completed += vipEventCompleted;
        }
    }

    public void UnsubscribeOnAllVIPEvents(Action<VIPEvent> vipEventStarted, Action<VIPEvent> vipEventCompleted)
    {
        foreach (var vipEvent in _prioritySortedPossibleEvents)
        {
            if (vipEvent == null)
                continue;

            if (vipEventStarted != null)
                vipEvent.Started -= vipEventStarted;

            if (vipEventCompleted != null)
                vipEvent.Completed -= vipEventCompleted;
        }
    }

    public string currentEventID
    {
        get
        {
            return _currentVIPEvent != null ? _currentVIPEvent.id : string.Empty;
        }
    }

    public int currentEventLevel
    {
        get
        {
            return _currentVIPEvent != null ? _currentVIPEvent.currentRewardsLevel : -1;
        }
    }

    public void ShowEvent()
    {
        var eventInfoView = _eventsUIView.GetEventInfo();
        // Activating only an inactive view avoids connecting a second presenter to it.
        if (eventInfoView != null && !eventInfoView.Active)
        {
            ActivateInfoView(eventInfoView);
        }
    }

    public string currentEventType
    {
        get
        {
            return _currentVIPEvent != null ? _currentVIPEvent.eventType : string.Empty;
        }
    }

    public void AddSpended(int amount) {
        if (_currentVIPEvent == null) {
            return;
        }

        // Amounts spent after the end date are dropped even before CheckEvent runs again.
        if (DateTime.UtcNow <= _currentVIPEvent.endDate) {
            _currentVIPEvent.AddSpendedAmount(amount);
        }
    }

    public void CheckEvent()
    {
        VIPEvent availableEvent = null;
        // Check runs on every event even after a match; the first passing event in priority order
        // wins.
        foreach(var vipEvent in _prioritySortedPossibleEvents)
        {
            if (vipEvent.Check() && availableEvent == null)
            {
                availableEvent = vipEvent;
             
            }
        }

        // Start runs only when the winner differs from the current event, for example when a
        // priority 9 event begins passing while a priority 5 event is current.
        if (_currentVIPEvent != availableEvent && availableEvent != null)
        {
            availableEvent.Start();
            // Removing before adding keeps a single subscription if an event is started again
            // after another one was current.
            availableEvent.Completed -= HandleCompleted;
            availableEvent.TierAcquired -= HandleTierAcquired;
            availableEvent.Completed += HandleCompleted;
            availableEvent.TierAcquired += HandleTierAcquired;
            VIPEventStarted(availableEvent);
            // The start popup is skipped when every tier is already acquired or a purchase success
            // popup is open.
            if (!availableEvent.allTiersAcquired && !PurchaseSuccessPopup.IsOpened())
            {
                _eventsUIView.ShowEventPopup(availableEvent.bestReward, availableEvent.endDate);
            }
        }

        // Assigned even when null, so the current event is cleared once no event passes.
        _currentVIPEvent = availableEvent;
        if (_currentVIPEvent == null)
        {
            return;
        }

        var shortInfoView = _eventsUIView.GetEventShortInfo();
        // An already active view keeps its existing hookup; HandleActiveChanged removes both
        // handlers when the view deactivates, so a later check reconnects it.
        if (shortInfoView != null && !shortInfoView.Active)
        {
            shortInfoView.ActiveChanged += HandleActiveChanged;
            shortInfoView.Activate(_currentVIPEvent.endDate);
            var presenter = new VIPEventShortInfoPresenter(shortInfoView);
            presenter.Connect(_currentVIPEvent);
        }
    }

    public void BlockRewardsPopups(bool state)
    {
        _popupsBlocked = state;
        // Unblocking flushes the queued tiers at once.
        if (!state) ProcessPendingAcquiredTiers();
    }

    /// <summary>
    /// Returns true when at least one queued tier was shown; the replay does not recheck the
    /// blocking conditions.
    /// </summary>
    public bool ProcessPendingAcquiredTiers()
    {
        var result = _pendingAcquiredTiers.Count > 0;
        foreach (var tier in _pendingAcquiredTiers)
        {
            OnTierAcquired(tier);
        }
        _pendingAcquiredTiers.Clear();
        return result;
    }

    /// <summary>
    /// Searches rewardsLevels in their own order, skipping levels above the current one, and
    /// returns the first reward with a matching id; with current level 2 and levels 1, 2, 3, only 1
    /// and 2 are searched.
    /// </summary>
    public VIPEventTierRewardConf GetRewardConfigForOpenedLevels(string itemID)
    {
        if (_currentVIPEvent == null) return null;

        var level = _currentVIPEvent.currentRewardsLevel;
        foreach (var rewardLevel in _currentVIPEvent.rewardsLevels.Where(item => item <= level))
        {
            var reward = _currentVIPEvent.GetTiersForLevel(rewardLevel).SelectMany(item => item.rewards).FirstOrDefault(item => item.rewardId == itemID);
            if (reward != null)
            {
                return reward;
            }
        }
        return null;
    }

    private void HandleTierAcquired(VIPEventTier tier)
    {
        // Any one of these states defers the popup and the saving of rewards.
        if (SingletonSpawningMonoBehaviour<Loading>.Exists || LevelRoot.IsGameplayStarted || Storyline.active || _popupsBlocked)
        {
            _pendingAcquiredTiers.Add(tier);
        }
        else
        {
            OnTierAcquired(tier);
        }
    }

    private void OnTierAcquired(VIPEventTier tier)
    {
        _eventsUIView.ShowRewardPopup(tier.goal, tier.rewards.Select(item => item as IReward)); 
        VIPEventTierRewardConf rewardConf = null;
        // The first reward's tierID seeds the sink GUID, or an empty string when the tier has no
        // rewards.
        if (tier.rewards != null && tier.rewards.Count() > 0)
        {
            rewardConf = tier.rewards.First();
        }

        GameStatisticAnalytics.CurrentPlayerAward = _currentVIPEvent.GetIndexForTier(tier);

        string rewardId = rewardConf != null ? rewardConf.tierID : string.Empty;
        string sinkGUID = Utils.CreateSinkGUID(rewardId);

        const string event_id = "ts_reward";
        string itemfs_em_type = "REWARD";
        string store_ID = "TS";
        string cartType = "REWARD";

        // The event id and each reward id get the same GUID, so the analytics entry and the saved
        // rewards share it.
        Utils.SetSinkGUID(event_id, sinkGUID);
        GameAnalytics.ReceiveItem(event_id, itemfs_em_type, event_id, Utils.GetCurrencyAnalyticsName(Utils.HardCurrencyName()),
            0, 1,
            GameStatisticAnalytics.LastRegionNumberInProgress.ToString(), store_ID, cartType);

        foreach (var reward in tier.rewards)
        {
            Utils.SetSinkGUID(reward.rewardId, sinkGUID);
            RewardHelper.SaveReward(reward);
        }
    }

    void HandleActiveChanged(IVIPEventShortInfoUIView shortInfoView)
    {
        // The full-info request is listened to only while the short view is active.
        if (shortInfoView.Active)
        {
            shortInfoView.FullInfoRequested += HandleFullInfoRequested;
        }
        else
        {
            shortInfoView.FullInfoRequested -= HandleFullInfoRequested;
            shortInfoView.ActiveChanged -= HandleActiveChanged;
        }
    }

    void HandleCompleted(VIPEvent vipEvent)
    {
        // Detaching stops further callbacks; CheckEvent reattaches both if the event starts again.
        vipEvent.Completed -= HandleCompleted;
        vipEvent.TierAcquired -= HandleTierAcquired;
    }

    /// <summary>
    /// Toggles the info view, pointing the home screen's back button at closing it while open and
    /// clearing it on close.
    /// </summary>
    void HandleFullInfoRequested(IVIPEventShortInfoUIView shortInfoView)
    {
        if (_currentVIPEvent == null) return;

        IVIPEventInfoUIView eventInfoView = _eventsUIView.GetEventInfo();
        if (eventInfoView != null)
        {
            var homeScreen = MainSingleton.NUI.screen as HomeScreen;
            if (eventInfoView.Active)
            {
                homeScreen.SetBackButtonAction(null);
                eventInfoView.Deactivate();
            }
            else
            {
                homeScreen.SetBackButtonAction(() => eventInfoView.Deactivate());
                ActivateInfoView(eventInfoView);
            }
        }
    }

    void ActivateInfoView(IVIPEventInfoUIView eventInfoView)
    {
        eventInfoView.Activate(_currentVIPEvent.endDate);
        // A new presenter is connected on each activation.
        var eventPresenter = new VIPEventPresenter(eventInfoView);
        eventPresenter.Connect(_currentVIPEvent);
    }

    void FillPossibleEvents(IEnumerable<VIPEventConf> vipEvents, IEnumerable<VIPEventTierConf> vipEventTiers, IEnumerable<VIPEventTierRewardConf> vipEventTierRewards)
    {
        _prioritySortedPossibleEvents.Clear();
        // Maps each event to its priority so the sort below can look it up.
        var dictionary = new Dictionary<VIPEvent, int>();
        var currentTime = DateTime.UtcNow;
        foreach (var item in vipEvents)
        {
            var config = item;
            // Mission events are always kept, but a timed event is dropped if its start plus
            // duration is already past; starting at 10:00 with 24 hours, it is kept until 10:00
            // the next day.
            if (config.afterMission)
            {
                var tiers = vipEventTiers.Where(i => i.tiersSetID == config.tiersSetID);
                dictionary.Add(new MissionVIPEvent(config.id, config.eventType, config.durationHours,
                    config.availableAfter, InitTiers(tiers, vipEventTierRewards)), config.priority);
            }
            else if (config.startDate.AddHours(config.durationHours) >= currentTime)
            {
                var tiers = vipEventTiers.Where(i => i.tiersSetID == config.tiersSetID);
                dictionary.Add(
                    new TimedVIPEvent(config.id, config.eventType, config.startDate, config.durationHours,
                        config.availableAfter, InitTiers(tiers, vipEventTierRewards)), config.priority);
            }
        }

        _prioritySortedPossibleEvents.Capacity = dictionary.Count;
        foreach (var item in dictionary)
        {
            var vipEvent = item.Key;
            var priority = item.Value;
            var insertIndex = 0;
            // Insertion sort, descending: priorities 3, 7, 3 end as 7, then the first 3, then the
            // second 3.
            while (insertIndex < _prioritySortedPossibleEvents.Count && dictionary[_prioritySortedPossibleEvents[insertIndex]] >= priority)
                insertIndex += 1;

            _prioritySortedPossibleEvents.Insert(insertIndex, vipEvent);
        }
    }

    /// <summary>
    /// Groups tier configs by level in config order, giving each tier the rewards whose tierID
    /// equals the tier's id.
    /// </summary>
    Dictionary<int, List<VIPEventTier>> InitTiers(IEnumerable<VIPEventTierConf> tiers, IEnumerable<VIPEventTierRewardConf> vipEventTierRewards)
    {
        var dictionary = new Dictionary<int, List<VIPEventTier>>();
        foreach (var item in tiers)
        {
            var tier = item;
            List<VIPEventTier> tmp;
            if (!dictionary.TryGetValue(tier.level, out tmp))
            {
                tmp = new List<VIPEventTier>();
                dictionary.Add(tier.level, tmp);
            }
            tmp.Add(new VIPEventTier(tier.goal, vipEventTierRewards.Where(i => i.tierID == tier.id).ToArray()));
        }
        return dictionary;
    }
}
