using System;
using UnityEngine;

// The VIP event's button on the home screen: the gold left to the next tier and the time left; a tap asks for the
// event's full view.
public class VIPEventButton :
    MonoBehaviour,
    IVIPEventShortInfoUIView
{
    UILabel _amountLabel;
    UILabel _timeLabel;
    DateTime _endDate;
    int _nextLevel;

    public event Action<IVIPEventShortInfoUIView> ActiveChanged = _ => { };
    public event Action<IVIPEventShortInfoUIView> FullInfoRequested = _ => { };

    public bool Active { get; private set; }

    public int amountToNextLevel
    {
        set { _amountLabel.text = value > 0 ? value.ToString("N0") : string.Empty; }
    }

    public int nextLevel
    {
        set { _nextLevel = value; }
    }

    public void Activate(DateTime endDate)
    {
        _endDate = endDate;
        if (!Active)
        {
            Active = true;
            ActiveChanged(this);
        }
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
        if (Active)
        {
            Active = false;
            ActiveChanged(this);
        }
    }

    protected virtual void Awake()
    {
        _amountLabel = Util.FindComponentInChilds<UILabel>(transform, "AmountLabel");
        _timeLabel = Util.FindComponentInChilds<UILabel>(transform, "TimeLabel");
        if (!Active)
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void Update()
    {
        TimeSpan left = _endDate - ServerTimeHelper.GetUtcTimeSafely();
        if (left <= TimeSpan.Zero)
        {
            _timeLabel.text = string.Empty;
            return;
        }
        _timeLabel.text = string.Format("{0:0}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    void OnClick()
    {
        if (Active)
        {
            FullInfoRequested(this);
        }
    }
}
