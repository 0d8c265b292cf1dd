/*
 * A VIP event with a configured start date. It passes its check only when both the base check and
 * CheckDate on that date pass, and every start counts as a first start.
 */
using System;
using System.Collections.Generic;

public class TimedVIPEvent :
    VIPEvent
{
    DateTime _startDate;

    public TimedVIPEvent(string id, string eventType, DateTime startDate, int duratioHours, string availableAfterMission, Dictionary<int, List<VIPEventTier>> tiersPerLevel)
        :
        base(id, eventType, duratioHours, availableAfterMission, tiersPerLevel)
    {
        _startDate = startDate;
    }

    protected override bool InternalCheck()
    {
        // The non-short-circuit & means CheckDate runs even when the base check fails.
        return base.InternalCheck() & CheckDate(_startDate);
    }

    protected override DateTime GetStartDate()
    {
        return _startDate;
    }

    protected override void OnStarted()
    {
        isFirstTimeStarted = true;
        isVIPEventStarted = true;
    }
}
