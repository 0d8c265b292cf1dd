/*
 * Decides whether a player belongs to a segment by requiring every condition to hold, with one
 * condition kind testing shop item ownership against cached id lists. The notifiers raise
 * ConditionChanged with themselves when an item is received, an IAP is bought or a region unlocks.
 * The item cache is built on first use of its type and rebuilt from the whole shop config on each
 * item received.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserSegment
{
	private List<UserSegmentCondition> _conditions = new List<UserSegmentCondition>();

	/// <summary>
	/// Keeps the caller's list itself, not a copy, so later changes to that list change what Check
	/// evaluates.
	/// </summary>
	public UserSegment(List<UserSegmentCondition> conditions, string id)
	{
		_conditions = conditions;
		this.id = id;
	}

	public string id { get; private set; }

	public bool Check()
	{
		// Every condition runs because &= does not short-circuit; an empty list yields true.
		var status = true;

		foreach (var condition in _conditions)
		{
			status &= condition.Check();
		}
		
		return status;
	}
}

public class UserSegmentItemsConditionNotifier : UserSegmentConditionChangeNotifier
{
	public event Action<UserSegmentConditionChangeNotifier> ConditionChanged = delegate(UserSegmentConditionChangeNotifier obj) {  };

	public UserSegmentItemsConditionNotifier()
	{
		GameAnalytics.ItemReceived += item => { ConditionChanged.Invoke(this); };
	}
}

public class UserSegmentIAPConditionNotifier : UserSegmentConditionChangeNotifier
{
	public event Action<UserSegmentConditionChangeNotifier> ConditionChanged = delegate(UserSegmentConditionChangeNotifier obj) {  };

	public UserSegmentIAPConditionNotifier()
	{
		GameAnalytics.IAPPurchased += item => { ConditionChanged.Invoke(this); };
	}
}

public class UserSegmentRegionConditionNotifier : UserSegmentConditionChangeNotifier
{
	public event Action<UserSegmentConditionChangeNotifier> ConditionChanged = delegate(UserSegmentConditionChangeNotifier obj) {  };

	public UserSegmentRegionConditionNotifier()
	{
		MainSingleton.LevelProgression.RegionUnlocked += () => { ConditionChanged.Invoke(this); };
	}
}

public class UserSegmentItemsCondition : UserSegmentCondition
{
	private static List<string> _cachedBoughtShopItems;
	private static List<string> _cachedNotBoughtShopItems;
	private IEnumerable<string> _itemsIdCollection;
	private bool _checkBought;
	private bool _checkAll;

	public UserSegmentItemsCondition(IEnumerable<string> itemsIdCollection, bool checkBought, bool checkAll)
	{
		_itemsIdCollection = itemsIdCollection;
		_checkBought = checkBought;
		_checkAll = checkAll;
	}

#region static

	/// <summary>
	/// Subscribes, then fills both caches at once so Check has lists before any item arrives.
	/// </summary>
	static UserSegmentItemsCondition()
	{
		GameAnalytics.ItemReceived += HandleItemReceived;
		HandleItemReceived(null);
	}
	
	private static void HandleItemReceived(CommonShopItem shopItem)
	{
		var shopItems = MainSingleton.ShopData.ShopConfig.items.OfType<CommonShopItem>();
		_cachedBoughtShopItems = shopItems.Where(item => item.IsBought()).Select(item => item.id).ToList();
		_cachedNotBoughtShopItems = shopItems.Where(item => !item.IsBought()).Select(item => item.id).ToList();
	}

#endregion

	/// <summary>
	/// With checkAll, every listed id must be in the chosen list; otherwise one shared id is
	/// enough. For example, ids {a,b} against bought {a} give false with checkAll and true without
	/// it. An empty id collection gives true with checkAll and false without it.
	/// </summary>
	public bool Check()
	{
		var itemsToCompare = _checkBought ? _cachedBoughtShopItems :  _cachedNotBoughtShopItems;

		return _checkAll? !_itemsIdCollection.Except(itemsToCompare).Any() : _itemsIdCollection.Intersect(itemsToCompare).Any();
	}
}
