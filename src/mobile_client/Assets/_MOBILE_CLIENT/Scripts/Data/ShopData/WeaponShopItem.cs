using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Zenmetor.Localization;

// A weapon in the shop: its id is the weapon's id in ShooterWeapons.xml; owning and equipping live in the
// weapon's data (PlayerWeaponData) and the player's slots.
[XmlType("weaponItem")]
public class WeaponShopItem : CommonShopItem
{
	[XmlAttribute("indirectPurchaseID")]
	public string indirectPurchaseID;

	[XmlAttribute("goldenBorder")]
	public string _goldenBorder;

	private Dictionary<UpgradeTreeData.UpgradeStatsType, int> _guiParamMax;

	public PlayerWeaponData GetWeaponData()
	{
		return Singleton<WeaponManager>.Instance.GetWeaponById(string.IsNullOrEmpty(gameId_) ? id : gameId_);
	}

	public bool goldenBorder
	{
		get { return !string.IsNullOrEmpty(_goldenBorder) && _goldenBorder.ToLower() == "true"; }
	}

	public int Tier
	{
		get
		{
			PlayerWeaponData data = GetWeaponData();
			return data != null ? data.Tier : -1;
		}
	}

	public override string name
	{
		get
		{
			PlayerWeaponData data = GetWeaponData();
			return string.IsNullOrEmpty(nameId) && data != null ? data.Name : Strings.GetString(nameId);
		}
	}

	public override string prefab
	{
		get
		{
			PlayerWeaponData data = GetWeaponData();
			return data != null ? data.ShopModelCameraPath : string.Empty;
		}
	}

	public string formattedPower
	{
		get { return Mathf.RoundToInt(GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType.Power)).ToString(); }
	}

	[XmlIgnore]
	public ShopConfigItem indirectPurchaseItem
	{
		get { return MainSingleton.ShopData.ShopConfig.FindItemById(indirectPurchaseID); }
	}

	[XmlIgnore]
	public CVAData indirectPurchaseCVA
	{
		get
		{
			int index = CVAHelper.Config.items.FindIndex(item => item.id == indirectPurchaseID);
			return index != -1 ? CVAHelper.Config.items[index] : null;
		}
	}

	[XmlIgnore]
	public int indirectPurchaseHeroicEventRegion
	{
		get
		{
			if (string.IsNullOrEmpty(indirectPurchaseID))
			{
				return -1;
			}
			List<string> missionIds = new List<string>();
			foreach (string candidate in Util.Split(indirectPurchaseID, ","))
			{
				missionIds.Add(candidate.Trim());
			}
			for (int region = 0; region <= 99; region++)
			{
				HeroicEventData heroicEvent = MainSingleton.LevelProgression.GetHeroicEvent(region);
				if (heroicEvent != null && heroicEvent.MissionsList != null && System.Array.Exists(heroicEvent.MissionsList, missionIds.Contains))
				{
					return region;
				}
			}
			return -1;
		}
	}

	// The stats of the weapon with all the nodes of its upgrade tree completed.
	public Dictionary<UpgradeTreeData.UpgradeStatsType, int> GUIParamMax
	{
		get
		{
			if (_guiParamMax == null)
			{
				_guiParamMax = new Dictionary<UpgradeTreeData.UpgradeStatsType, int>();
				PlayerWeaponData data = GetWeaponData();
				UpgradeTreeData tree = null;
				if (data != null)
				{
					MainSingleton.UpgradeManager.upgradeTrees.TryGetValue(data.UpgradeTreeId ?? string.Empty, out tree);
				}
				WeaponNodeData sum = MainSingleton.UpgradeManager.GetSummaryUpgradeForNodes(tree != null ? tree.GetAllNodes() : new List<UpgradeTreeData.NodeData>());
				foreach (UpgradeTreeData.UpgradeStatsType type in System.Enum.GetValues(typeof(UpgradeTreeData.UpgradeStatsType)))
				{
					float value = data != null ? data.GetUpgradeGUIParamBase(type) : 0f;
					_guiParamMax[type] = Mathf.RoundToInt(value + sum.GetUpgradeGUIParamAdd(type));
				}
			}
			return _guiParamMax;
		}
	}

	public float GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType type)
	{
		PlayerWeaponData data = GetWeaponData();
		return data != null ? data.GetUpgradeGUIParam(type) : 0f;
	}

	public float GetUpgradeGUIParamWithUpgrade(UpgradeTreeData.UpgradeStatsType type, WeaponNodeData node)
	{
		return GetUpgradeGUIParam(type) + (node != null ? node.GetUpgradeGUIParamAdd(type) : 0f);
	}

	public bool CanBeBoughtByUnlockedRegions()
	{
		PlayerWeaponData data = GetWeaponData();
		return data == null || data.FirstRegionFromZero <= MainSingleton.LevelProgression.GetLastUnlockedRegion();
	}

	public bool IsPurchased()
	{
		PlayerWeaponData data = GetWeaponData();
		return data != null && data.Purchased;
	}

	public void OnEquipStateChanged()
	{
		onStateChange();
	}

	public override bool IsBought()
	{
		return IsPurchased();
	}

	public override bool IsEquipped()
	{
		PlayerWeaponData data = GetWeaponData();
		return data != null && data.Equiped;
	}

	public override bool CanBeBought()
	{
		return !IsBought();
	}

	public override bool CanBeEquipped()
	{
		return IsBought() && !IsEquipped();
	}

	public override bool CanBeUpgraded()
	{
		PlayerWeaponData data = GetWeaponData();
		return IsBought() && data != null && !string.IsNullOrEmpty(data.UpgradeTreeId);
	}

	public override void Give()
	{
		PlayerWeaponData data = GetWeaponData();
		if (data == null)
		{
			LogError("no weapon {0}", id);
			return;
		}
		data.Purchase(true);
		GameAnalytics.ReceiveItem(this);
		onStateChange();
	}

	public override void Equip()
	{
		PlayerWeaponData data = GetWeaponData();
		if (data != null && data.Purchased)
		{
			MainSingleton.PlayerData.SetWeaponDataForType(data.Type, data);
			onStateChange();
		}
	}

	public void PurchaseForSecondPrice()
	{
		if (!MainSingleton.PlayerData.IsEnoughMoney(currency2, price2))
		{
			GameObject shopScreenObject = Util.FindChildWithComponent<ShopScreen>(MainSingleton.NUI);
			ShopScreen shopScreen = shopScreenObject ? shopScreenObject.GetComponent<ShopScreen>() : null;
			MainSingleton.NUI.ShowNotEnoughMoney(shopScreen ? shopScreen.shopModelTexture : null, currency2, price2);
			return;
		}
		string region = RegionNumberForAnalytics.ToString();
		if (Utils.IsSoftCurrency(currency2))
		{
			MainSingleton.PlayerData.ReduceSoftCurrency(price2);
			GameAnalytics.SinkSC(price2, id, NameForAnalytics, ItemCategoryForAnalytics, region);
		}
		else if (Utils.IsHardCurrency(currency2))
		{
			MainSingleton.PlayerData.ReduceHardCurrency(price2);
			GameAnalytics.SinkHC(price2, id, NameForAnalytics, ItemCategoryForAnalytics, region);
		}
		else if (Utils.IsGemsCurrency(currency2))
		{
			MainSingleton.PlayerData.ReduceGemsCurrency(price2);
			GameAnalytics.SinkGC(price2, id, NameForAnalytics, ItemCategoryForAnalytics, region);
		}
		OnPurchase();
		StorageManagerCached.Flush();
	}

	public override string GetUpgradeTreeId()
	{
		PlayerWeaponData data = GetWeaponData();
		return data != null ? data.UpgradeTreeId : string.Empty;
	}

	public override string GetUpgradeTreeEntity()
	{
		PlayerWeaponData data = GetWeaponData();
		return data != null ? data.StringId : string.Empty;
	}

	public override string GetShopPrefabPath()
	{
		return "WeaponShopItemPlate";
	}

	public override ShopConfigItem Clone()
	{
		WeaponShopItem clone = new WeaponShopItem();
		Override(clone);
		return clone;
	}

	public override void Override(ShopConfigItem other)
	{
		base.Override(other);
		WeaponShopItem item = other as WeaponShopItem;
		OverrideValue(ref item.indirectPurchaseID, indirectPurchaseID);
		OverrideValue(ref item._goldenBorder, _goldenBorder);
	}

	public override string ItemCategoryForAnalytics
	{
		get { return "WEAPON"; }
	}
}
