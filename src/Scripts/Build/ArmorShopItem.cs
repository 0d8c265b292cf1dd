/*
 * Shop entry for armor that reports itself as always bought and always equipped, so its buy and
 * equip checks come out false and its upgrade check comes out true. It has no name or description
 * text and cannot be given. Equip only raises onStateChange so that listeners can refresh.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("armorItem")]
public class ArmorShopItem : ConsumableShopItem
{
    public override string name
    {
        get
        {
            return string.Empty;
        }
    }

    public override void Override(ShopConfigItem other)
    {
        base.Override(other);
    }

    public override ShopConfigItem Clone()
    {
        var clone = new ArmorShopItem();
        Override(clone);
        return clone;
    }    

    public override string GetShopDescription()
    {
        return string.Empty;
    }

    public override void SetupShopPlate(BaseShopItemPlate plate_)
    {
        base.SetupShopPlate(plate_);
    }

    public override void Give()
    {
        // can't be given
    }

    public override void Equip()
    {
        onStateChange.Invoke();
    }

    private void OnArmorEquipStateChanged(string gameID_)
    {
        onStateChange.Invoke();
    }

    public bool IsPurchased()
    {
        // No Buy button for armors.
        bool result = true;

        return result;
    }

    public override bool IsEquipped()
    {
        // Equipped always.
        return true;
    }

    public override bool IsBought()
    {
        // No Buy button for armors.
        return true;
    }

    /// <summary>
    /// IsBought is fixed at true, so this always returns false.
    /// </summary>
    public override bool CanBeBought()
    {
        return !IsBought();
    }

    public override bool CanBeEquipped()
    {
        // Bought and equipped are both fixed at true, so this is always false.
        return IsBought() && !IsEquipped();
    }

    public override bool CanBeUpgraded()
    {
        // Reduces to IsBought(), which is always true, so upgrading is always allowed.
        return (IsBought() && true);
    }
}
