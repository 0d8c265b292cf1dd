/// <summary>
/// Mirrors one VIPEventTier's acquired flag onto its tier view. Connect binds a tier and pushes its
/// current state, and each AcquiredChanged updates the view. The view's Closed event unsubscribes
/// from the tier, so the presenter needs no outside owner.
/// </summary>
public class VIPEventTierUIPresenter
{
    IVIPEventTierUIView _view;
    VIPEventTier _tier;

    public VIPEventTierUIPresenter(IVIPEventTierUIView view)
    {
        _view = view;
        _view.Closed += HandleViewClosed;
    }

    void HandleViewClosed(IVIPEventTierUIView obj)
    {
        Disconnect();
    }

    public void Connect(VIPEventTier tier)
    {
        Disconnect();
        _tier = tier;
        _tier.AcquiredChanged += HandleAcquiredChanged;

        HandleAcquiredChanged(tier);
    }

    public void Disconnect()
    {
        if (_tier == null)
        {
            return;
        }
        _tier.AcquiredChanged -= HandleAcquiredChanged;
        _tier = null;
    }

    void HandleAcquiredChanged(VIPEventTier reward)
    {
        _view.acquired = reward.acquired;
    }
}
