using System.Collections.Generic;

// Makes the user segments of UsersSegmentation.xml: each segment's conditions from its attributes (money spent,
// region reached, largest IAP bought, items owned / not owned), all of which must hold, and the notifiers that
// tell when those conditions may have changed.
public class UserSegmentsFactory
{
	private readonly List<UserSegmentConf> _configs;

	public UserSegmentsFactory(List<UserSegmentConf> configs)
	{
		_configs = configs ?? new List<UserSegmentConf>();
	}

	public List<UserSegment> CreateSegments()
	{
		List<UserSegment> segments = new List<UserSegment>();
		foreach (UserSegmentConf config in _configs)
		{
			segments.Add(new UserSegment(CreateConditions(config), config.id));
		}
		return segments;
	}

	public List<UserSegmentConditionChangeNotifier> CreateNotifiers()
	{
		bool items = false, iap = false, region = false;
		foreach (UserSegmentConf config in _configs)
		{
			items |= !IsEmpty(config.ownedItems) || !IsEmpty(config.notOwnedItems);
			iap |= config.spendAmount > 0 || !string.IsNullOrEmpty(config.largestIAP);
			region |= config.region > 0;
		}
		List<UserSegmentConditionChangeNotifier> notifiers = new List<UserSegmentConditionChangeNotifier>();
		if (items)
		{
			notifiers.Add(new UserSegmentItemsConditionNotifier());
		}
		if (iap)
		{
			notifiers.Add(new UserSegmentIAPConditionNotifier());
		}
		if (region)
		{
			notifiers.Add(new UserSegmentRegionConditionNotifier());
		}
		return notifiers;
	}

	private static List<UserSegmentCondition> CreateConditions(UserSegmentConf config)
	{
		List<UserSegmentCondition> conditions = new List<UserSegmentCondition>();
		if (config.spendAmount > 0)
		{
			conditions.Add(new UserSegmentSpendCondition(config.spendAmount));
		}
		if (config.region > 0)
		{
			conditions.Add(new UserSegmentRegionCondition(config.region));
		}
		if (!string.IsNullOrEmpty(config.largestIAP))
		{
			conditions.Add(new UserSegmentLargestIAPCondition(config.largestIAP));
		}
		if (!IsEmpty(config.ownedItems))
		{
			conditions.Add(new UserSegmentItemsCondition(config.ownedItems, true, true));
		}
		if (!IsEmpty(config.notOwnedItems))
		{
			conditions.Add(new UserSegmentItemsCondition(config.notOwnedItems, false, true));
		}
		return conditions;
	}

	private static bool IsEmpty(string[] items)
	{
		return items == null || items.Length == 0;
	}
}
