using System;
using System.Collections.Generic;

public interface IVIPEventInfoUIView
{
	event Action<IVIPEventInfoUIView> Closed;

	bool Active { get; }

	int totalSpended { set; }
	int currentRewardsLevel { set; }
	int startGoal { set; }

	IVIPEventTierUIView AddTier(int goal, int level, IEnumerable<VIPEventTierRewardConf> rewardItems);
	void RemoveAllTiers();

    void Activate(DateTime endDate);
    void Deactivate();
}

public interface IVIPEventShortInfoUIView
{
    event Action<IVIPEventShortInfoUIView> ActiveChanged;
    event Action<IVIPEventShortInfoUIView> FullInfoRequested;

    bool Active { get; }

	int amountToNextLevel { set; }
	int nextLevel { set; }

    void Activate(DateTime endDate);
    void Deactivate();
}

public interface IVIPEventTierUIView
{
    event Action<IVIPEventTierUIView> Closed;

    bool acquired { set; }
}

public interface IVIPEventsUIView
{
    event Action FullInfoRequested;

#if PROFILING
    void Init();
#endif

    IVIPEventShortInfoUIView GetEventShortInfo();
    IVIPEventInfoUIView GetEventInfo();
    bool ShowEventPopup(IReward reward, DateTime endDate);
    void ShowRewardPopup(int goal, IEnumerable<IReward> rewards);
}
