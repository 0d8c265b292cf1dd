/*
 * Describes one armor shop entry, loaded from XML, that is either a single piece (helmet, head,
 * chest, legs) or a whole outfit that its pieces point to through outfitId. Optional XML values
 * sit in nullable fields and are read through properties that fill in defaults, and Override
 * copies them field by field into another item, which is also how Clone builds its copy. Ownership
 * comes from PlayerData; Give and Equip put the item in the matching equipped slot, while for an
 * outfit they instead run on every piece whose outfitId is this item's id. An outfit's sale state
 * follows its best-discounted piece, and pack readiness and the flag lookup are cached on the
 * instance.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using Zenmetor.Localization;

using UnityEngine;

[XmlType("suitItem")]
public class SuitShopItem : CommonShopItem
{
	/// <summary>
	/// Filled by GetDependancies on its first call and reused afterwards.
	/// </summary>
	[NonSerialized]
	private IList<string> _cachedDependancies;
	
	/// <summary>
	/// Stays false until the packs are found loaded; after that ArePacksReady returns true without
	/// asking the provider again, while a false result is rechecked on every call.
	/// </summary>
	[NonSerialized]
	private bool _cachedArePacksReady;
	
	[XmlAttribute("outfitId")]
	public string outfitId;
	
	[XmlAttribute("descriptionId")]
	public string descriptionId;
	
	/// <summary>
	/// Kept nullable so an unset value can be told apart from a set one; readers go through
	/// pieceType, which turns null into OUTFIT.
	/// </summary>
	[XmlAttribute("pieceType")]
	public SuitPieceType? _pieceType = null;
	
	[XmlAttribute("modelPath")]
	public string modelPath;
	
	[XmlAttribute("iconPath")]
	public string iconPath;
	
	/// <summary>
	/// When unset, the attributeType properties read as DAMAGE_BONUS and the attributeValue
	/// properties read as 0.
	/// </summary>
	[XmlAttribute("attributeType1")]
	public SuitAttributeType? _attributeType1 = null;
	
	[XmlAttribute("attributeValue1")]
	public int? _attributeValue1 = null;
	
	[XmlAttribute("attributeType2")]
	public SuitAttributeType? _attributeType2 = null;
	
	[XmlAttribute("attributeValue2")]
	public int? _attributeValue2 = null;
	
	[XmlAttribute("flagId")]
	public string flagId;
	
	/// <summary>
	/// The same string is read three ways below: as a shop item id, as a comma-separated list of
	/// heroic mission ids, and as a CVA item id.
	/// </summary>
	[XmlAttribute("indirectPurchaseID")]
	public string indirectPurchaseID;
	/// <summary>
	/// Cache for the SuitFlag property, filled on the first successful lookup.
	/// </summary>
	[NonSerialized]
	private SuitFlag _suitFlag = null;
	
	// constructors
	
	public SuitShopItem()
	{
	}

    public IList<string> GetDependancies()
    {
        // Only a null cache triggers a lookup, so a null result from the provider is looked up
        // again on the next call.
        if (_cachedDependancies == null)
        {
		    _cachedDependancies = AssetBundlePacksProvider.GetAllPacksForEntity(id);
        }

		return _cachedDependancies;
	}
	
	public bool ArePacksReady()
	{
		// An item with no model has no packs to load, so it counts as ready.
		if (string.IsNullOrEmpty(modelPath))
		{
			return true;
		}
		
		if (!_cachedArePacksReady)
		{
			IList<string> dependencies = GetDependancies();
			// The pack names of this item's id are turned into URLs, and the provider reports
			// whether every one of them is already loaded.
			_cachedArePacksReady = AssetBundlePacksProvider.ArePacksAlreadyLoaded(AssetBundlePacksProvider.GetPackUrlsForPacks(dependencies));
		}

		return _cachedArePacksReady;
	}
	
	// properties
	
	public SuitPieceType pieceType
	{
		get
		{
			// An item whose XML gives no pieceType is treated as a whole outfit.
			return _pieceType ?? SuitPieceType.OUTFIT;
		}
	}
	
	public SuitAttributeType attributeType1
	{
		get
		{
			return _attributeType1 ?? SuitAttributeType.DAMAGE_BONUS;
		}
	}
	
	public int attributeValue1
	{
		get
		{
			return (_attributeValue1 ?? 0);
		}
	}
	
	public SuitAttributeType attributeType2
	{
		get
		{
			return _attributeType2 ?? SuitAttributeType.DAMAGE_BONUS;
		}
	}
	
	public int attributeValue2
	{
		get
		{
			return (_attributeValue2 ?? 0);
		}
	}

	[XmlIgnore]
	public ShopConfigItem indirectPurchaseItem
	{
		get
		{
			// Looks the whole indirectPurchaseID up as a shop item id.
			return MainSingleton.ShopData.ShopConfig.FindItemById(indirectPurchaseID);
		}
	}

	[XmlIgnore]
	public List<string> indirectPurchaseHeroicMissionIDs
	{
		get
		{
			List<string> missionIDs = new List<string>();
			
			// Each comma-separated part is trimmed, so "m1, m2" yields "m1" and "m2"; the list is
			// rebuilt on every read.
			string[] candidates = Util.Split(indirectPurchaseID, ",");
			foreach (string candidate in candidates)
			{
				missionIDs.Add(candidate.Trim());
			}
			
			return missionIDs;
		}
	}
	
	[XmlIgnore]
	public int indirectPurchaseHeroicEventRegion
	{
		get
		{
			// -1 means no heroic region among 0 to 99 holds any of the listed missions.
			int region = -1;
			
			for (int r = 0; r <= 99; r++)
			{
				var heroicRegion = MainSingleton.LevelProgression.GetHeroicEvent(r);
				if (heroicRegion != null)
				{
					foreach(var missionId in heroicRegion.MissionsList)
					{
						if (indirectPurchaseHeroicMissionIDs.Contains(missionId))
						{
							region = r;
							// This break leaves only the mission loop; the region loop goes on, so
							// when several regions match, the highest-numbered one is returned.
							break;
						}
					}
				}
			}
			
			return region;
		}
	}
	
	[XmlIgnore]
	public CVAData indirectPurchaseCVA
	{
		get
		{
			// Linear search by id; null when no CVA item has that id.
			int index = CVAHelper.Config.items.FindIndex(delegate(CVAData item){ return item.id == indirectPurchaseID; });
			return index != -1 ? CVAHelper.Config.items[index] : null;
		}
	}

	public override string GetShopPrefabPath()
	{
		return "SuitShopItemPlate";
	}
	
	// CommonShopItem implementation
	
	public override string name
	{
		get
		{	
			// The display name is the localized string for nameId.
			return Strings.GetString(nameId);
		}
	}
	
	public override void Override(ShopConfigItem other)
	{
		// The base fields are copied first, then the suit fields below; the target must be a
		// SuitShopItem, since the cast result is used directly.
		base.Override(other);
		
		SuitShopItem otherSuit = other as SuitShopItem;
		
		BaseShopItem.OverrideValue(ref otherSuit.outfitId, outfitId);
		BaseShopItem.OverrideValue(ref otherSuit.descriptionId, descriptionId);
		BaseShopItem.OverrideValue(ref otherSuit.modelPath, modelPath);
		BaseShopItem.OverrideValue(ref otherSuit.iconPath, iconPath);
		
		BaseShopItem.OverrideValue(ref otherSuit._pieceType, _pieceType);
		BaseShopItem.OverrideValue(ref otherSuit._attributeType1, _attributeType1);
		BaseShopItem.OverrideValue(ref otherSuit._attributeValue1, _attributeValue1);
		BaseShopItem.OverrideValue(ref otherSuit._attributeType2, _attributeType2);
		BaseShopItem.OverrideValue(ref otherSuit._attributeValue2, _attributeValue2);
		BaseShopItem.OverrideValue(ref otherSuit.flagId, flagId);
		BaseShopItem.OverrideValue(ref otherSuit.indirectPurchaseID, indirectPurchaseID);
	}
	
	public override ShopConfigItem Clone()
	{
		ShopConfigItem clonedObj = new SuitShopItem();
		// Clone relies on Override to move every field, so a new field must be added to Override
		// as well to survive cloning.
		Override(clonedObj);
		
		return clonedObj;
	}

	public override bool readyToShow
	{
		get
		{
			// An owned item is always shown; otherwise the base rules decide.
			return IsBought() ? true : base.readyToShow;
		}
	}
	
	public override void Give()
	{
		SuitShopItem oldEquipped = null;
		
		// Each piece type writes this item into its own PlayerData slot and remembers the item it
		// replaces so both plates can be refreshed.
		switch (pieceType)
		{
		case SuitPieceType.HELMET:
			
			oldEquipped = MainSingleton.PlayerData.EquippedHelmet;
			MainSingleton.PlayerData.EquippedHelmet = this;
			
			break;
			
		case SuitPieceType.HEAD:
			
			oldEquipped = MainSingleton.PlayerData.EquippedHead;
			MainSingleton.PlayerData.EquippedHead = this;
			
			break;
			
		case SuitPieceType.CHEST:
			
			oldEquipped = MainSingleton.PlayerData.EquippedChest;
			MainSingleton.PlayerData.EquippedChest = this;
			
			break;
			
		case SuitPieceType.LEGS:
			
			oldEquipped = MainSingleton.PlayerData.EquippedLegs;
			MainSingleton.PlayerData.EquippedLegs = this;
			
			break;
			
		case SuitPieceType.OUTFIT:
			
			oldEquipped = MainSingleton.PlayerData.EquippedOutfit;
			
			// An outfit is given by giving every piece that names this outfit as its outfitId;
			// each of those calls runs the piece branch and its analytics.
			foreach (SuitShopItem item in MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>())
			{
				if (item.pieceType != SuitPieceType.OUTFIT && item.outfitId == this.id)
				{
					item.Give();
				}
			}
			
			break;
		}
		
		// Receipt analytics are sent for pieces only; when this piece completes its outfit, the
		// outfit itself is also reported as received.
		if (pieceType != SuitPieceType.OUTFIT)
		{
			GameAnalytics.ReceiveItem(this);
			if (MainSingleton.PlayerData.IsOutfitComplete(this))
			{
				SuitShopItem outfit = MainSingleton.ShopData.ShopConfig.FindItemById(outfitId) as SuitShopItem;
				if (outfit != null)
				{
					GameAnalytics.ReceiveItem(outfit);
				}
			}
			
		}
		
		// Both the new item and the one it replaced raise their state-change event so their shop
		// plates update.
		RefreshState();
		if (oldEquipped != null)
		{
			oldEquipped.RefreshState();
		}
		
		// The full-armor achievement fires whenever the parent outfit counts as purchased,
		// including on repeat gives.
		SuitShopItem outfitItem = MainSingleton.ShopData.ShopConfig.FindItemById(outfitId) as SuitShopItem;
		
		if (outfitItem != null 
			&& outfitItem.IsPurchased())
		{
			AchievementsManager.CollectFullArmor();
		}
	}

	public override string GetShopDescription()
	{
		return Strings.GetString(descriptionId);
	}

	public override void Equip()
	{
		// Nothing happens for an item the player does not own; for an outfit, each piece's own
		// Equip repeats this check, so unowned pieces are skipped.
		if (MainSingleton.PlayerData.IsOwned(this))
		{
			SuitShopItem oldEquipped = null;
						
			switch (pieceType)
			{
			case SuitPieceType.HELMET:
				
				oldEquipped = MainSingleton.PlayerData.EquippedHelmet;
				MainSingleton.PlayerData.EquippedHelmet = this;
				
				break;
				
			case SuitPieceType.HEAD:
				
				oldEquipped = MainSingleton.PlayerData.EquippedHead;
				MainSingleton.PlayerData.EquippedHead = this;
				
				break;
				
			case SuitPieceType.CHEST:
				
				oldEquipped = MainSingleton.PlayerData.EquippedChest;
				MainSingleton.PlayerData.EquippedChest = this;
				
				break;
				
			case SuitPieceType.LEGS:
				
				oldEquipped = MainSingleton.PlayerData.EquippedLegs;
				MainSingleton.PlayerData.EquippedLegs = this;
				
				break;
				
			case SuitPieceType.OUTFIT:
				
				oldEquipped = MainSingleton.PlayerData.EquippedOutfit;
				
				foreach (SuitShopItem item in MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>())
				{
					if (item.pieceType != SuitPieceType.OUTFIT && item.outfitId == id)
					{
						item.Equip();
					}
				}
				
				break;
			}
			
			RefreshState();
			
			if (oldEquipped != null)
			{
				oldEquipped.RefreshState();
			}
		}
	}
	
	public void OnEquipStateChanged()
	{
		onStateChange();
	}
	
	/// <summary>
	/// Virtual so subclasses can change what counts as purchased; by default it is the same as
	/// ownership.
	/// </summary>
	public virtual bool IsPurchased()
	{
		return IsBought();
	}
	
	public override bool IsEquipped()
	{
		// Items are compared by id, not by reference, so another instance with the same id counts
		// as equipped; only the outfit slot is allowed to be empty here.
		switch (pieceType)
		{
		case SuitPieceType.HELMET:
			
			return MainSingleton.PlayerData.EquippedHelmet.id == this.id;
			
		case SuitPieceType.HEAD:
			
			return MainSingleton.PlayerData.EquippedHead.id == this.id;
			
		case SuitPieceType.CHEST:
			
			return MainSingleton.PlayerData.EquippedChest.id == this.id;
			
		case SuitPieceType.LEGS:
			
			return MainSingleton.PlayerData.EquippedLegs.id == this.id;
			
		case SuitPieceType.OUTFIT:
			
			return MainSingleton.PlayerData.EquippedOutfit != null ? MainSingleton.PlayerData.EquippedOutfit.id == this.id : false;
			
		default:
			return false;
		}
	}
	
	public override bool IsBought()
	{	
		return MainSingleton.PlayerData.IsOwned(this);
	}
	
	public override bool CanBeBought()
	{
		return !IsBought();
	}
	
	public override bool CanBeEquipped()
	{
		// Only owned items that are not already worn can be equipped.
		return IsBought() && !IsEquipped();
	}
	
	public override bool CanBeUpgraded()
	{
		return false;
	}

	public void PurchaseForSecondPrice()
	{
		bool enoughCurrency = false;
		
		// The second price pairs currency2 with price2; the matching currency kind is charged and
		// logged as a sink with the analytics name, category and region.
		if (MainSingleton.PlayerData.IsEnoughMoney(currency2, price2))
		{
			enoughCurrency = true;
			
			string itemName = this.NameForAnalytics;
			string itemCategory = this.ItemCategoryForAnalytics;
			string regionNumber = (this.RegionNumberForAnalytics).ToString();
			
			if (Utils.IsSoftCurrency(currency2))
			{
				MainSingleton.PlayerData.ReduceSoftCurrency(price2);
				
				GameAnalytics.SinkSC(price2, id, itemName, itemCategory, regionNumber);
			}
			else if (Utils.IsHardCurrency(currency2))
			{
				MainSingleton.PlayerData.ReduceHardCurrency(price2);
				
				GameAnalytics.SinkHC(price2, id, itemName, itemCategory, regionNumber);
			}
			else if (Utils.IsGemsCurrency(currency2))
			{
				MainSingleton.PlayerData.ReduceGemsCurrency(price2);
				
				GameAnalytics.SinkGC(price2, id, itemName, itemCategory, regionNumber);
			}
		}
		
		if (!enoughCurrency)
		{
			// The shop screen, if one is found under NUI, supplies its model texture to the
			// not-enough-money popup; without one the popup gets null.
			GameObject shopWithUpgrades = Util.FindChildWithComponent<ShopScreen>(MainSingleton.NUI);
			ShopScreen shopModelScreen = shopWithUpgrades ? shopWithUpgrades.GetComponent<ShopScreen>() : null;
			
			MainSingleton.NUI.ShowNotEnoughMoney(shopModelScreen ? shopModelScreen.shopModelTexture : null, currency2, price2);
		}
		else
		{
			// The purchase completes through the shared OnPurchase path only after the currency
			// was charged.
			OnPurchase();
		}
	}
	
	public override void RefreshState()
	{
		onStateChange();
	}
	
	public override void Check()
	{
	}
	
	public override void SetupShopPlate(BaseShopItemPlate plate_)
	{
		base.SetupShopPlate(plate_);
	}

	public static SuitShopItem GetBestSalePiece(SuitShopItem outfitItem)
	{
		// Only an outfit has pieces to rank, so null or any single piece gives null.
		if (outfitItem == null || (outfitItem != null && outfitItem.pieceType != SuitPieceType.OUTFIT))
		{
			return null;
		}
		
		SuitShopItem bestSalePiece = null;
		// The lambda reads bestSalePiece as the loop updates it, so each candidate is compared
		// with the best piece found so far.
		Func<SuitShopItem, bool> isTheBestPiece = (otherItem) => {
			
			if (bestSalePiece == null)
			{
				return true;
			}
			else
			{
				// A piece's discount is the larger of saleDiscount and saleDiscount2 over the
				// prices it has available, or 0 if neither is available.
				int theBestDiscount = 0;
				
				if (bestSalePiece.IsDefaultPriceAvailable())
				{
					theBestDiscount = Mathf.Max(theBestDiscount, bestSalePiece.saleDiscount);
				}
				
				if (bestSalePiece.IsSecondPriceAvailable())
				{
					theBestDiscount = Mathf.Max(theBestDiscount, bestSalePiece.saleDiscount2);
				}
				
				int otherPieceDiscount = 0;
				if (otherItem.IsDefaultPriceAvailable())
				{
					otherPieceDiscount = Mathf.Max(otherPieceDiscount, otherItem.saleDiscount);
				}
				
				if (otherItem.IsSecondPriceAvailable())
				{
					otherPieceDiscount = Mathf.Max(otherPieceDiscount, otherItem.saleDiscount2);
				}
				
				// A strict comparison keeps the earlier piece on ties: discounts 20, 35, 35 pick
				// the first piece with 35.
				return otherPieceDiscount > theBestDiscount;
			}
		};
		
		foreach (SuitShopItem item in MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>())
		{
			// Candidates must belong to this outfit, be a piece rather than an outfit, and be on
			// sale themselves.
			if (item.pieceType != SuitPieceType.OUTFIT &&
			item.outfitId == outfitItem.id && item.IsOnSale() && isTheBestPiece(item))
			{
				bestSalePiece = item;
			}
		}
		
		return bestSalePiece;
	}
	
	public override bool IsOnSale()
	{
		// An outfit shows as on sale when one of its pieces is; with no piece on sale it falls
		// back to the base check.
		if (pieceType == SuitPieceType.OUTFIT)
		{
			SuitShopItem bestSaledPiece = GetBestSalePiece(this);
			if (bestSaledPiece != null)
			{
				return bestSaledPiece.IsOnSale();
			}
		}
		
		return base.IsOnSale();
	}

	public SuitFlag SuitFlag
	{
		get
		{
			if (_suitFlag == null)
			{
				// The flag is searched for by flagId; a null result is not cached, so the search
				// repeats on each read until a match exists.
				_suitFlag = SuitFlagHelper.Config.items.Find(delegate(SuitFlag f){ return f.id == flagId; });
			}
			
			return _suitFlag;
		}
	}

	public SuitAttributeType GetSuitPieceAttributeType(int attributeId)
	{
		// 0 selects the first attribute; any other id selects the second.
		return attributeId == 0 ? attributeType1 : attributeType2;
	}
	
	public int GetSuitPieceAttributeValue(int attributeId)
	{
		return attributeId == 0 ? attributeValue1 : attributeValue2;
	}
	
	public string GetSuitPieceAttributeDesc(int attributeId)
	{
		// Each attribute type maps to a format string filled with its integer value, so
		// DAMAGE_REDUCTION with 15 gives the localized form of "ARMOR + 15%"; types without a case
		// give an empty string.
		switch (GetSuitPieceAttributeType(attributeId))
		{
		case SuitAttributeType.ENERGY_MAX:
			return Strings.GetStringFormat("MAX ENERGY + {0}", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.ENERGY_REGEN_PERIOD:
			return Strings.GetStringFormat("ENERGY REGENERATION - {0}", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.HEALTH_MAX:
			return Strings.GetStringFormat("MAX HEALTH + {0}", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.DAMAGE_REDUCTION:
			return Strings.GetStringFormat("ARMOR + {0}%", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.DAMAGE_BONUS:
			return Strings.GetStringFormat("DAMAGE + {0}%", GetSuitPieceAttributeValue(attributeId));

		case SuitAttributeType.DAMAGE_BONUS_1:
			return Strings.GetStringFormat("DAMAGE TO HUMANS + {0}%", GetSuitPieceAttributeValue(attributeId));

		case SuitAttributeType.DAMAGE_BONUS_2:
			return Strings.GetStringFormat("DAMAGE TO VEHICLES + {0}%", GetSuitPieceAttributeValue(attributeId));

		case SuitAttributeType.RATE_OF_FIRE_BONUS:
			return Strings.GetStringFormat("WEAPON RATE OF FIRE + {0}%", GetSuitPieceAttributeValue(attributeId));
		
		case SuitAttributeType.SC_BONUS:
			return Strings.GetStringFormat("WARCASH BONUS + {0}", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.HC_BONUS:
			return Strings.GetStringFormat("GOLD BONUS + {0}", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.GC_BONUS:
			return Strings.GetStringFormat("GEMS BONUS + {0}", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.GRENADE_DAMAGE:
			return Strings.GetStringFormat("GRENADE DAMAGE + {0}%", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.GRENADE_RADIUS:
			return Strings.GetStringFormat("GRENADE RADIUS + {0}", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.HEALTH_REGEN_RATE:
			return Strings.GetStringFormat("HEALTH REGENERATION + {0}", GetSuitPieceAttributeValue(attributeId));

		case SuitAttributeType.FLAMETHROWER_IMMOLATION_CHANCE:
			return Strings.GetStringFormat("FLAMETHROWER IMMOLATION CHANCE + {0}%", GetSuitPieceAttributeValue(attributeId));

		case SuitAttributeType.FLAMETHROWER_IMMOLATION_DURATION:
			return Strings.GetStringFormat("FLAMETHROWER IMMOLATION DURATION + {0}%", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.DAMAGE_REDUCTION_RIFLE:
			return Strings.GetStringFormat("RIFLE DAMAGE RESISTANCE + {0}%", GetSuitPieceAttributeValue(attributeId));

		case SuitAttributeType.DAMAGE_REDUCTION_MG:
			return Strings.GetStringFormat("MG DAMAGE RESISTANCE + {0}%", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.DAMAGE_REDUCTION_TANK:
			return Strings.GetStringFormat("TANK DAMAGE RESISTANCE + {0}%", GetSuitPieceAttributeValue(attributeId));
			
		case SuitAttributeType.DAMAGE_REDUCTION_GRENADE:
			return Strings.GetStringFormat("GRENADE DAMAGE RESISTANCE + {0}%", GetSuitPieceAttributeValue(attributeId));
		case SuitAttributeType.BAZOOKA_RADIUS:
			return Strings.GetStringFormat("BAZOOKA RADIUS + {0}", GetSuitPieceAttributeValue(attributeId));
		case SuitAttributeType.BAZOOKA_DAMAGE:
			return Strings.GetStringFormat("BAZOOKA DAMAGE + {0}%", GetSuitPieceAttributeValue(attributeId));
		case SuitAttributeType.SMG_ACCURACY:
			return Strings.GetStringFormat("SMG ACCURACY + {0}%", GetSuitPieceAttributeValue(attributeId));
		case SuitAttributeType.SMG_RECOIL:
			return Strings.GetStringFormat("SMG RECOIL - {0}%", GetSuitPieceAttributeValue(attributeId));
		case SuitAttributeType.RIFLE_ACCURACY:
			return Strings.GetStringFormat("RIFLE ACCURACY + {0}%", GetSuitPieceAttributeValue(attributeId));
		case SuitAttributeType.RIFLE_RECOIL:
			return Strings.GetStringFormat("RIFLE RECOIL - {0}%", GetSuitPieceAttributeValue(attributeId));
		case SuitAttributeType.TIMER_BONUS:
			return Strings.GetStringFormat("MISSION TIME BONUS + {0}%", GetSuitPieceAttributeValue(attributeId));
		default:
			return string.Empty;
		}
	}
	
	public override string ItemCategoryForAnalytics
	{
		get
		{
			// Every suit item, piece or outfit, is reported to analytics under the same category.
			return "ARMOR";
		}
	}
}
