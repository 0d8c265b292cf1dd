/*
 * Fills one shop item plate from a CommonShopItem and keeps it in step with that item. Awake looks
 * up the child widgets by path and hides the sale widgets. Init binds an item, subscribes
 * RefreshState to its onStateChange and draws it. RefreshState resets the power, region and status
 * widgets, fills them by item kind, lets the item adjust the plate through SetupShopPlate and then
 * raises onStateChange. Flag textures arrive through a RegionFlagLoader whose callback
 * OnDeactivate and OnDestroy detach, and subclasses override RefreshState and call the base first.
 */
using System.Collections;
using System.Collections.Generic;
using Zenmetor.Localization;
using UnityEngine;

public class CommonShopItemPlate : BaseShopItemPlate
{
    private UILabel _itemName;
    private UISprite _statusBackground;
    private UILabel _status;
    private UISprite _powerIcon;
    private UILabel _power;
    private UITexture _flagFrame;
    private UITexture _regionBackground;
    private UILabel _region;
    private UISprite _saleBadgeBackground;
    private UILabel _saleBadgeText;
    private Texture _defaultRegionTexture;    
    private Transform _saleTimerRoot;
    private UITexture _saleTimerBackground;
    private UILabel _saleTimerLabel;
    private RegionFlagLoader _flagLoader;
    
    /// <summary>
    /// Set by Init and cleared by OnDeactivate; RefreshState and the click handler read it, so it
    /// must hold a CommonShopItem while the plate is in use.
    /// </summary>
    public CommonShopItem item { get; private set; }

    public CommonShopItem commonItem
    {
        get { return item; }
    }
    public UILabel itemName
    {
        get { return _itemName; }
    }
    public UISprite statusBackground
    {
        get { return _statusBackground; }
    }
    public UILabel status 
    {
        get { return _status;  }
    }
    public UISprite powerIcon
    {
        get { return _powerIcon; }
    }
    public UILabel power
    {
        get { return _power; }
    }
    public UITexture flagFrame
    {
        get { return _flagFrame; }
    }
    public UITexture regionBackground
    {
        get { return _regionBackground; }         
    }
    public UILabel region
    {
        get { return _region; }
    }
    public UISprite saleBadgeBackground
    {
        get { return _saleBadgeBackground; }
    }
    public UILabel saleBadgeText
    {
        get { return _saleBadgeText; }
    }
    public Texture defaultRegionTexture
    {
        get { return _defaultRegionTexture; }
    }
    public Transform saleTimerRoot
    {
        get { return _saleTimerRoot; }
    }
    public UITexture saleTimerBackground
    {
        get { return _saleTimerBackground; }
    }
    public UILabel saleTimerLabel
    {
        get { return _saleTimerLabel; }
    }

    protected override void Awake()
    {
        base.Awake();

        GetComponent(ref _itemName, "Panel2/Name");
        GetComponent(ref _statusBackground, "Panel1/StatusBackground");
        GetComponent(ref _status, "Panel1/Status");
        GetComponent(ref _powerIcon, "Panel2/PowerIcon");
        GetComponent(ref _power, "Panel2/Power");
        GetComponent(ref _flagFrame, "Panel2/FlagFrame");
        GetComponent(ref _regionBackground, "Panel2/RegionBackground");
        GetComponent(ref _region, "Panel2/Region");
        GetComponent(ref _saleBadgeBackground, "Panel1/SaleBadgeBackground");
        GetComponent(ref _saleBadgeText, "Panel1/SaleBadgeText");
        GetComponent(ref _saleTimerRoot, "Panel1/SaleTimer");
        GetComponent(ref _saleTimerBackground, "Panel1/SaleTimer/Background");
        GetComponent(ref _saleTimerLabel, "Panel1/SaleTimer/Label");

        _saleBadgeBackground.gameObject.SetActive(false);
        _saleBadgeText.gameObject.SetActive(false);        
        _saleTimerRoot.gameObject.SetActive(false);
        // Captured before any flag load replaces regionBackground.mainTexture, so the original
        // texture stays reachable through defaultRegionTexture.
        _defaultRegionTexture = _regionBackground.mainTexture;

        // The handler reads item at click time, not when subscribed, so it reports whichever item
        // Init bound last.
        GetComponent<UIBaseButton>().onClick += delegate()
        {
            if (onClick != null)
            {
                onClick(item);
            }
        };
    }

    public override void Init( BaseShopItem item_ )
    {
        // Unsubscribing from the previous item first keeps its state changes from redrawing this
        // plate after it is rebound.
        if (item != null)
        {
            item.onStateChange -= RefreshState;
        }
        
        item = item_ as CommonShopItem;

        if (item is MysteryBoxShopItem)
        {
            _itemName.text = item.name;
            _saleBadgeBackground.gameObject.SetActive(item.hasBadge);
            _saleBadgeText.gameObject.SetActive(item.hasBadge);
            if (item.hasBadge)
            {
                _saleBadgeBackground.color = item.badgeColor;
                _saleBadgeText.text = item.badge;
            }
        }
        else if (item is ConsumableShopItem)
        {
            // A consumable shows its count on a second line: count 5 gives the name, a line break
            // and "X5".
            _itemName.text = item.name + "\nX" + (item as ConsumableShopItem).count;
        }
        else
        {
            _itemName.text = item.name;
        }

        item.onStateChange += RefreshState;
        // Init always leaves the plate unselected.
        selected = false;
        // The plate is drawn once here; later redraws come only through the item's onStateChange.
        RefreshState();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    public void SetRegion(int firstRegion, int lastRegion)
    {
        SetRegion(_region, firstRegion, lastRegion);
    }

	/// <summary>
	/// Region indices are zero-based and shown one-based: (0, 0) gives "R1" and (2, 4) gives
	/// "R3-5".
	/// </summary>
	public static void SetRegion(UILabel region,int firstRegion, int lastRegion)
	{
        if( firstRegion == lastRegion )
        {
            region.text = "R" + ( firstRegion + 1 );
        }
        else
        {
            region.text = "R" + ( firstRegion + 1 ) + "-" + ( lastRegion + 1 );
        }
	}

    protected override void OnDeactivate()
    {
        // Ends a running UpdateSaleTimer before the plate is released.
        StopAllCoroutines();
        RegionFlagLoader.UnHandleLoader(ref _flagLoader);

        if (item != null)
        {
            item.onStateChange -= RefreshState;
            item = null;
            // Clearing onClick means the next binding must set its own click handler.
            onClick = null;
        }
        base.OnDeactivate();
    }

    protected virtual void RefreshState()
    {
        // Shared widgets are reset first so nothing from the previously shown item survives; the
        // branches below and subclass overrides switch back on only what applies.
        power.text = string.Empty;
        region.text = string.Empty;

        powerIcon.gameObject.SetActive(false);
        regionBackground.gameObject.SetActive(false);
        flagFrame.gameObject.SetActive(false);

        // Here the badge is a localization key passed to Strings.GetString, while Init shows a
        // mystery box badge as is.
        if (item.hasBadge)
        {
            statusBackground.gameObject.SetActive(true);
            statusBackground.color = item.badgeColor;
            status.text = Strings.GetString(item.badge);
        }
        else
        {
            statusBackground.gameObject.SetActive(false);
            status.text = string.Empty;
        }
        if (item is SuitShopItem)
        {
            // Suit outfits are kept out of these labels; the order of precedence is equipped, then
            // owned, then badge, then nothing.
            if (item.IsEquipped() && (item as SuitShopItem).pieceType != SuitPieceType.OUTFIT)
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = Util.ColorFromBytes(96, 171, 228, 225);
                status.text = Strings.GetString("EQUIPPED");
            }
            else if (item.IsBought() && (item as SuitShopItem).pieceType != SuitPieceType.OUTFIT)
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = Util.ColorFromBytes(235, 208, 129, 225);
                status.text = Strings.GetString("OWNED");
            }
            else if (item.hasBadge && (item as SuitShopItem).pieceType != SuitPieceType.OUTFIT)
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

        if (item is PackShopItem)
        {   
            // Starting at the extremes lets the first matching weapon set both bounds through Min
            // and Max.
            int startRegion = int.MaxValue;
            int lastRegion = int.MinValue;
            int powerSum = 0;
            int count = 0;

            RegionFlag regionFlag = null;
            PackShopItem packItem = item as PackShopItem;

            foreach (PackPartShopItem packPart in packItem.Parts)
            {
                // Each part is matched to a weapon item by rewardId; a part with no matching
                // weapon adds nothing to the range, power or count.
                List<ShopConfigItem> list = MainSingleton.ShopData.ShopConfig.GetItemsByType(typeof (WeaponShopItem));
                var shopItemWeapon = list.Find((listItem) => { return listItem.id == packPart.rewardId; }) as WeaponShopItem;
                if (shopItemWeapon != null)
                {
                    startRegion = Mathf.Min(startRegion, shopItemWeapon.GetWeaponData().FirstRegionFromZero);
                    lastRegion = Mathf.Max(lastRegion, shopItemWeapon.GetWeaponData().LastRegionFromZero);
                    powerSum += shopItemWeapon.GetWeaponData().guiPower;
                    // The flag of the last matching weapon is the one shown.
                    regionFlag = shopItemWeapon.GetWeaponData().Flag;
                    ++count;
                }
            }

            // Integer average: powers 30 and 45 give 75 / 2 = 37. With no matching weapon, count
            // stays 0, the division is skipped and the sum, 0, is shown.
            int powerAverage = count > 0 ? powerSum/count : powerSum;

            //value
            power.text = powerAverage.ToString();
            power.color  = Color.white;
            powerIcon.gameObject.SetActive(true);
            powerIcon.color = Color.white;

            SetRegion(startRegion, lastRegion);
            regionBackground.gameObject.SetActive(true);
            flagFrame.gameObject.SetActive(false);

            // The previous loader's callback is detached before a new load starts, so only the
            // latest request is wired to the background.
            RegionFlagLoader.UnHandleLoader(ref _flagLoader);
            if (regionFlag != null)
            {
                _flagLoader = new RegionFlagLoader(SetRegionFlag, regionFlag);
            }
        }

        // Runs after all built-in filling, so the item's own setup can override any widget set
        // above.
        item.SetupShopPlate(this);
        onStateChange();
    }

    private void SetRegionFlag(Texture flag)
    {
        regionBackground.mainTexture = flag;
    }

    private void OnDestroy()
    {
        RegionFlagLoader.UnHandleLoader(ref _flagLoader);
    }

    /// <summary>
    /// Starts true, so the first Init, which sets it to false, does change it.
    /// </summary>
    private bool _selected = true;
    
    public System.Action onStateChange = () => { };

    
    public bool selected
    {
        get
        {
            return _selected;
        }
        set
        {
            if (_selected != value)
            {
                _selected = value;
            }
        }
    }
    void AnimateSelection(Component component, bool flag)
    {
        AnimateSelection(component, flag, 0);
    }

    /// <summary>
    /// Shows the component only while the plate is selected; a UIAnimation on that object is played
    /// with numLoops and then forced to play.
    /// </summary>
    void AnimateSelection(Component component, bool flag, int numLoops)
    {
        component.gameObject.SetActive(_selected);

        UIAnimation animation = component.gameObject.GetComponent<UIAnimation>();
        if (animation)
        {
            animation.Play(numLoops);
            animation.ForcePlay();
        }
    }

    public void StartSaleTimer(CommonShopItem commonShopItem)
    {
        // Stopping every coroutine first keeps a single timer loop running per plate.
        StopAllCoroutines();
        StartCoroutine(UpdateSaleTimer(commonShopItem));
    }

    IEnumerator UpdateSaleTimer(CommonShopItem commonShopItem)
    {
        // The label is refreshed once per second.
        var waitForEndOfFrame = new WaitForSeconds(1);
        saleTimerRoot.gameObject.SetActive(true);
        
        // Loops while the item stays on a timed sale; a null item skips the loop and hides the
        // widgets at once.
        while (commonShopItem != null && commonShopItem.IsOnSale() && commonShopItem.isSaleWithTimer)
        {         
            saleTimerLabel.text = commonShopItem.GetSaleTimeString();
            //Size
            Vector3 temp = saleBadgeBackground.transform.localScale;
            // Width and height come from the label text size plus 45 and 20 of padding, so a 100
            // by 30 text gives 145 by 50; z is kept from the badge background's scale.
            temp.x = UIUtil.GetTextSize(saleTimerLabel).x + 45f;
            temp.y = UIUtil.GetTextSize(saleTimerLabel).y + 20f;
            saleTimerBackground.transform.localScale = temp;          
            yield return waitForEndOfFrame;
        }

        // When the sale ends or loses its timer, the timer and the sale badge are hidden together.
        saleTimerRoot.gameObject.SetActive(false);
        saleBadgeBackground.gameObject.SetActive(false);
        saleBadgeText.gameObject.SetActive(false);
    }
}
