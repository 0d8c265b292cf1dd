/*
 * Shop config entry, read from XML as energyItem, that grants energy. Purchase goes through the
 * IAP item whose RewardId matches this id, and Give applies the reward by logging analytics,
 * adding energy and notifying achievements.
 */
using System.Xml.Serialization;
using System.Linq;
using Zenmetor.Localization;
using UnityEngine;

[XmlType("energyItem")]
public class EnergyShopItem : ConsumableShopItem
{
    public override void Override( ShopConfigItem other )
    {
        base.Override( other );
    }

    public override ShopConfigItem Clone()
    {
        var other = new EnergyShopItem();
        Override( other );
        return other;
    }

    public override string name
    {
        // The name is the localized format string nameId filled with count.
        get { return Strings.GetStringFormat( nameId, count ); }
    }

    public override void Purchase()
    {
        // With no matching IAP item, Purchase does nothing; in debug builds, holding either Shift
        // key delivers the item without a purchase.
        var iap = MainSingleton.ShopData.ShopConfig.items.OfType<IAPShopItem>().FirstOrDefault( i => i.RewardId == id );
        if ( iap != null )
        {
            if ( Debug.isDebugBuild && ( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) )
            {
                //Debagging
                iap.Deliver();    
            }
            else
            {
                iap.Purchase();
            }
        }
    }

    public override void Give()
    {
        GameAnalytics.ReceiveItem( this );
        MainSingleton.PlayerData.AddEnergy( count, true );
        AchievementsManager.PurchaseEnergy();
    }

    public override int GetCountInPlayersInventory()
    {
        // The inventory count is the player's EnergyExtra value.
        return MainSingleton.PlayerData.EnergyExtra;
    }

	public override string ItemCategoryForAnalytics
	{
		get { return "ENERGY"; }
	}
}
