/*
 * Works out daily subscription payouts. The config lists reward tiers for each IAP id in order,
 * each lasting a set number of days; a saved purchase record tracks its IAP id, purchase time and
 * the number of days already paid. GetReward pays each unpaid day up to today, moves the paid
 * count forward, drops subscriptions that have run past their last tier, then writes the remaining
 * list to storage.
 */
using System;
using System.Collections.Generic;

using Zenmetor.Localization;

public class SubscriptionsHelper : Singleton<SubscriptionsHelper> {
	SubscriptionsConfig _subscriptionsConfig;
	
	SubscriptionsConfig SubscriptionsConfig
	{
		get
		{
			if(_subscriptionsConfig == null)
				_subscriptionsConfig = SubscriptionsConfig.LoadInstance();
			return _subscriptionsConfig;
		}
	}
	
	public static long GetCurrentTicks()
	{
		return ServerTimeHelper.GetUtcTime().Ticks;
	}
	
	public string GetSubscriptionDescription(string iapId)
	{
		List<SubscriptionData> datas = getIapSubscriptions(iapId);
		// Expects the IAP id to have at least one config entry.
		return datas[0].description;
	}
	
	List<SubscriptionData> getIapSubscriptions(string iapId)
	{
		return SubscriptionsConfig.items.FindAll(s=>s.iapId == iapId);
	}
	
	private static SubscriptionData GetSubscriptionDataByDay(List<SubscriptionData> subscriptionDatas, int day)
	{
		int subscriptionDayIndex = 0;
		// Walks the tiers, taking each tier's length off the day. With tiers of 7 and 23 days, day
		// 10 falls in the second tier as day 3, and day 30 runs past both, giving null.
		while(subscriptionDayIndex < subscriptionDatas.Count && day >= subscriptionDatas[subscriptionDayIndex].days)
		{
			day -= subscriptionDatas[subscriptionDayIndex].days;
			subscriptionDayIndex++;
		}
		return subscriptionDayIndex < subscriptionDatas.Count ? subscriptionDatas[subscriptionDayIndex] : null;
	}
	
	public int GetReward(List<SubscriptionProgressionInformation> subscriptions)
	{
		int reward = 0;
		foreach (SubscriptionProgressionInformation subscription in subscriptions) {
			int shouldRecived = subscription.GetShouldReciveFor();
			List<SubscriptionData> subscriptionDatas = getIapSubscriptions(subscription.iapId);
			for(int i = subscription.received; i < shouldRecived; i++)
			{
				SubscriptionData subscriptionData = GetSubscriptionDataByDay(subscriptionDatas, i);
				if(subscriptionData != null)
				{
					reward += subscriptionData.reward;
				}
				else
				{
					// Once a day lies past the last tier, no later day can pay either.
					break;
				}
			}
			// Marked as received even when the tiers ran out early, so those days are never paid
			// again.
			subscription.received = shouldRecived; 
		}
		// A subscription whose next unpaid day has no tier is finished and is dropped before
		// saving.
		subscriptions.RemoveAll(s=> GetSubscriptionDataByDay(getIapSubscriptions(s.iapId),s.received) == null);
		StorageManagerCached.WriteCached("Player.Subscriptions", subscriptions);
		return reward;
	}
	
	public static void ShowPopup(bool inBank, int reward)
	{
		SubscriptionPopup popup = SubscriptionPopup.Open();
		popup.Init(inBank ? 
		           Strings.GetString("Monthly Subscription") : 
		           Strings.GetString("Daily Subscription Reward"), 
		           Strings.GetStringFormat("You recieved:"), reward);
		popup.closeButtonEnabled = false;
	}
}

public class SubscriptionProgressionInformation
{
	public string iapId;
	public long purchaseTicks;
	public int received;
	
	public int GetShouldReciveFor()
	{
		var deltaTime = new TimeSpan(SubscriptionsHelper.GetCurrentTicks() - purchaseTicks);
		// The purchase day counts as day 1, so a purchase made today gives 1 and one made 2 days
		// and 5 hours ago gives 3.
		return deltaTime.Days + 1;
	}
}
