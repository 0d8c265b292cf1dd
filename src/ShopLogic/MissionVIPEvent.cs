/*
 * A VIP event whose start moment is fixed the first time it starts, not configured. The start time
 * is saved as ticks under a per-event storage key and read back in the constructor. A stored value
 * of zero means the event has not started yet.
 */
using System;
using System.Collections.Generic;

public class MissionVIPEvent :
    VIPEvent
{
    readonly string _startedDatePath;

    DateTime _startDate;

    public MissionVIPEvent(string id, string eventType, int duratioHours, string availableAfterMission, Dictionary<int, List<VIPEventTier>> tiersPerLevel)
        :
        base(id, eventType, duratioHours, availableAfterMission, tiersPerLevel)
    {
        _startedDatePath = string.Format("VIPEvent.{0}.StartedDate", id);
        _startDate = new DateTime(StorageHelper.ReadLong(_startedDatePath, 0L));
    }

    protected override bool InternalCheck()
    {
        var ch = base.InternalCheck();
        if (ch)
        {
            // An event that has not started passes on the base check alone. Once started, its
            // saved start date must also pass CheckDate.
            ch = ch 
                 && 
                (_startDate.Ticks == 0L || CheckDate(_startDate));
        }
        return ch;
    }

    protected override void OnStarted()
    {
        // Only the first start saves UtcNow and sets isFirstTimeStarted. Later starts, including
        // after a reload, just mark the event started.
        if (_startDate.Ticks == 0L)
        {
            _startDate = DateTime.UtcNow;
            StorageManagerCached.WriteCached(_startedDatePath, _startDate.Ticks);
            isFirstTimeStarted = true;
        }
        isVIPEventStarted = true;
    }

    protected override DateTime GetStartDate()
    {
        return _startDate;
    }
}
