/*
 * Shop config item, read from XML as mysteryBoxPartItem, that describes one reward inside a
 * mystery box: its type, id, amount, weight, box and flags. The properties give defaults for XML
 * attributes that are absent. RewardAmount adds the player's suit bonus for SC, HC and GC rewards.
 * Name, prefab and the matching common shop item are resolved through RewardHelper. Give saves the
 * reward, logs it to analytics, then signals the state change.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("mysteryBoxPartItem")]
public class MysteryBoxPartShopItem : CommonShopItem, IReward
{
	public MysteryBoxPartShopItem()
	{
	}

	/// <summary>
	/// Copies this item's reward fields onto other after the base fields. Other must be a
	/// MysteryBoxPartShopItem; otherwise parsed is null and the first ref access throws.
	/// </summary>
	public override void Override(ShopConfigItem other)
	{
		base.Override(other);

		MysteryBoxPartShopItem parsed = other as MysteryBoxPartShopItem;

		OverrideValue(ref parsed.rewardId, rewardId);
		OverrideValue(ref parsed.rewardType, rewardType);
		OverrideValue(ref parsed.rewardAmount, rewardAmount);
		OverrideValue(ref parsed.rewardWeight, rewardWeight);

		OverrideValue(ref parsed.boxId, boxId);
		OverrideValue(ref parsed.featured, featured);

		OverrideValue(ref parsed.heroicOrder, heroicOrder);
	}

	public override ShopConfigItem Clone()
	{
		// Clone is just Override into a fresh instance, so a field left out of Override is not
		// cloned.
		MysteryBoxPartShopItem configItem = new MysteryBoxPartShopItem();
        Override(configItem);
		return configItem;
	}

	public override void Give()
	{
		RewardHelper.SaveReward(this);
		GameAnalytics.ReceiveItem(this);
		onStateChange();
	}

	public override void SetupShopPlate(BaseShopItemPlate plate_)
	{
		base.SetupShopPlate(plate_);
	}

	public override string GetShopPrefabPath()
	{
		return RewardPrefab;
	}

	public override string name
	{
		get
		{
			return RewardName;
		}
	}

	public bool IsFeatured()
	{
		bool ret = featured.HasValue && featured.Value;
		return ret;
	}

	public float RewardWeight
	{
		get
		{
			// A missing weight counts as 0.
			float ret = rewardWeight == null ? 0f : (float)rewardWeight;
			return ret;
		}
	}

	public RewardType RewardType
	{
		get
		{
			// A missing type falls back to WEAPON.
			RewardType ret = rewardType == null ? RewardType.WEAPON : (RewardType)rewardType;
			return ret;
		}
	}

	public string RewardId
	{
		get
		{
			return rewardId;
		}
	}

	public int BaseRewardAmount
	{
		get
		{
			return rewardAmount == null ? 1 : (int)rewardAmount;
		}
	}

	public int RewardAmount
	{
		get
		{
			// For example, a base of 10 SC with an SC_BONUS of 2 gives 12. Other reward types, or
			// running without MainSingleton, give the base amount unchanged.
			int ret = BaseRewardAmount;
			if (MainSingleton.Exists)
			{
				int bonus = 0;
				switch (RewardType)
				{
					case RewardType.SC:
						bonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.SC_BONUS);
						break;
					case RewardType.HC:
						bonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.HC_BONUS);
						break;
					case RewardType.GC:
						bonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.GC_BONUS);
						break;
				}

				ret += bonus;
			}
			return ret;
		}
	}
	public int RewardOrder
	{
		get
		{
			// Reads order from the base item, defaulting to 1.
			int ret = order == null ? 1 : (int)order;
			return ret;
		}
	}

	public string ContainerId
	{
		get
		{
			return boxId;
		}
	}

	/// <summary>
	/// Cache passed by ref to RewardHelper.GetCommonShopItem, which may fill it for later reads.
	/// </summary>
	private CommonShopItem _commonShopItem = null;
	public CommonShopItem CommonShopItem
	{
		get
		{
			return RewardHelper.GetCommonShopItem(this, ref _commonShopItem);
		}
	}

	public string RewardName
	{
		get
		{
			return RewardHelper.GetRewardName(this);
		}
	}

	public string RewardPrefab
	{
		get
		{
			return RewardHelper.GetRewardPrefab(this);
		}
	}

	public string SourceForAnalytics
	{
		get
		{
			return boxId;
		}
	}
	public string SourceTypeForAnalytics
	{
		get
		{
			return "MB";
		}
	}

	public override string ItemSourceForAnalytics
	{
		get
		{
			return boxId;
		}
	}
	public override string ItemSourceTypeForAnalytics
	{
		get
		{
			return "MB";
		}
	}

	[XmlAttribute("boxId")]
	public string boxId;
	[XmlAttribute("rewardType")]
	public RewardType? rewardType;
	[XmlAttribute("rewardId")]
	public string rewardId;
	[XmlAttribute("rewardAmount")]
	public int? rewardAmount;
	[XmlAttribute("rewardWeight")]
	public float? rewardWeight;
	[XmlAttribute("featured")]
	public bool? featured;

	[XmlAttribute("heroicOrder")]
	public int? heroicOrder;
}
