using System;
using System.Xml.Serialization;
using Zenmetor.Localization;

// A stack of a consumable (grenades, medkits, boosts, air strikes, revives...): buying it adds count of them to
// the player's inventory; the kind is the "consumable" attribute, a PlayerData.AmountType name.
[XmlType("consumableItem")]
public class ConsumableShopItem : CommonShopItem
{
	[XmlAttribute("descriptionId")]
	public string descriptionId;

	[XmlAttribute("shopModel")]
	public string shopModel;

	[XmlAttribute("shopIconPath")]
	public string shopIconPath;

	[XmlAttribute("consumable")]
	public string consumable;

	[XmlAttribute("count")]
	public int? _count;

	[XmlAttribute("damage")]
	public float? damage;

	[XmlAttribute("seconds")]
	public float? actionTime;

	[XmlAttribute("indirectPurchaseID")]
	public string indirectPurchaseID;

	public int count
	{
		get { return _count ?? 1; }
	}

	public string description
	{
		get { return string.IsNullOrEmpty(descriptionId) ? string.Empty : Strings.GetString(descriptionId); }
	}

	public override string prefab
	{
		get { return shopModel; }
	}

	public virtual PlayerData.AmountType AmountType
	{
		get
		{
			if (string.IsNullOrEmpty(consumable))
			{
				return PlayerData.AmountType.NONE;
			}
			try
			{
				return (PlayerData.AmountType)Enum.Parse(typeof(PlayerData.AmountType), consumable, true);
			}
			catch (ArgumentException)
			{
				return PlayerData.AmountType.CUSTOM;
			}
		}
	}

	public virtual int GetCountInPlayersInventory()
	{
		PlayerData playerData = MainSingleton.PlayerData;
		switch (AmountType)
		{
			case PlayerData.AmountType.GRENADE: return playerData.GrenadesAmount;
			case PlayerData.AmountType.MEDKIT: return playerData.MedkitsAmount;
			case PlayerData.AmountType.DAMAGE_BOOST: return playerData.DamageBoostAmount;
			case PlayerData.AmountType.AIR_STRIKE: return playerData.AirStrikeAmount;
			case PlayerData.AmountType.ENERGY_DRINK: return playerData.EnergyDrinkAmount;
			case PlayerData.AmountType.REVIVE: return playerData.RevivesAmount;
			case PlayerData.AmountType.CAMPAIGN_UNLOCK: return playerData.CampaignsUnlockAmount;
			default: return 0;
		}
	}

	public override void Give()
	{
		PlayerData playerData = MainSingleton.PlayerData;
		switch (AmountType)
		{
			case PlayerData.AmountType.GRENADE:
				playerData.GrenadesAmount += count;
				break;
			case PlayerData.AmountType.MEDKIT:
				playerData.MedkitsAmount += count;
				break;
			case PlayerData.AmountType.DAMAGE_BOOST:
				playerData.ChangeDamageBoostCount(new PowerupExtraDamage((int)(damage ?? 0f), (int)(actionTime ?? 0f)), count);
				break;
			case PlayerData.AmountType.AIR_STRIKE:
				playerData.ChangeAirStrikeCount(new PowerupAirStrike(damage ?? 0f, actionTime ?? 0f), count);
				break;
			case PlayerData.AmountType.REVIVE:
				playerData.RevivesAmount += count;
				break;
			case PlayerData.AmountType.CAMPAIGN_UNLOCK:
				playerData.CampaignsUnlockAmount += count;
				break;
			default:
				LogError("{0} gives nothing: consumable '{1}'", id, consumable);
				return;
		}
		GameAnalytics.ReceiveItem(this);
		onStateChange();
	}

	public override string GetShopDescription()
	{
		return description;
	}

	public override string GetShopPrefabPath()
	{
		return "ConsumableShopItemPlate";
	}

	public override ShopConfigItem Clone()
	{
		ConsumableShopItem clone = new ConsumableShopItem();
		Override(clone);
		return clone;
	}

	public override void Override(ShopConfigItem other)
	{
		base.Override(other);
		ConsumableShopItem item = other as ConsumableShopItem;
		OverrideValue(ref item.descriptionId, descriptionId);
		OverrideValue(ref item.shopModel, shopModel);
		OverrideValue(ref item.shopIconPath, shopIconPath);
		OverrideValue(ref item.consumable, consumable);
		OverrideValue(ref item._count, _count);
		OverrideValue(ref item.damage, damage);
		OverrideValue(ref item.actionTime, actionTime);
		OverrideValue(ref item.indirectPurchaseID, indirectPurchaseID);
	}

	public override string ItemCategoryForAnalytics
	{
		get { return "CONSUMABLE"; }
	}
}
