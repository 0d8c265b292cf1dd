/*
 * A shop pack read from XML as packItem, whose contents are the PackPartShopItem entries that
 * point at its id. Parts is built lazily from the shop config and cached until Override runs. The
 * weapon and consumable lists, the download and ownership checks, the description and Give all
 * walk that list. Give hands out each part and reloads the shop screen, while
 * PurchaseForSecondPrice charges the pack's second price.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Zenmetor.Localization;

[XmlTypeAttribute("packItem")]
public class PackShopItem : CommonShopItem
{
	[XmlAttributeAttribute("timerInMinutes")]
	public int? _timerInMinutes;

	public int? timerInMinutes
	{
		get
		{
			// A missing XML attribute reads as 0, so this getter never returns null despite its
			// nullable type.
			return _timerInMinutes ?? 0;
		}
	}

    public string description
    {
        get
        {
            if(string.IsNullOrEmpty(descriptionId))
                return string.Empty;
            else
                return Strings.GetString(descriptionId);
        }
    }

	[XmlAttributeAttribute("saleDescription")]
	public string saleDescription;
	
	[XmlAttributeAttribute("imagePos")]
	public string imagePos;
	
	[XmlAttributeAttribute("imageScale")]
	public string imageScale;
	
	[XmlAttributeAttribute("justOnStart")]
	public bool justOnStart;
	
	[XmlAttributeAttribute("descriptionId")]
	public string descriptionId;
	
	[XmlAttributeAttribute("totalPrice")]
	public int? totalPrice;
	
	[XmlAttributeAttribute("TOOrder")]
	public int? _TOOrder;
	
	public int TOOrder
	{
		get
		{
			return _TOOrder ?? 0;
		}
	}

    public override string GetShopPrefabPath()
    {
        return "WeaponShopItemPlate";
    }

    private List<PackPartShopItem> _parts;

    public override ShopConfigItem Clone()
    {
        PackShopItem copy = new PackShopItem();
        Override(copy);
        return copy;
    }

    /// <summary>
    /// Copies the XML fields into other through OverrideValue. Other must be a PackShopItem,
    /// because the cast result is used without a check.
    /// </summary>
    public override void Override(ShopConfigItem other)
    {
        base.Override(other);
        PackShopItem item = other as PackShopItem;

        OverrideValue(ref item._timerInMinutes, _timerInMinutes);
        OverrideValue(ref item.saleDescription, saleDescription);
        OverrideValue(ref item.imagePos, imagePos);
        OverrideValue(ref item.imageScale, imageScale);
        OverrideValue(ref item.descriptionId, descriptionId);
        OverrideValue(ref item.totalPrice, totalPrice);
        OverrideValue(ref item._TOOrder, _TOOrder);

        // Clears this instance's cached part list, so the next Parts read rebuilds it.
        _parts = null;
    }

    public List<PackPartShopItem> Parts   
    {
        get
        {
            // Built once from every PackPartShopItem in the config whose container matches this
            // pack's id. It returns null, and retries on the next read, while ShopConfig is null.
            // MainSingleton.ShopData itself must already exist.
            if(_parts == null && MainSingleton.ShopData.ShopConfig != null)
            {
                var packParts = MainSingleton.ShopData.ShopConfig.GetItemsByType<PackPartShopItem>();
                _parts = RewardHelper.GetRewardsForContainer(packParts, id, false);
            }
            return _parts;
        }
    }

    public List<WeaponShopItem> GetWeaponsList()
    {
        List<WeaponShopItem> weaponsList = new List<WeaponShopItem>();

        if(Parts != null)
        {
            for(int i = 0;i < Parts.Count;i++)
            {
                // A weapon part whose shop item is not a WeaponShopItem adds a null entry.
                if(Parts[i].RewardType == RewardType.WEAPON)
                    weaponsList.Add(Parts[i].CommonShopItem as WeaponShopItem);
            }
        }

        return weaponsList;
    }

    public List<PackPartShopItem> GetConsumablesList()
    {
        List<PackPartShopItem> consumablesList = new List<PackPartShopItem>();

        if(Parts != null)
        {
            for(int i = 0;i < Parts.Count;i++)
            {
                if(Parts[i].RewardType == RewardType.CONSUMABLE)
                    consumablesList.Add(Parts[i]);
            }
        }

        return consumablesList;
    }

    #region CommonShopItem
    /// <summary>
    /// Sends the receive event, then completes the TAPS_PRICE tutorial step if the main tutorial is
    /// unfinished and the last recorded step is the one before it. Next it gives every part with
    /// its pack id and the STORE source, and finally reloads the shop screen.
    /// </summary>
    public override void Give()
    {
        GameAnalytics.ReceiveItem(this);

        if (!TutorialRoot.IsMainCompleted() && GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TAPS_PRICE")){
            GameAnalytics.TutorialStepCompleted("TAPS_PRICE");
        }
        
        if(Parts != null)
        {
            for(int i = 0;i < Parts.Count;i++)
            {
                Parts[i].Give(Parts[i].packId, "STORE");
            }
        }
		
		MainSingleton.NUI.ReloadShopScreen();
    }

    public override void SetupShopPlate(BaseShopItemPlate plate_)
    {
        // вызываем базовый метод
        base.SetupShopPlate(plate_);
    }

    #endregion

    public bool IsOnSpecialActive()
    {
        return false;
    }

    public override bool IsOnSale()
    {
        // IsOnSpecialActive always returns false, so this equals the base result.
        return IsOnSpecialActive() || base.IsOnSale();
    }

    /// <summary>
    /// True unless some weapon part's weapon data reports that its packs are not ready. Non-weapon
    /// parts, unresolved weapons and a null or empty part list all count as ready.
    /// </summary>
    public bool IsDownloaded()
    {
        if(Parts != null)
        {
            for(int i = 0; i < Parts.Count; i++)
            {
                if(Parts[i].RewardType == RewardType.WEAPON)
                {
                    WeaponShopItem weaponItem = Parts[i].CommonShopItem as WeaponShopItem;
                    if(weaponItem == null)
                        continue;

                    PlayerWeaponData playerWeaponData = weaponItem.GetWeaponData();

                    bool arePacksReady = playerWeaponData.ArePacksReady(); 

                    if(!arePacksReady)
                        return false;
                }
            }
        }

        return true;
    }
    
    /// <summary>
    /// True when every resolvable weapon part is purchased; a pack with no weapon parts, or only
    /// unresolved ones, counts as purchased.
    /// </summary>
    public bool IsPurchased()
    {
        bool purchased = true;

        if(Parts != null)
        {
            for(int i = 0; i < Parts.Count; i++)
            {
                if(Parts[i].RewardType == RewardType.WEAPON)
                {
                    WeaponShopItem weapon = Parts[i].CommonShopItem as WeaponShopItem;
                    if(weapon != null && !weapon.IsPurchased())
                    {
                        purchased = false;
                        break;
                    }
                }
            }
        }

        return purchased;
    }

	public override void Check()
    {
    }

    /// <summary>
    /// Each part name is followed by a newline, so parts A and B give A, newline, B, newline.
    /// </summary>
    public override string GetShopDescription()
    {
        if(Parts == null)
            return string.Empty;

        string description = string.Empty;
        foreach(PackPartShopItem item in Parts)
        {
            description += item.name;
            description += "\n";
        }
        return description;
    }

    /// <summary>
    /// Charges price2 in currency2 only after IsEnoughMoney passes, deducting from the matching
    /// balance and logging a sink event with the pack's analytics name, category and region.
    /// Otherwise the not-enough-money popup is shown and OnPurchase is not called.
    /// </summary>
    public void PurchaseForSecondPrice()
    {
        bool purchased = false;

        if(MainSingleton.PlayerData.IsEnoughMoney(this.currency2, this.price2))
        {
            purchased = true;

            // set value for analytics
            string analyticsItemId = this.NameForAnalytics;
            string analyticsItemType = this.ItemCategoryForAnalytics;
            string analyticsItemRegion = this.RegionNumberForAnalytics.ToString();
            
            if(Utils.IsSoftCurrency(this.currency2))
            {
                MainSingleton.PlayerData.ReduceSoftCurrency(this.price2);
                GameAnalytics.SinkSC(this.price2, this.id, analyticsItemId, analyticsItemType, analyticsItemRegion);
            }
            else if(Utils.IsHardCurrency(this.currency2))
            {
                MainSingleton.PlayerData.ReduceHardCurrency(this.price2);
                GameAnalytics.SinkHC(this.price2, this.id, analyticsItemId, analyticsItemType, analyticsItemRegion);
            }
            else if(Utils.IsGemsCurrency(this.currency2))
            {
                MainSingleton.PlayerData.ReduceGemsCurrency(this.price2);
                GameAnalytics.SinkGC(this.price2, this.id, analyticsItemId, analyticsItemType, analyticsItemRegion);
            }
        }

        if(!purchased)
        {
            MainSingleton.NUI.ShowNotEnoughMoney(null, this.currency2, this.price2);
        }
        else
        {
            this.OnPurchase();
        }
    }

    public override string ItemCategoryForAnalytics
    {
        get
        {
            return "PACK";
        }
    }
}
