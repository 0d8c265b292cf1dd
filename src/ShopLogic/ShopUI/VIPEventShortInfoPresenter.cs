/*
 * Drives the short VIP event banner. Connect activates the view with the event's end date and
 * fills in how much more must be spent to reach the next goal of the current rewards level, and
 * this updates on every spending change. The binding ends when the event completes or the view
 * turns inactive.
 */
using System.Linq;

public class VIPEventShortInfoPresenter
{
    IVIPEventShortInfoUIView _view;
    VIPEvent _vipEvent;

    public VIPEventShortInfoPresenter(IVIPEventShortInfoUIView view)
    {
        _view = view;
    }

    public void Connect(VIPEvent vipEvent)
    {
        // Connect expects a non-null event, since it is dereferenced right away.
        Disconnect();
        _vipEvent = vipEvent;
        _vipEvent.TotalSpendedChanged += HandleTotalSpendedChanged;
        _vipEvent.Completed += HandleCompleted;
        _view.ActiveChanged += HandleActiveChanged;

        _view.Activate(_vipEvent.endDate);
        HandleTotalSpendedChanged(vipEvent);
    }

    public void Disconnect()
    {
        if (_vipEvent == null)
        {
            return;
        }
        _vipEvent.TotalSpendedChanged -= HandleTotalSpendedChanged;
        _vipEvent.Completed -= HandleCompleted;
        _vipEvent = null;
    }

    void HandleActiveChanged(IVIPEventShortInfoUIView view)
    {
        if (!view.Active)
        {
            Disconnect();
        }
    }

    void HandleTotalSpendedChanged(VIPEvent vipEvent)
    {
        // Picks the smallest goal still above the amount spent: goals 100, 300 and 600 with 250
        // spent give nextLevel 300 and amountToNextLevel 50. When every goal is reached, both
        // become 0.
        var actualGoals = vipEvent.GetTiersForLevel(vipEvent.currentRewardsLevel).Select(item => item.goal).Where(goal => goal > vipEvent.totalSpended);
        if (actualGoals.Any())
        {
            var goal = actualGoals.Min();
            _view.amountToNextLevel = goal - vipEvent.totalSpended;
            _view.nextLevel = goal;
        }
        else
        {
            _view.amountToNextLevel = 0;
            _view.nextLevel = 0;
        }
    }

    void HandleCompleted(VIPEvent obj)
    {
        _view.Deactivate();
        Disconnect();
    }
}
