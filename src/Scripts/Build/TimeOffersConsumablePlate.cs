/*
 * Plate showing a consumable's picture and its total quantity in a timed offer.
 */
using UnityEngine;

public class TimeOffersConsumablePlate : NUIElement
{
    private UILabel _name;
    private ShopItemImage _shopItemImage;

    void Awake()
    {
        GetComponent(ref _name, "Panel1/Name");
        GetComponent(ref _shopItemImage, "Panel2/ShopItemImage");
    }

    public void Init(ConsumableShopItem item, int amount)
    {
        // Shows the total unit count: amount 3 of an item with count 5 gives X15.
        _name.text = "\nX" + (amount * item.count).ToString();        
        _shopItemImage.Init(item, 0.25f, false, false, false);
    }
}
