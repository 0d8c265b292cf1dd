/*
 * Shop plate for a suit piece, built on CommonShopItemPlate. Init stores the suit-typed item
 * before calling the base, so the overridden RefreshState that the base Init triggers already sees
 * it. It then attaches a RegionFlagLoaderEx that loads the suit flag onto the region background.
 * RefreshState runs the base version and then sets the power and status widgets from the suit's
 * attributes and status.
 */
using Zenmetor.Localization;
using UnityEngine;


public class SuitShopItemPlate : CommonShopItemPlate
{
    /// <summary>
    /// Hides the base item property; Init sets both, this one as a SuitShopItem.
    /// </summary>
    public SuitShopItem item { get; private set; }

    private UILabel _power2;
    public UILabel power2
    {
        get { return _power2; }
    }

    protected override void Awake()
    {
        base.Awake();
        
        GetComponent(ref _power2, "Panel2/Power2");
    }

    private void OnDestroy()
    {
                
    }

    public override void Init(BaseShopItem item_)
    {
        item = item_ as SuitShopItem;

        base.Init(item_);

        // Each Init adds a new RegionFlagLoaderEx, which removes itself once the texture is
        // applied.
        regionBackground.gameObject.AddComponent<RegionFlagLoaderEx>().Init(item.SuitFlag, RegionFlagLoaderEx.ImageMode.Normal);
        regionBackground.gameObject.SetActive(true);
    }

    protected override void RefreshState()
    {
        base.RefreshState();
        regionBackground.gameObject.SetActive(true);
        if (item != null)
        {
            power.gameObject.SetActive(false);
            power2.gameObject.SetActive(false);
            powerIcon.gameObject.SetActive(false);
            // Attribute slot 0 fills power and slot 1 fills power2; the shared icon shows if
            // either slot has an attribute, and all three stay hidden for a piece with none.
            if (item.GetSuitPieceAttributeType(0) != SuitAttributeType.NONE)
            {
                power.gameObject.SetActive(true);
                powerIcon.gameObject.SetActive(true);
                power.text = item.GetSuitPieceAttributeDesc(0);
            }
            if (item.GetSuitPieceAttributeType(1) != SuitAttributeType.NONE)
            {
                power2.gameObject.SetActive(true);
                powerIcon.gameObject.SetActive(true);
                power2.text = item.GetSuitPieceAttributeDesc(1);
            }
            // The order of precedence is equipped, then owned, then badge; unlike the base,
            // outfits are included.
            if (item.IsEquipped())
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = Util.ColorFromBytes(96, 171, 228, 225);
                status.text = Strings.GetString("EQUIPPED");
            }
            else if (item.IsBought())
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = Util.ColorFromBytes(235, 208, 129, 225);
                status.text = Strings.GetString("OWNED");
            }
            else if (item.hasBadge)
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = item.badgeColor;
                status.text = Strings.GetString(item.badge);
            }
            else
            {
                statusBackground.color = Color.white;
                statusBackground.gameObject.SetActive(false);
                status.text = string.Empty;
            }
        }
    }
}
