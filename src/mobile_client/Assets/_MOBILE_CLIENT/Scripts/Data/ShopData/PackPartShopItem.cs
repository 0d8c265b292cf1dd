/*
 * One reward inside a pack, read from XML as packPartItem and also exposed as an IReward. Reward
 * type, id and amount come from XML attributes; when they are absent the type defaults to WEAPON
 * and the amount to 1. Name and prefab are resolved by RewardHelper, and the parent pack is found
 * lazily by packId.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlTypeAttribute("packPartItem")]
public class PackPartShopItem : CommonShopItem, IReward
{   
    [XmlAttributeAttribute("packId")]
    public string packId;                    // id пака
    
    [XmlAttributeAttribute("rewardType")]
    public RewardType? rewardType;              // тип награды
    
    [XmlAttributeAttribute("rewardId")]
    public string rewardId;                     // id награды
    
    [XmlAttributeAttribute("rewardAmount")]
    public int? rewardAmount;                       // количество награды

    /// <summary>
    /// Writes this item's fields into other through OverrideValue, which Clone uses to fill a fresh
    /// copy. Other must be a PackPartShopItem, because the cast result is used without a check.
    /// </summary>
    public override void Override(ShopConfigItem other)
    {
        base.Override(other);
        PackPartShopItem item = other as PackPartShopItem;

        OverrideValue(ref item.rewardId, rewardId);
        OverrideValue(ref item.rewardType, rewardType);
	    OverrideValue(ref item.rewardAmount, rewardAmount);
        OverrideValue(ref item.packId, packId);
    }

    public override ShopConfigItem Clone()
    {
        PackPartShopItem copy = new PackPartShopItem();
        Override(copy);
        return copy;
    }

    private PackShopItem _parentPackShopItem;

    public PackShopItem ParentPackShopItem
    {
        get 
        {
            // The lookup runs only while nothing is cached and the singleton and its shop data
            // exist. A missing or non-pack result stays null, so later reads try the lookup again.
            if((_parentPackShopItem == null) &&
                (MainSingleton.Exists) &&
                (MainSingleton.ShopData != null))
            {
                // find parent pack shop item by parent id
                _parentPackShopItem = MainSingleton.ShopData.ShopConfig.FindItemById(packId) as PackShopItem;
            }
            return _parentPackShopItem;
        }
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

    #region IReward

    public float RewardWeight
    {
        get
        {
            return 1f; // we use constant weight for reward in pack, each reward has equal weight
        }
    }

    public RewardType RewardType
    {
        get
        {
            return rewardType ?? RewardType.WEAPON;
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
            return rewardAmount ?? 1;
        }
    }
    
    public int RewardAmount
    {
        get
        {
            return rewardAmount ?? 1;
        }
    }
    
    public int RewardOrder
    {
        get
        {
            // The order value is inherited from the base item; a part without one reports 1.
            return order ?? 1;
        }
    }
    
    public string ContainerId
    {
        get
        {
            return packId;
        }
    }
    
    #endregion

    private CommonShopItem _commonShopItem;

    public CommonShopItem CommonShopItem
	{
        get
        {
            // Resolution is delegated to RewardHelper, which is handed the _commonShopItem field
            // by ref.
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

    /// <summary>
    /// Stores the reward through RewardHelper, then raises onStateChange so listeners see the new
    /// state.
    /// </summary>
    public override void Give()
    {
        RewardHelper.SaveReward(this);
        onStateChange.Invoke();
    }

    public override void SetupShopPlate(BaseShopItemPlate plate_)
    {
        // вызываем базовый метод
        base.SetupShopPlate(plate_);
    }
    #region ICommonShopItem
    public override string ItemSourceForAnalytics
    {
        get
        {
            // Hard-currency rewards report no source; other rewards report their pack id here, and
            // "STORE" as the source type below.
            return (RewardType != RewardType.HC) ? packId : string.Empty;
        }
    }
    
    public override string ItemSourceTypeForAnalytics
    {
        get
        {
            return (RewardType != RewardType.HC) ? "STORE" : string.Empty;
        }
    }
	#endregion
}
