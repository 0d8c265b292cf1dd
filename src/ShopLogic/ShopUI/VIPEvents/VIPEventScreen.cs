using System;
using System.Collections.Generic;
using UnityEngine;

// The VIP event's full view on the home screen ("VIPEventInfo"): the gold spent, the time left, one row per tier
// (a VIPEventRewardView cloned from Tiers/TierTemplate), the rules and a close button.
public class VIPEventScreen :
    MonoBehaviour,
    IVIPEventInfoUIView
{
    UILabel _totalLabel;
    UILabel _timeLabel;
    Transform _tiersRoot;
    VIPEventRewardView _tierTemplate;
    UIBaseButton _rulesButton;
    UIBaseButton _closeButton;
    DateTime _endDate;
    int _startGoal;
    readonly List<VIPEventRewardView> _tiers = new List<VIPEventRewardView>();
    readonly Dictionary<VIPEventRewardView, int> _currentLevelGoals = new Dictionary<VIPEventRewardView, int>();

    public event Action<IVIPEventInfoUIView> Closed = _ => { };

    public bool Active { get; private set; }

    public int totalSpended
    {
        set { _totalLabel.text = value.ToString("N0"); }
    }

    public int currentRewardsLevel { private get; set; }

    public int startGoal
    {
        set { _startGoal = value; }
    }

    public IVIPEventTierUIView AddTier(int goal, int level, IEnumerable<VIPEventTierRewardConf> rewardItems)
    {
        VIPEventRewardView tier = (VIPEventRewardView)Instantiate(_tierTemplate);
        tier.transform.SetParent(_tiersRoot, false);
        tier.gameObject.SetActive(true);
        tier.Init(goal, rewardItems);
        _tiers.Add(tier);
        if (level == currentRewardsLevel)
        {
            // The grand prize is the current level's last (highest) goal.
            _currentLevelGoals[tier] = goal;
            foreach (KeyValuePair<VIPEventRewardView, int> other in _currentLevelGoals)
            {
                other.Key.grandPrize = other.Key == tier;
            }
        }
        return tier;
    }

    public void RemoveAllTiers()
    {
        foreach (VIPEventRewardView tier in _tiers)
        {
            Destroy(tier.gameObject);
        }
        _tiers.Clear();
        _currentLevelGoals.Clear();
    }

    public void Activate(DateTime endDate)
    {
        _endDate = endDate;
        Active = true;
        gameObject.SetActive(true);
        UpdateTimeLabel();
    }

    public void Deactivate()
    {
        if (!Active)
        {
            return;
        }
        Active = false;
        gameObject.SetActive(false);
        Closed(this);
    }

    protected virtual void Awake()
    {
        _totalLabel = Util.FindComponentInChilds<UILabel>(transform, "Progress/TotalLabel");
        _timeLabel = Util.FindComponentInChilds<UILabel>(transform, "Title/Time");
        _tiersRoot = transform.Find("Tiers");
        _tierTemplate = Util.FindComponentInChilds<VIPEventRewardView>(transform, "Tiers/TierTemplate");
        _tierTemplate.gameObject.SetActive(false);
        _rulesButton = Util.FindComponentInChilds<UIBaseButton>(transform, "RulesButton");
        _rulesButton.onClick += () => VIPEventRulesPopup.Open();
        _closeButton = Util.FindComponentInChilds<UIBaseButton>(transform, "CloseButton");
        _closeButton.onClick += Deactivate;
        if (!Active)
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void Update()
    {
        UpdateTimeLabel();
    }

    void UpdateTimeLabel()
    {
        if (_timeLabel == null)
        {
            return;
        }
        TimeSpan left = _endDate - ServerTimeHelper.GetUtcTimeSafely();
        if (left < TimeSpan.Zero)
        {
            left = TimeSpan.Zero;
        }
        _timeLabel.text = string.Format("{0:0}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
