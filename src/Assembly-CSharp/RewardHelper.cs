/*
 * Static helpers for rewards: picking one at random by weight, crediting a reward to the player by
 * its RewardType, choosing the source values passed to the player-data and analytics calls,
 * deciding whether a reward is skipped, and building its display name, prefab and ordered
 * per-container list. Grants are tagged by reward type: mystery-box parts carry their boxId with
 * MB, VIP event tier rewards carry TS with REWARD, and pack parts carry their packId with STORE.
 * Other rewards keep GAME for both values, except IAP items, whose values differ by branch.
 */
using System;
using System.Collections.Generic;


public static class RewardHelper
{
	public static IReward GetRandomReward( List<IReward> rewards, List<float> probabilities )
	{
		return GetRandomReward<IReward>( rewards, probabilities );
	}

	public static IReward GetRandomReward( List<IReward> rewards )
	{
		return GetRandomReward<IReward>( rewards );
	}

	/// <summary>
	/// probabilities must line up index for index with rewards, because the index RaffleOff returns
	/// is used directly on rewards. An empty rewards list returns null without drawing, and a
	/// result of -1 also yields null.
	/// </summary>
	public static T GetRandomReward<T>( List<T> rewards, List<float> probabilities ) where T : class, IReward
	{
		T reward = null;

		if( 0 < rewards.Count )
		{
			int rewardIndex = RandomUtils.RaffleOff( probabilities, true );

			if( rewardIndex != -1 )
			{
				reward = rewards[rewardIndex];
			}
		}

		return reward;
	}

	/// <summary>
	/// Builds the weight list in the same order as rewards, so the raffle index maps back to the
	/// matching entry.
	/// </summary>
	public static T GetRandomReward<T>( List<T> rewards ) where T : class, IReward
	{
		List<float> weights = new List<float>(rewards.Count);
		for( int rewardIndex = 0; rewardIndex < rewards.Count; ++rewardIndex )
		{
			weights.Add(rewards[rewardIndex].RewardWeight);
		}

		return GetRandomReward<T>(rewards, weights);
	}

	public static bool CheckReward( IReward reward )
	{
		bool result = true;

		switch( reward.RewardType )
		{
		case RewardType.WEAPON:
			break;
		case RewardType.CONSUMABLE:
			break;
		case RewardType.SC:
		case RewardType.HC:
		case RewardType.GC:
			break;
		default:
			break;
		}

		return result;
	}

	/// <summary>
	/// Credits one reward to the player according to its RewardType. Item-like types go through
	/// GiveCommonShopItem, while currencies go to the matching PlayerData add method with a source
	/// and two identifiers. Subscriptions and mystery-box spins are stored directly, and types with
	/// no case do nothing.
	/// </summary>
	public static IReward SaveReward( IReward reward )
	{
		string rewardName = reward.GetType().ToString();

		switch( reward.RewardType )
		{
		case RewardType.WEAPON:
			{
				// Give weapon or ammo
				GiveCommonShopItem(reward);
			}
			break;
		case RewardType.SC:
			{
				// Add SC
				PlayerData.SCSource source = ResolveSCSourceType(reward);
				// Checks run in this order: the resolved MysteryBox and VIPEvent sources first,
				// then a PackPartShopItem type test (which ResolveSCSourceType maps to Pack), then
				// IAP, which blanks both ids. A reward matching none of these, such as one that
				// only falls back to Pack, keeps GAME for both.
				string id = "GAME";
                string idForAnalytics = "GAME";

				if (source == PlayerData.SCSource.MysteryBox)
				{
					// The as-cast finds a MysteryBoxPartShopItem here because ResolveSCSourceType
					// returns MysteryBox only for that type.
					id = (reward as MysteryBoxPartShopItem).boxId;
					idForAnalytics = "MB";
				}
				else if ( source == PlayerData.SCSource.VIPEvent)
				{
					id = "TS";
					idForAnalytics = "REWARD";
				}
				else if( reward is PackPartShopItem )
				{
                    id = (reward as PackPartShopItem).packId;
					idForAnalytics = "STORE";
				}
				else if( source == PlayerData.SCSource.IAP )
				{
					id = string.Empty;
					idForAnalytics = string.Empty;
				}

                MainSingleton.PlayerData.AddSoftCurrency(reward.RewardAmount, source, id, idForAnalytics);
			}
			break;
		case RewardType.HC:
			{
				// Add HC
				PlayerData.HCSource source = ResolveHCSourceType(reward);
                string id = "GAME";
                string idForAnalytics = "GAME";

                // Unlike the SC branch, IAP is tested before the pack type, and an IAP reward
                // supplies its productId with IAP as the analytics id. A reward that matches no
                // type still falls back to the Pack source and keeps GAME here.
                if (source == PlayerData.HCSource.MysteryBox)
                {
                    id = (reward as MysteryBoxPartShopItem).boxId;
                    idForAnalytics = "MB";
                }
                else if (source == PlayerData.HCSource.VIPEvent)
                {
                    id = "TS";
                    idForAnalytics = "REWARD";
                }
                else if (source == PlayerData.HCSource.IAP)
                {
                    id = (reward as IAPShopItem).productId;
                    idForAnalytics = "IAP";
                }
                else if (reward is PackPartShopItem)
                {
                    id = (reward as PackPartShopItem).packId;
					idForAnalytics = "STORE";
                }

                MainSingleton.PlayerData.AddHardCurrency(reward.RewardAmount, source, id, idForAnalytics );
			}
			break;
		case RewardType.GC:
			{
				// Add GC
				PlayerData.GCSource source = ResolveGCSourceType(reward);
                string id = "GAME";
                string idForAnalytics = "GAME";

                // GC has no pack case: pack parts resolve to Other and keep GAME for both ids.
                if (source == PlayerData.GCSource.MysteryBox)
                {
                    id = (reward as MysteryBoxPartShopItem).boxId;
                    idForAnalytics = "MB";
                }
                else if (source == PlayerData.GCSource.VIPEvent)
                {
                    id = "TS";
                    idForAnalytics = "REWARD";
                }
                else if (source == PlayerData.GCSource.IAP)
                {
                    id = string.Empty;
                    idForAnalytics = string.Empty;
                }

                MainSingleton.PlayerData.AddGemsCurrency(reward.RewardAmount, source, id, idForAnalytics);
			}
			break;
		// The subscription is stored under the id of the reward read as an IAPShopItem, not under
		// its RewardId.
		case RewardType.SUBSCRIPTION:
			{
				// Save Subscription
				MainSingleton.PlayerData.AddSubscription( (reward as IAPShopItem).id );
			}
			break;
		// Grants the shop item once per unit. A RewardAmount of 3 calls GiveCommonShopItem three
		// times, and an amount of 0 or less grants nothing.
		case RewardType.CONSUMABLE:
			{
				// Save Ammo
				for( int i = 0; i < reward.RewardAmount; i ++ )
                {
                    GiveCommonShopItem(reward);
                }
			}
			break;
		case RewardType.PACK:
			{
				// Give pack
				GiveCommonShopItem(reward);
			}
			break;
		case RewardType.MYSTERYBOX:
			{
                // Spins are added before the shop lookup, so they are granted even when no
                // MysteryBoxShopItem matches RewardId; only the analytics event depends on that
                // lookup.
                MainSingleton.PlayerData.AddMysteryBoxSpinCount(reward.RewardId, reward.RewardAmount);

				MysteryBoxShopItem mysteryBox = MainSingleton.ShopData.ShopConfig.FindItemById(reward.RewardId) as MysteryBoxShopItem;

				if( mysteryBox != null )
				{
					string id = "GAME";
                    string idForAnalytics = "GAME";

					// Chooses the ids by the reward's own type rather than a resolved source,
					// testing in the order box part, VIP tier, IAP, pack part.
					if( reward is MysteryBoxPartShopItem )
					{
						id = (reward as MysteryBoxPartShopItem).boxId;
                        idForAnalytics = "MB";
					}
                    else if (reward is VIPEventTierRewardConf)
					{
                        id = "TS";
                        idForAnalytics = "REWARD";
					}
                    else if (reward is IAPShopItem)
                    {
                        id = string.Empty;
                        idForAnalytics = string.Empty;
                    }
					else if( reward is PackPartShopItem )
					{
						id = (reward as PackPartShopItem).packId;
						idForAnalytics = "STORE";
					}

					GameAnalytics.ReceiveItem( mysteryBox.IdForAnalytics,
					                           mysteryBox.ItemCategoryForAnalytics,
					                           mysteryBox.NameForAnalytics,
					                           mysteryBox.CurrencyTypeForAnalytics,
					                           mysteryBox.CurrencyAmountForAnalytics,
					                           reward.RewardAmount,
					                           mysteryBox.RegionNumberForAnalytics.ToString(),
                                               id,
                                               idForAnalytics );
				}
			}
			break;
		case RewardType.SUIT:
			{
				// Give Skin/Suit

				GiveCommonShopItem(reward);
			}
			break;
		default:
			break;
		}

		return null;
	}

    /// <summary>
    /// The first matching type wins; anything else, pack parts included, maps to Other.
    /// </summary>
    public static PlayerData.GCSource ResolveGCSourceType(IReward reward)
    {
        if (reward is MysteryBoxPartShopItem)
        {
            return PlayerData.GCSource.MysteryBox;
        }
        else if (reward is IAPShopItem)
        {
            return PlayerData.GCSource.IAP;
        }
        else if (reward is VIPEventTierRewardConf)
        {
            return PlayerData.GCSource.VIPEvent;
        }
        else
        {
            return PlayerData.GCSource.Other;
        }
    }

    /// <summary>
    /// Pack parts are tested first, and any unmatched reward also falls back to Pack, so Pack is
    /// the default HC source.
    /// </summary>
    public static PlayerData.HCSource ResolveHCSourceType(IReward reward)
	{
		if( reward is PackPartShopItem )
		{
			return PlayerData.HCSource.Pack;
		}
		else if (reward is MysteryBoxPartShopItem)
		{
			return PlayerData.HCSource.MysteryBox;
		}
		else if (reward is IAPShopItem)
		{
			return PlayerData.HCSource.IAP;
		}
		else if ( reward is VIPEventTierRewardConf)
		{
			return PlayerData.HCSource.VIPEvent;
		}
		else
		{
            return PlayerData.HCSource.Pack;
		}
	}

	/// <summary>
	/// Same test order and Pack fallback as the HC resolver.
	/// </summary>
	public static PlayerData.SCSource ResolveSCSourceType(IReward reward)
	{
        if ( reward is PackPartShopItem )
        {
            return PlayerData.SCSource.Pack;
        }
		else if( reward is MysteryBoxPartShopItem )
		{
			return PlayerData.SCSource.MysteryBox;
		}
		else if( reward is IAPShopItem )
		{
			return PlayerData.SCSource.IAP;
		}
		else if (reward is VIPEventTierRewardConf)
		{
			return PlayerData.SCSource.VIPEvent;
		}
		else
		{
			return PlayerData.SCSource.Pack;
		}
	}

	public static string ResolveSource(IReward reward)
	{
		return reward.ContainerId;
	}

	/// <summary>
	/// A reward is skipped when its weight is 0, when it is a weapon that WeaponManager cannot find
	/// or that is already purchased, or when it is a pack whose shop item is missing or already
	/// purchased. Each later check runs only if no earlier one has already chosen to skip.
	/// </summary>
	public static bool DoesSkipReward(this IReward iReward)
	{
		bool doesSkip = iReward.RewardWeight == 0;

		if (!doesSkip && iReward.RewardType == RewardType.WEAPON)
		{
		    PlayerWeaponData weaponData = Singleton<WeaponManager>.Instance.GetWeaponById(iReward.RewardId);
		    doesSkip = weaponData == null || weaponData.Purchased;
		}

		if( !doesSkip && iReward.RewardType == RewardType.PACK )
		{
			doesSkip = (iReward.CommonShopItem == null) || (iReward.CommonShopItem as PackShopItem).IsPurchased();
		}

		return doesSkip;
	}

	/// <summary>
	/// Lazily fills the caller's cache field. The shop config is searched only while field is null,
	/// and a failed lookup leaves it null, so the next call searches again.
	/// </summary>
	public static CommonShopItem GetCommonShopItem(IReward iReward, ref CommonShopItem field)
	{
		if (field == null)
		{
            field = MainSingleton.ShopData.ShopConfig.FindItemById(iReward.RewardId) as CommonShopItem;
		}

		return field;
	}

	/// <summary>
	/// Gives the reward's CommonShopItem, choosing the purchase source pair by the reward's type;
	/// nothing happens when the reward has no shop item. IAP items first pass their price through
	/// the player's balance in the item's currency.
	/// </summary>
	public static void GiveCommonShopItem(this IReward iReward)
	{
		if (iReward.CommonShopItem != null)
		{
			string purchaseSource = "GAME";
			string purchaseSourceForAnalytics = "GAME";

            // An IAP item whose currency is none of the three kinds keeps GAME for both sources
            // and makes no balance or analytics calls.
            if (iReward is IAPShopItem)
            {
				IAPShopItem iapItem = (IAPShopItem)iReward;

                int price = iReward.CommonShopItem.price;
                string currency = iReward.CommonShopItem.currency;

                // Each currency branch adds the price with the IAP source, reduces the balance by
                // the same price, and then makes the matching Sink analytics call. Only the
                // hard-currency case passes the productId and IAP as sources; the soft and gems
                // cases pass empty strings.
                if (Utils.IsHardCurrency(currency))
                {
					purchaseSource = iapItem.productId;
					purchaseSourceForAnalytics = "IAP";

					MainSingleton.PlayerData.AddHardCurrency(price, PlayerData.HCSource.IAP, purchaseSource, purchaseSourceForAnalytics );
                    MainSingleton.PlayerData.ReduceHardCurrency(price);

                    GameAnalytics.SinkHC( price,
											iReward.CommonShopItem.id,
                                            iReward.CommonShopItem.NameForAnalytics,
                                            iReward.CommonShopItem.ItemCategoryForAnalytics,
                                            iReward.CommonShopItem.RegionNumberForAnalytics.ToString() );
                }
                else if (Utils.IsSoftCurrency(currency))
                {
					purchaseSource = string.Empty;
					purchaseSourceForAnalytics = string.Empty;

                    MainSingleton.PlayerData.AddSoftCurrency(price, PlayerData.SCSource.IAP, purchaseSource, purchaseSourceForAnalytics);
                    MainSingleton.PlayerData.ReduceSoftCurrency(price);

                    GameAnalytics.SinkSC( price,
											iReward.CommonShopItem.id,
                                            iReward.CommonShopItem.NameForAnalytics,
                                            iReward.CommonShopItem.ItemCategoryForAnalytics,
                                            iReward.CommonShopItem.RegionNumberForAnalytics.ToString() );
                }
                else if (Utils.IsGemsCurrency(currency))
                {
					purchaseSource = string.Empty;
					purchaseSourceForAnalytics = string.Empty;

                    MainSingleton.PlayerData.AddGemsCurrency(price, PlayerData.GCSource.IAP, purchaseSource, purchaseSourceForAnalytics);
                    MainSingleton.PlayerData.ReduceGemsCurrency(price);

                    GameAnalytics.SinkGC( price,
											iReward.CommonShopItem.id,
                                            iReward.CommonShopItem.NameForAnalytics,
                                            iReward.CommonShopItem.ItemCategoryForAnalytics,
                                            iReward.CommonShopItem.RegionNumberForAnalytics.ToString() );
                }
			}
			else if( iReward is PackPartShopItem )
			{
				purchaseSource = (iReward as PackPartShopItem).packId;
				purchaseSourceForAnalytics = "STORE";
			}
            else if ( iReward is MysteryBoxPartShopItem )
            {
                purchaseSource = (iReward as MysteryBoxPartShopItem).boxId;
                purchaseSourceForAnalytics = "MB";
            }
            else if ( iReward is VIPEventTierRewardConf )
            {
                purchaseSource = "TS";
                purchaseSourceForAnalytics = "REWARD";
            }

			// Give runs once the source pair is settled, for every reward type that has a shop
			// item.
			iReward.CommonShopItem.Give( purchaseSource, purchaseSourceForAnalytics );
		}
	}

	/// <summary>
	/// Only consumables, weapons and suits have a prefab, taken from their shop item. Every other
	/// type, or a missing shop item, gives an empty string.
	/// </summary>
	public static string GetRewardPrefab(IReward iReward)
	{
		switch( iReward.RewardType )
		{
            case RewardType.HC:
                return string.Empty;
            case RewardType.SC:
                return string.Empty;
            case RewardType.GC:
                return string.Empty;
			case RewardType.CONSUMABLE:
			case RewardType.WEAPON:
			case RewardType.SUIT:
				return (iReward.CommonShopItem == null) ? string.Empty : iReward.CommonShopItem.prefab;
			default:
				return string.Empty;
			
		}
	}

	/// <summary>
	/// Builds a localized display name. For currency and subscription rewards, a bonus over
	/// BaseRewardAmount is split out: a base of 100 and an amount of 150 give the arguments 100 and
	/// 50 for "{0}(+{1}) GOLD", each first passed through FormatCurrencyString.
	/// </summary>
	public static string GetRewardName(IReward iReward)
	{
		switch( iReward.RewardType )
		{
		case RewardType.HC:
        // Subscriptions share the GOLD wording with hard currency.
        case RewardType.SUBSCRIPTION:
			if( iReward.RewardAmount > iReward.BaseRewardAmount )
			{
				string before = UIUtil.FormatCurrencyString(iReward.BaseRewardAmount);
				string after = UIUtil.FormatCurrencyString(iReward.RewardAmount - iReward.BaseRewardAmount);
				return Zenmetor.Localization.Strings.GetStringFormat("{0}(+{1}) GOLD", before, after);
			}
				string hcAmount = UIUtil.FormatCurrencyString(iReward.RewardAmount);
				return Zenmetor.Localization.Strings.GetStringFormat("{0} GOLD", hcAmount);

        case RewardType.SC :
			if( iReward.RewardAmount > iReward.BaseRewardAmount )
			{
				string before = UIUtil.FormatCurrencyString(iReward.BaseRewardAmount);
				string after = UIUtil.FormatCurrencyString(iReward.RewardAmount - iReward.BaseRewardAmount);
				return Zenmetor.Localization.Strings.GetStringFormat("{0}(+{1}) WARCASH",  before, after);
			}
				string scAmount = UIUtil.FormatCurrencyString(iReward.RewardAmount);
				return Zenmetor.Localization.Strings.GetStringFormat("{0} WARCASH", scAmount);
        case RewardType.GC :
			if( iReward.RewardAmount > iReward.BaseRewardAmount )
			{
				string before = UIUtil.FormatCurrencyString(iReward.BaseRewardAmount);
				string after = UIUtil.FormatCurrencyString(iReward.RewardAmount - iReward.BaseRewardAmount);
				return Zenmetor.Localization.Strings.GetStringFormat("{0}(+{1}) GEMS", before, after);
			}
				string gcAmount = UIUtil.FormatCurrencyString(iReward.RewardAmount);
				return Zenmetor.Localization.Strings.GetStringFormat("{0} GEMS", gcAmount);
		// Item-like types show their shop item's name, or an empty string when there is no shop
		// item.
		case RewardType.WEAPON:
        case RewardType.MYSTERYBOX:
        case RewardType.SUIT:
		case RewardType.PACK:
			return (iReward.CommonShopItem == null) ? string.Empty : iReward.CommonShopItem.name;
		// A single consumable shows just its name; an amount of 3 gives the arguments name and 3
		// for the "{0}: {1}x" format.
		case RewardType.CONSUMABLE:
			if( iReward.RewardAmount == 1 )
			{
				return (iReward.CommonShopItem == null) ? string.Empty : iReward.CommonShopItem.name;
			}
			return Zenmetor.Localization.Strings.GetStringFormat("{0}: {1}x", (iReward.CommonShopItem == null) ? string.Empty : iReward.CommonShopItem.name, iReward.RewardAmount);
		default:
			return string.Empty;
			
		}
	}

	/// <summary>
	/// Collects rewards whose ContainerId equals containerId, drops those DoesSkipReward flags when
	/// skip is true, and sorts the result into a new list by ascending RewardOrder; the input list
	/// is not changed. List.Sort is not stable, so rewards with equal RewardOrder may come out in
	/// any order.
	/// </summary>
	public static List<T> GetRewardsForContainer<T>(List<T> list, string containerId, bool skip) where T : IReward
	{
		List<T> rewards = new List<T>();

		for (int rewardidx = 0; rewardidx < list.Count; rewardidx++)
		{
			IReward reward = list[rewardidx];

			if (reward.ContainerId == containerId)
			{
				if (!skip || !reward.DoesSkipReward())
				{
					rewards.Add(list[rewardidx]);
				}
			}
		}

		if (0 < rewards.Count)
		{
			rewards.Sort
			(
                delegate(T a, T b)
	            {
					return a.RewardOrder < b.RewardOrder ? -1 : a.RewardOrder > b.RewardOrder ? 1 : 0;
		        }
			);
		}
		
		return rewards;
	}

	/// <summary>
	/// Nested logger named App.RewardHelper.
	/// </summary>
	private class Logger : LoggerSingleton<Logger>
	{
		public Logger()
		{
			SetLoggerName( "App.RewardHelper" );
		}
	}
}
