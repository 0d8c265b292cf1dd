/*
 * Keeps a detailed VIP event view in step with one VIPEvent. Connect subscribes to the event's
 * level, spending and completion events and pushes the current state at once. Disconnect removes
 * those subscriptions and clears the view's tiers. A rewards-level change rebuilds every tier row
 * and gives each row its own tier presenter, and closing the view disconnects.
 */
using System.Linq;

public class VIPEventPresenter
{
    IVIPEventInfoUIView _view;
    VIPEvent _vipEvent;

    public VIPEventPresenter(IVIPEventInfoUIView view)
    {
        _view = view;
        view.Closed += HandleClosed;
    }

    public void Connect(VIPEvent vipEvent)
    {
        // Drops the previous event first so the view is never bound to two events. Passing null
        // leaves the view empty.
        Disconnect();
        _vipEvent = vipEvent;
        if (_vipEvent == null)
        {
            return;
        }
        _vipEvent.CurrentRewardsLevelChanged += HandleCurrentRewardsLevelChanged;
        _vipEvent.TotalSpendedChanged += HandleTotalSpendedChanged;
        _vipEvent.Completed += HandleCompleted;

        HandleCurrentRewardsLevelChanged(_vipEvent);
        HandleTotalSpendedChanged(_vipEvent);
    }

    public void Disconnect()
    {
        if (_vipEvent == null)
        {
            return;
        }
        _vipEvent.CurrentRewardsLevelChanged -= HandleCurrentRewardsLevelChanged;
        _vipEvent.TotalSpendedChanged -= HandleTotalSpendedChanged;
        _vipEvent.Completed -= HandleCompleted;
        _vipEvent = null;

        _view.RemoveAllTiers();
    }

    void HandleClosed(IVIPEventInfoUIView view)
    {
        Disconnect();
    }

    void HandleTotalSpendedChanged(VIPEvent vipEvent)
    {
        _view.totalSpended = vipEvent.totalSpended;
    }

    void HandleCurrentRewardsLevelChanged(VIPEvent vipEvent)
    {
        _view.RemoveAllTiers();
        _view.currentRewardsLevel = vipEvent.currentRewardsLevel;
        // On the first level the progress starts at zero; otherwise it starts at the last goal of
        // the level below. With levels 1, 2, 3 in that order and current level 3, prevLevel is 2
        // and startGoal is the last tier goal of level 2.
        _view.startGoal = 0;
        var rewardLevels = vipEvent.rewardsLevels;
        if (vipEvent.currentRewardsLevel != rewardLevels.First())
        {
            var prevLevel = rewardLevels.Last(item => item < vipEvent.currentRewardsLevel);
            _view.startGoal = vipEvent.GetTiersForLevel(prevLevel).Last().goal;
        }
        // Every level up to and including the current one is listed, so earlier levels' tiers stay
        // visible.
        var itemsToDisplay = rewardLevels.Where(item => item <= vipEvent.currentRewardsLevel);
        foreach (var rewardLevel in itemsToDisplay)
        {
            var tiers = vipEvent.GetTiersForLevel(rewardLevel);
            foreach (var reward in tiers)
            {
                var tierView = _view.AddTier(reward.goal, rewardLevel, reward.rewards);
                if (tierView == null)
                {
                    continue;
                }
                // The tier presenter is not kept here; it unsubscribes itself when its view raises
                // Closed.
                var presenter = new VIPEventTierUIPresenter(tierView);
                presenter.Connect(reward);
            }
        }
    }

    void HandleCompleted(VIPEvent vipEvent)
    {
        _view.Deactivate();
    }
}
