/*
 * XML-configured consumable shop entry for energy drinks. The nullable seconds and swayScalar
 * attributes let a config entry leave them unset. Clone copies them into a fresh instance through
 * Override. Give records analytics, then adds count drinks built from those two values to the
 * player's data.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("energyDrinkItem")]
public class EnergyDrinkShopItem : ConsumableShopItem
{
    [XmlAttribute("seconds")]
    public float? seconds;
    [XmlAttribute("swayScalar")]
    public float? swayScalar;

    public override PlayerData.AmountType AmountType
    {
        get
        {
            return PlayerData.AmountType.ENERGY_DRINK;
        }
    }

    public override void Override(ShopConfigItem other)
    {
        base.Override(other);

        // The other item must be an EnergyDrinkShopItem, which Clone supplies; OverrideValue takes
        // the target field by ref and this item's value.
        var item = other as EnergyDrinkShopItem;
        OverrideValue(ref item.seconds, this.seconds);
        OverrideValue(ref item.swayScalar, this.swayScalar);
    }

    public override ShopConfigItem Clone()
    {
        var clone = new EnergyDrinkShopItem();
        Override(clone);
        return clone;
    }

    public override string name
    {
        get
        {
            return Zenmetor.Localization.Strings.GetStringFormat(nameId, count);
        }
    }

    public override void Give()
    {
        GameAnalytics.ReceiveItem(this);
        // .Value needs both attributes to be set; an unset one throws InvalidOperationException
        // here.
        MainSingleton.PlayerData.ChangeEnergyDrinkCount(new PowerupEnergyDrink(swayScalar.Value, seconds.Value), count); 
    }

    public override int GetCountInPlayersInventory()
    {
        return MainSingleton.PlayerData.EnergyDrinkAmount;
    }
}
