/*
 * Tracks when a heroic event's progress resets, stored as a tick deadline measured against
 * LevelProgression.GetHeroicTime(), and reports the time left as a TimeSpan or as display text.
 */
using System;

public class HeroicEventProgressionInformation
{
	public string HeroicEventName;
    public int progress;
    /// <summary>
    /// A value of 0 means no deadline has been set yet.
    /// </summary>
    public long ticksToReset;

    public HeroicEventProgressionInformation()
    {
        this.HeroicEventName = string.Empty;
        this.progress = 0;
        this.ticksToReset = 0;
    }

    public void StartProgress(HeroicEventData data)
    {
        if (!this.NeedToRestart())
        {
            return;
        }

        // A new deadline is taken from the event data only when none exists or the old one has
        // passed, so an active countdown is never extended.
        this.ticksToReset = data.GetTicksToReset(LevelProgression.GetHeroicTime());
    }

    public bool NeedToRestart()
    {
        // A deadline exactly equal to the current ticks does not count as expired.
        return this.ticksToReset == 0 || this.ticksToReset < LevelProgression.GetHeroicTime().Ticks;

    }

    public TimeSpan GetTimeSpan()
    {
        if (!NeedToRestart())
        {
             return new TimeSpan((this.ticksToReset - LevelProgression.GetHeroicTime().Ticks));
        }

        return new TimeSpan(0);
    }

    public string GetTimeCounterText()
    {
        // A deadline equal to the current time passes the first test but fails the second, so the
        // text shows "00:00:00".
        if (!NeedToRestart() && this.ticksToReset > LevelProgression.GetHeroicTime().Ticks)
        {
            string str = String.Format("{0}", new TimeSpan(this.ticksToReset - LevelProgression.GetHeroicTime().Ticks));

            // Cuts the fractional seconds from the TimeSpan text, so "01:02:03.4567890" becomes
            // "01:02:03".
            int point = str.LastIndexOf(".");
            if (point == -1)
                return str;

            return str.Substring(0, point);
        }

        return "00:00:00";
    }
}
