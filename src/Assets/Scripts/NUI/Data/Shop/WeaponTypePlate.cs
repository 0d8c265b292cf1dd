/*
 * Header plate for a group of shop items, showing an icon, a colored name, the number of items on
 * sale and the timer of the timed sale that ends soonest. Init(ShopConfigGroup) scans the group
 * for these values, and Update passes the chosen item and widgets to
 * CommonShopItem.UpdateTimerAndCounter every frame. SetWidth and SetItemId lay out and label the
 * plate, and clicks report a null item.
 */
using Zenmetor.Localization;
using UnityEngine;

public class WeaponTypePlate : BaseShopItemPlate
{
    public UISprite typeIcon;
    public UISprite lineLeft;
    public UISprite lineRight;
    public UISprite glow;
    public UITexture glowBack;
    
	public UILabel nameLabel;

    private Transform _saleCountRoot;
    private UILabel _saleCountLabel;

    private Transform _saleTimerRoot;
    private UILabel _saleTimerLabel;

    private CommonShopItem _saleWithTimerItem;

    private string _itemId = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        
        // The handler passes null because a group header has no single item.
        GetComponent<UIBaseButton>().onClick += delegate()
        {
            if (onClick != null)
            {
                onClick(null);
            }
        };

        GetComponent(ref _saleCountRoot, "SaleCount");
        GetComponent(ref _saleCountLabel, "SaleCount/Label");
        GetComponent(ref _saleTimerRoot, "SaleTimer");
        GetComponent(ref _saleTimerLabel, "SaleTimer/Label");
    }

    private void Update()
    {
        CommonShopItem.UpdateTimerAndCounter(_saleWithTimerItem, _saleTimerRoot, _saleCountRoot, _saleTimerLabel);
    }

    public void Init(ShopConfigGroup scGroup)
    {
        _saleWithTimerItem = null;
        long saleTimeLeft = 0;

        if (scGroup != null && scGroup.rawItemRefs != null)
        {
            int itemsOnSale = 0;
            foreach (ShopConfigGroup.Reference itemReference in scGroup.rawItemRefs)
            {
                var item = itemReference.item as CommonShopItem;
                if (item != null && item.IsOnSale())
                {
                    // Owned items are not counted: bought packs and bought weapons are skipped.
                    if ((!(item is PackShopItem) || !(item as PackShopItem).IsPurchased()) &&
                        (!(item is WeaponShopItem) || !(item as WeaponShopItem).IsBought()))
                    {
                        ++itemsOnSale;

                        if (item.isSaleWithTimer)
                        {
                            long currSaleTimeLeft = item.GetSaleTimeLeft();
                            // The first timed item is taken whatever its time; a later one
                            // replaces it only with a positive, smaller time, so times 300, 120
                            // and 0 end with 120.
                            if (_saleWithTimerItem == null || (_saleWithTimerItem != null && currSaleTimeLeft > 0 && currSaleTimeLeft < saleTimeLeft))
                            {
                                _saleWithTimerItem = item;
                                saleTimeLeft = currSaleTimeLeft;
                            }
                        }
                    }
                }
            }

            // The count label is written even when it is zero, but its root is hidden then.
            _saleTimerRoot.gameObject.SetActive(_saleWithTimerItem != null);
            _saleCountRoot.gameObject.SetActive(itemsOnSale > 0);
            _saleCountLabel.text = itemsOnSale.ToString();
        }
        else
        {
            _saleTimerRoot.gameObject.SetActive(false);
            _saleCountRoot.gameObject.SetActive(false);
        }
    }
    

    /// <summary>
    /// Left empty; this plate is set up through the group overload.
    /// </summary>
    public override void Init(BaseShopItem item)
    {
    }

    public void SetWidth(float width)
    {
        // The lines sit half the width to each side, so width 200 puts them at -100 and 100; the
        // collider takes the new width and keeps its height and depth.
        Util.SetLocalX(lineLeft.cachedTransform, -width / 2);
        Util.SetLocalX(lineRight.cachedTransform, width / 2);
        UIUtil.SetWidth(glow, width);
        UIUtil.SetHeight(glowBack, width);
        _collider.size = new Vector3(width, _collider.size.y, _collider.size.z);
    }

	public void SetItemId( string itemId, string nameId, string color )
	{
        _itemId = itemId;
		// The icon shows only when the atlas has a sprite named itemId; with no atlas it stays
		// hidden.
		int id = typeIcon.atlas != null ? typeIcon.atlas.spriteList.FindIndex( sprite => sprite.name == itemId ) : -1;
		typeIcon.gameObject.SetActive( id != -1 );
        typeIcon.spriteName = itemId;
        UIUtil.ResizeToSpriteSize( typeIcon, 1.5f );
		// The color string goes in brackets before the localized name, as an NGUI color tag.
		nameLabel.text = "[" + color + "]" + Strings.GetString( nameId );
	}

    public string GetItemId()
    {
        return _itemId;
    }
}
