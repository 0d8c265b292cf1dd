/*
 * Counts down a time in seconds and passes it to a delegate as an "MM:SS" string on each Update.
 * Nothing counts until a delegate is set, and time stands still when the time scale is zero or
 * below.
 */
using System;
using UnityEngine;

public class HUD_Timer
{
    private float _timeSeconds;

    public delegate void ApplyTime(string time);

    private ApplyTime _deleg;

    /// <summary>
    /// When true, a time that rounds to zero gives an empty string.
    /// </summary>
    private bool _hideZero = true;

    public HUD_Timer(bool hideZero)
    {
        _hideZero = hideZero;
    }

    private string TimeSeconds
    {
        get
        {
            // Rounds to the nearest second first: 125.4 gives "02:05", and 0.4 rounds to 0.
            int timeInSeconds = Mathf.RoundToInt(_timeSeconds);
            if (timeInSeconds > 0 || !_hideZero)
            {
                return string.Format("{0:D2}:{1:D2}", timeInSeconds / 60, timeInSeconds % 60);
            }
            return String.Empty;
        }
    }

    public void Update()
    {
        if (_deleg == null)
        {
            return;
        }

        if (TimeManager.TimeScale <= 0f)
        {
            return;
        }

        _timeSeconds -= TimeManager.DeltaTimeScaled;

        // Clamped at zero so the shown time never goes negative.
        if (_timeSeconds < 0)
        {
            _timeSeconds = 0;
        }

        _deleg(TimeSeconds);
    }

    public void SetTimer(float time)
    {
        _timeSeconds = time;
    }

    public void SetDelegate(ApplyTime deleg)
    {
        _deleg = deleg;
    }
}
