/*
 * Popup telling the player which campaign must be finished, and at what price, before a restricted
 * weapon can be bought. Open decides from the weapon's first region whether to show it at all,
 * then Init fills the region name, tag and flag plus up to two price lines, and returns the popup.
 * Init writes straight into the widgets that Awake finds by path, and both buttons only close the
 * window. The flag texture arrives through a RegionFlagLoader callback, and that loader is
 * released on destroy.
 */
using UnityEngine;
using Zenmetor.Localization;

public class PurchaseRestrictionPopup : NUIPopup
{
	private UISimpleButton _closeButton;
	private Transform _content;
	private UIMainButton _okayButton;
	
	private UILabel _upperCampaignLabel;
	private UILabel _upperRegionLabel;
	private UITexture _upperRegionFlag;
	
	private UILabel _lowerBuyLabel1;
	private UILabel _lowerBuyLabel2;
	private UILabel _lowerPriceLabel1;
	private UILabel _lowerPriceLabel2;
	private UISprite _lowerSoftCurrencySprite1;
	private UISprite _lowerHardCurrencySprite1;
	private UISprite _lowerSoftCurrencySprite2;
	private UISprite _lowerHardCurrencySprite2;
    private RegionFlagLoader _flagLoader;
	
	/// <summary>
	/// Returns null without opening anything when the weapon's FirstRegionFromZero is 0 or less;
	/// otherwise it opens the window and fills it through Init.
	/// </summary>
	public static PurchaseRestrictionPopup Open(WeaponShopItem item)
	{
		var weaponData =  item.GetWeaponData();
        if (weaponData.FirstRegionFromZero > 0)
        {
            return NUIWindow.Open<PurchaseRestrictionPopup>().Init(item);
        }
        return null;
	}

    /// <summary>
    /// Callback handed to RegionFlagLoader in Init; it puts the loaded texture on the flag widget.
    /// </summary>
    private void SetRegionFlag(Texture flag)
    {
        _upperRegionFlag.mainTexture = flag;
    }

    void OnDestroy()
    {
        // Releases the loader created in Init; UnHandleLoader takes the field by ref.
        RegionFlagLoader.UnHandleLoader(ref _flagLoader);
    }
    

    private PurchaseRestrictionPopup Init(WeaponShopItem item)
	{	
		var weaponData = item.GetWeaponData();

        var regionData = Singleton<RegionsHelper>.Instance.FindRegionByIndex(weaponData.FirstRegionFromZero);
        if (regionData != null)
        {
            // The popup names the region before the weapon's own: a found region numbered 3 gives
            // 2, so region 2 is shown. When the number is 1 the result is 0, and the found region
            // is kept.
            var realRegionNumber = regionData.number - 1;
            regionData = realRegionNumber > 0 ? Singleton<RegionsHelper>.Instance.GetRegionByNumber(realRegionNumber) : regionData;
            _flagLoader = new RegionFlagLoader(SetRegionFlag, regionData.RegionFlag);
            // The null checks fall back to the 1-based index, so FirstRegionFromZero 2 would show
            // 3.
            _upperCampaignLabel.text = Strings.GetStringFormat("YOU MUST COMPLETE [FFFFFF]{0}[-] CAMPAIGN",
                                                              regionData == null ? (weaponData.FirstRegionFromZero + 1).ToString() : regionData.Name);

            // The tag is R plus the region number, for example R2.
            _upperRegionLabel.text = "R" + (regionData == null ? (weaponData.FirstRegionFromZero + 1).ToString() : regionData.number.ToString());
        }
         

        _lowerBuyLabel1.text = Strings.GetStringFormat("TO BUY [FFFFFF]{0}[-] WITH", item.name);


        if (item.IsDefaultPriceAvailable()) 
		{
            // During a sale the sale price replaces the regular one, in the same currency.
            if (item.isSale) 
			{
                _lowerPriceLabel1.text = UIUtil.FormatCurrencyString(item.salePrice, item.currency, true);
            } else 
			{
                _lowerPriceLabel1.text = UIUtil.FormatCurrencyString(item.price, item.currency, true);
            }		
			
			// Only the icon matching the currency's kind is shown; a currency that is neither soft
			// nor hard hides both icons.
			_lowerSoftCurrencySprite1.gameObject.SetActive(Utils.IsSoftCurrency(item.currency));
			_lowerHardCurrencySprite1.gameObject.SetActive(Utils.IsHardCurrency(item.currency));
			
				
				
            // --- price 2 ---
            if (item.IsSecondPriceAvailable()) 
			{
                if (item.isSale) 
				{
                    _lowerPriceLabel2.text = UIUtil.FormatCurrencyString(item.salePrice2, item.currency2, true);
                } else 
				{
                    _lowerPriceLabel2.text = UIUtil.FormatCurrencyString(item.price2, item.currency2, true);
                }
			
			_lowerSoftCurrencySprite2.gameObject.SetActive(Utils.IsSoftCurrency(item.currency2));
			_lowerHardCurrencySprite2.gameObject.SetActive(Utils.IsHardCurrency(item.currency2));			

            } else 
			{
                _lowerBuyLabel2.gameObject.SetActive(false);
                _lowerPriceLabel2.gameObject.SetActive(false);
                _lowerSoftCurrencySprite2.gameObject.SetActive(false);
                _lowerHardCurrencySprite2.gameObject.SetActive(false);
            }
           


        } else if (item.IsSecondPriceAvailable()) 
		{

            // --- price is 2 ---
            if (item.isSale) 
			{
                _lowerPriceLabel1.text = UIUtil.FormatCurrencyString(item.salePrice2, item.currency2, true);
            } else 
			{
                _lowerPriceLabel1.text = UIUtil.FormatCurrencyString(item.price2, item.currency2, true);
            }
			
			_lowerSoftCurrencySprite1.gameObject.SetActive(Utils.IsSoftCurrency(item.currency2));
			_lowerHardCurrencySprite1.gameObject.SetActive(Utils.IsHardCurrency(item.currency2));	
			
			
            _lowerBuyLabel2.gameObject.SetActive(false);
            _lowerPriceLabel2.gameObject.SetActive(false);
            _lowerSoftCurrencySprite2.gameObject.SetActive(false);
            _lowerHardCurrencySprite2.gameObject.SetActive(false);
        }
		
		// Returning this lets Open chain Init onto NUIWindow.Open.
		return this;
			
	}

	

	/// <summary>
	/// Looks up child widgets by path under this object; both the close button and the okay button
	/// are wired to Close.
	/// </summary>
	void Awake()
	{
		GetComponent(ref _closeButton, "CloseButton");
		GetComponent(ref _okayButton, "Content/Button");
		GetComponent(ref _upperCampaignLabel, "Content/UpperText/CampaignText");
		GetComponent(ref _upperRegionLabel, "Content/UpperText/Region");
		GetComponent(ref _upperRegionFlag, "Content/UpperText/RegionFlag");
					
		GetComponent(ref _lowerBuyLabel1, "Content/LowerText/BuyText1");
		GetComponent(ref _lowerBuyLabel2, "Content/LowerText/BuyText2");
		GetComponent(ref _lowerPriceLabel1, "Content/LowerText/PriceText1");
		GetComponent(ref _lowerPriceLabel2, "Content/LowerText/PriceText2");
		GetComponent(ref _lowerSoftCurrencySprite1, "Content/LowerText/SoftCurrencyIcon1");
		GetComponent(ref _lowerHardCurrencySprite1, "Content/LowerText/HardCurrencyIcon1");
		GetComponent(ref _lowerSoftCurrencySprite2, "Content/LowerText/SoftCurrencyIcon2");
		GetComponent(ref _lowerHardCurrencySprite2, "Content/LowerText/HardCurrencyIcon2");
		
		_closeButton.onClick += Close;
        _okayButton.onClick += Close;
	}
	
	void Start()
	{
        // The style is applied in Start, after Awake has found the button.
        _okayButton.SetStyle(UIMainButton.Style.Positive);
	}
	

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
    }	
}
