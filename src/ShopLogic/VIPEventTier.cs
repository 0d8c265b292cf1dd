/*
 * One goal of a VIP event and its rewards, with an acquired flag that only turns from false to
 * true.
 */
using System;
using System.Collections.Generic;

public class VIPEventTier
{
    public event Action<VIPEventTier> AcquiredChanged = _ => { };

    public VIPEventTier(int goal, IEnumerable<VIPEventTierRewardConf> rewards)
    {
        this.goal = goal;
        this.rewards = rewards;
    }

    public bool acquired { get; private set; }

    public int goal { get; private set; }
    public IEnumerable<VIPEventTierRewardConf> rewards { get; private set; }

    /// <summary>
    /// Sets the flag from a saved total without raising AcquiredChanged.
    /// </summary>
    public void Initialize(int totalAmountSpended)
    {
        acquired = totalAmountSpended >= goal;
    }

    /// <summary>
    /// Raises the event only on the false-to-true transition. With goal 500, a total of 499 returns
    /// false, 500 returns true and fires once, and later calls return false.
    /// </summary>
    public bool CheckAcquired(int totalAmountSpended)
    {
        if (!acquired && totalAmountSpended >= goal)
        {
            acquired = true;
            AcquiredChanged(this);
            return true;
        }
        return false;
    }
}
