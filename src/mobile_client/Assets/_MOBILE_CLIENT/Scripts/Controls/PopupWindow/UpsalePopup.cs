/*
 * Shows the player's current discounted weapon offer, read from PlayerData.LastOfferData, as a
 * popup. Callers check CanBeOpened, then Open and Init. Awake has already cached the child
 * widgets, Init resolves the weapon and picks a regular, limited-time or one-time layout, and
 * Start then passes the resolved item to the image widget. The close button of a limited or
 * one-time offer first opens a confirmation copy through Init(true). On deactivation two flags
 * decide whether the offer is cleared and the next one processed, and whether the map view is
 * opened.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// Попап со спецпредложениями, продажа оружия со скидкой
/// </summary>
public class UpsalePopup : NUIPopup
{
    private const int SECONDS_PER_MINUTE = 60;
    private const int MINUTES_PER_HOUR = 60;

    /// <summary>
    /// Weapon being offered. Only Init sets it, and Start reads it, so Init must run before the
    /// first frame after Open.
    /// </summary>
    private WeaponShopItem _item;

    private UIMainButton _button1;
    private UIMainButton _button2;

    private UISimpleButton _closeButton;

    private UILabel _title;
    private UILabel _message1;
    private UILabel _message2;

    private ShopItemImage _shopItemImage;

    private Transform _badgeRoot;
    private UILabel _badgeText;
    private Transform _ribbonRoot;
    private UILabel _ribbonText;

    private Transform _weaponPanel;
    private UILabel _weaponName;
    private UILabel _weaponPower;
    private UILabel _weaponRegion;
    private UITexture _weaponFlag;
    private UISpriteCustom _weaponFlagFrame;

    /// <summary>
    /// Button2's position from the prefab, kept so a preview layout can put the button back after a
    /// no-preview layout has moved it.
    /// </summary>
    private Vector3 _defaultButton2LocalPos;

    /// <summary>
    /// Loader for the region flag texture, started by ShowWeaponInfo and released in OnDestroy.
    /// </summary>
    private RegionFlagLoader _flagLoader;

    // close popup automaticly close offer after closing
    private bool _processOffersOnClose = true;
    // if closing upsale popup without continuing purchase need to open tab (for purchasing consumables)
    private bool _openMissionsScreenOnDeactivate = true;

	#region static
	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<UpsalePopup>();
	}

    /// <summary>
    /// True only when an offer id is set, its data exists and its itemId resolves in the shop
    /// config to a WeaponShopItem. Init relies on this check because it reads LastOfferData without
    /// a null check.
    /// </summary>
    public static bool CanBeOpened()
    {
        if (string.IsNullOrEmpty(MainSingleton.PlayerData.LastOfferId))
            return false;
        if(MainSingleton.PlayerData.LastOfferData == null)
            return false;
        var shopItem = MainSingleton.ShopData.ShopConfig.FindItemById(MainSingleton.PlayerData.LastOfferData.itemId);
        if(shopItem == null)
            return false;
        if (!(shopItem is WeaponShopItem))
            return false;
        return true;
    }

	public static UpsalePopup Open()
	{
		return NUIWindow.Open<UpsalePopup>();
	}
    #endregion

    #region Init
    private void Awake()
	{
		// чтобы попап не закрывался если кликнули куда-то мимо попапа
		closeOnTapOutsideOfWindow = false;

        // Paths are relative to this popup. Every widget the layout methods touch is looked up
        // once here.
        GetComponent(ref _button1, "All/Button1");
        GetComponent(ref _button2, "All/Button2");

        GetComponent(ref _closeButton, "All/CloseButton");

        GetComponent(ref _title, "All/Title");
        GetComponent(ref _message1, "All/Message1");
        GetComponent(ref _message2, "All/Message2");

        GetComponent(ref _shopItemImage, "All/ShopItemImage");

        GetComponent(ref _badgeRoot, "All/BadgePanel");
        GetComponent(ref _badgeText, "All/BadgePanel/BadgeText");
        GetComponent(ref _ribbonRoot, "All/RibbonPanel");
        GetComponent(ref _ribbonText, "All/RibbonPanel/RibbonText");

        GetComponent(ref _weaponPanel, "All/WeaponPanel");
        GetComponent(ref _weaponName, "All/WeaponPanel/WeaponName");
        GetComponent(ref _weaponPower, "All/WeaponPanel/WeaponPower");
        GetComponent(ref _weaponRegion, "All/WeaponPanel/WeaponRegion");
        GetComponent(ref _weaponFlag, "All/WeaponPanel/FlagIcon");
        GetComponent(ref _weaponFlagFrame, "All/WeaponPanel/FlagFrame");

        _defaultButton2LocalPos = _button2.transform.localPosition;

        // This is the default handler. LimitedTimeOffer and OneTimeOffer replace it in their first
        // view, and keep it in the confirmation view, so closing the confirmation view processes
        // offers normally.
        _closeButton.onClick = () => { Close(); };
	}

    /// <summary>
    /// Unity calls Start after Awake but before the first Update, so an Init made right after Open
    /// has already set _item by now.
    /// </summary>
    private void Start()
    {
        _shopItemImage.Init(_item, false, false, false);
    }

    /// <summary>
    /// Releases the flag loader started by ShowWeaponInfo.
    /// </summary>
    private void OnDestroy()
    {
        RegionFlagLoader.UnHandleLoader(ref _flagLoader);
    }
    #endregion

    /// <summary>
    /// Only limited offers show a countdown. The label is refreshed through Util.DoRarely, keyed by
    /// this popup and "UPSALE" with a 1-second argument, rather than every frame.
    /// </summary>
    private void Update()
    {
        if((MainSingleton.PlayerData.LastOfferData != null)
            && (MainSingleton.PlayerData.LastOfferData.offerType == OfferType.LIMITED)
            && Util.DoRarely(this, "UPSALE", 1.0f))
            _message1.text = Strings.GetString("TIME LEFT") + " " + GetLastOfferTimeLeftString();
    }

	#region NUIPopup implementation
	protected override void OnActivate()
	{
		base.OnActivate();
	}

	/// <summary>
	/// A normal close clears LastOfferId and lets PlayerData pick the next offer. Two cases turn
	/// this off so the offer survives: a buy that leaves too little hard currency, and a switch to
	/// the confirmation popup. The map view opens unless the preview button has already sent the
	/// player to the shop.
	/// </summary>
	protected override void OnDeactivate()
	{
		if(_processOffersOnClose)
		{
			MainSingleton.PlayerData.LastOfferId = string.Empty;

			// проверить, есть ли еще какие-то предложения
			MainSingleton.PlayerData.ProcessOffers();
		}

		if(_openMissionsScreenOnDeactivate)
            MapFlowScript.GoToView(MapFlowScript.TypeView.Map);

		base.OnDeactivate();
	}

    /// <summary>
    /// Splits LastOfferTimeLeftSec into hours, minutes and seconds, then right-aligns TimeSpan's
    /// text in nine characters. For example, 3725 s becomes 62 min 5 s, then 1 h 2 min, so
    /// "01:02:05" is padded to " 01:02:05". At 24 hours or more TimeSpan turns the hours into days,
    /// as in "1.00:00:00", which is longer than nine characters and gets no padding.
    /// </summary>
    private string GetLastOfferTimeLeftString()
    {
        int totalSeconds = MainSingleton.PlayerData.LastOfferTimeLeftSec;
        
		int totalMinuts = totalSeconds / SECONDS_PER_MINUTE;
		totalSeconds = totalSeconds - totalMinuts * SECONDS_PER_MINUTE;
		
		int totalHours = totalMinuts / MINUTES_PER_HOUR;
		totalMinuts = totalMinuts - totalHours * MINUTES_PER_HOUR;
		
		TimeSpan timeLeftSpan = new TimeSpan(totalHours, totalMinuts, totalSeconds);

		return string.Format("{0,9}", timeLeftSpan);
    }
	#endregion

    /// <summary>
    /// Shows the offer's first view, not the confirmation variant.
    /// </summary>
    public void Init()
    {
        Init(false);
    }

    /// <summary>
    /// Resolves the weapon by game id and builds the layout for the offer type. An unknown type
    /// closes the popup, yet the window-shown analytics event is still sent for the item.
    /// </summary>
    public void Init(bool cancelConfirmation)
    {
        OfferData offerData = MainSingleton.PlayerData.LastOfferData;

        _item = MainSingleton.ShopData.FindWeaponItemByGameId(offerData.itemId);

        switch(offerData.offerType)
        {
            case OfferType.REGULAR:
                RegularOffer();
                break;
            case OfferType.LIMITED:
                LimitedTimeOffer(cancelConfirmation);
                break;
            case OfferType.ONETIME:
                OneTimeOffer(cancelConfirmation);
                break;
            default:
                Close();
                break;
        }

        GameAnalytics.SaleWindowShowed(_item);
    }

    private void SetRegionFlag(Texture flag)
    {
        _weaponFlag.mainTexture = flag;
    }

    /// <summary>
    /// Regions are stored from zero and shown from one, so First 2 and Last 4 give "R3-5" while
    /// First 0 and Last 0 give "R1". The gold frame follows goldenBorder, and the flag texture is
    /// set when the loader calls SetRegionFlag.
    /// </summary>
    private void ShowWeaponInfo(bool flag)
    {
        _weaponPanel.gameObject.SetActive(flag);

        if(flag)
        {
            _weaponName.text = _item.name;
            _weaponPower.text = _item.formattedPower;
            PlayerWeaponData playerWeaponData = _item.GetWeaponData();
            if(playerWeaponData.FirstRegionFromZero == playerWeaponData.LastRegionFromZero)
            {
                _weaponRegion.text = "R" + (playerWeaponData.FirstRegionFromZero + 1).ToString();
            }
            else
            {
                _weaponRegion.text = "R" + (playerWeaponData.FirstRegionFromZero + 1).ToString() + "-" + (playerWeaponData.LastRegionFromZero + 1).ToString();
            }

            _weaponFlagFrame.gameObject.SetActive(_item.goldenBorder);

            _flagLoader = new RegionFlagLoader( SetRegionFlag, playerWeaponData.Flag );
        }
    }

    /// <summary>
    /// With preview, button1 opens the shop on this item and stops the map jump on close. Without
    /// preview, button1 is hidden and button2 moves to x 98. The buy button shows the default price
    /// when it is available, else the second price, each with its own currency icon.
    /// </summary>
    private void ShowButtons(bool preview, OfferData offerData)
    {
        if(preview)
        {
            _button1.SetStyle(UIMainButton.Style.Normal);
            _button1.label1.text = Strings.GetString("PREVIEW");
            _button1.onClick = () => {
                _openMissionsScreenOnDeactivate = false;
                MainSingleton.NUI.OpenShopScreen(_item);
                Close();
            };

            _button1.gameObject.SetActive(true);

            // дефолтная позиция кнопка
            _button2.transform.localPosition = _defaultButton2LocalPos;
        }
        else
        {
            _button1.SetStyle(UIMainButton.Style.Disabled);
            _button1.label1.text = Strings.GetString("PREVIEW");
            _button1.onClick = () => { /* do nothing here */ };

            _button1.gameObject.SetActive(false);

            // двигаем кнопку в центр
            Vector3 position2 = _button2.transform.localPosition;
            position2.x = 98f;
            _button2.transform.localPosition = position2;
        }


        _button2.SetStyle(UIMainButton.Style.Positive);
        _button2.label1.text = Strings.GetString("BUY");

        if(_item.IsDefaultPriceAvailable())
        {
            _button2.GetElement<UISprite>("Currencies/HardCurrency").alpha = Utils.IsHardCurrency(_item.currency) ? 1f : 0f;
            _button2.GetElement<UISprite>("Currencies/SoftCurrency").alpha = Utils.IsSoftCurrency(_item.currency) ? 1f : 0f;
            _button2.GetElement<UISprite>("Currencies/GemsCurrency").alpha = Utils.IsGemsCurrency(_item.currency) ? 1f : 0f;

            // The struck-through base price appears when either the offer discount or the item's
            // own sale discount is positive. With offer 0 and sale 15, Label3 shows basePrice
            // struck out and label2 shows price.
            int maxDiscount = Mathf.Max(offerData.discount, _item.saleDiscount);

            if(maxDiscount > 0)
            {
                _button2.label2.text = UIUtil.FormatCurrencyString(_item.price, _item.currency, true);
                _button2.GetElement<UILabel>("Label3").alpha = 1f;
                _button2.GetElement<UISprite>("Strike").alpha = 1f;
                _button2.GetElement<UILabel>("Label3").text = UIUtil.FormatCurrencyString(_item.basePrice, _item.currency, true);
            }
            else
            {
                _button2.label2.text = UIUtil.FormatCurrencyString(_item.price, _item.currency, true);
                _button2.GetElement<UILabel>("Label3").alpha = 0f;
                _button2.GetElement<UISprite>("Strike").alpha = 0f;
                _button2.GetElement<UILabel>("Label3").text = string.Empty;
            }
        }
        else if(_item.IsSecondPriceAvailable())
        {
            _button2.GetElement<UISprite>("Currencies/HardCurrency").alpha = Utils.IsHardCurrency(_item.currency2) ? 1f : 0f;
            _button2.GetElement<UISprite>("Currencies/SoftCurrency").alpha = Utils.IsSoftCurrency(_item.currency2) ? 1f : 0f;
            _button2.GetElement<UISprite>("Currencies/GemsCurrency").alpha = Utils.IsGemsCurrency(_item.currency2) ? 1f : 0f;

            int maxDiscount = Mathf.Max(offerData.discount, _item.saleDiscount2);

            if(maxDiscount > 0)
            {
                _button2.label2.text = UIUtil.FormatCurrencyString(_item.price2, _item.currency2, true);
                _button2.GetElement<UILabel>("Label3").alpha = 1f;
                _button2.GetElement<UISprite>("Strike").alpha = 1f;
                _button2.GetElement<UILabel>("Label3").text = UIUtil.FormatCurrencyString(_item.basePrice2, _item.currency2, true);
            }
            else
            {
                _button2.label2.text = UIUtil.FormatCurrencyString(_item.price2, _item.currency2, true);
                _button2.GetElement<UILabel>("Label3").alpha = 0f;
                _button2.GetElement<UISprite>("Strike").alpha = 0f;
                _button2.GetElement<UILabel>("Label3").text = string.Empty;
            }
        }

        // The buy handler sends analytics first, then uses the same default-then-second price
        // order as the display. The popup closes whether or not the purchase went through, and the
        // bought popup appears only when IsPurchased reports success.
        _button2.onClick = () => {
            
			GameAnalytics.SaleBuyClicked(_item);

            if(_item.IsDefaultPriceAvailable())
            {
                // Если осталось меньше денег, чем нужно на покупку - то выход из попапа без накрутки последующих офферов
                if(Utils.IsHardCurrency(_item.currency) && MainSingleton.PlayerData.HardCurrency <= _item.price)
                    _processOffersOnClose = false;

                // An equal balance also counts: with 50 hard currency and price 50, the check
                // above still clears _processOffersOnClose.
                _item.Purchase();

                if(_item.IsPurchased())
                	MainSingleton.NUI.ShowItemBoughtPopup(_item);
            }
            else if(_item.IsSecondPriceAvailable())
            {
                // Если осталось меньше денег, чем нужно на покупку - то выход из попапа без накрутки последующих офферов
                if(Utils.IsHardCurrency(_item.currency2) && MainSingleton.PlayerData.HardCurrency <= _item.price2)
                    _processOffersOnClose = false;

                _item.PurchaseForSecondPrice();

                if(_item.IsPurchased())
                	MainSingleton.NUI.ShowItemBoughtPopup(_item);
            }

            Close();
        };
    }

    /// <summary>
    /// Plain layout with a title, the weapon panel and a preview button, and no badge, ribbon or
    /// messages.
    /// </summary>
    private void RegularOffer()
    {
        var offerData = MainSingleton.PlayerData.LastOfferData;

        _title.text = Strings.GetString("OWN THIS WEAPON!");

        _message1.gameObject.SetActive(false);
        _message2.gameObject.SetActive(false);

        ShowWeaponInfo(true);
        ShowButtons(true, offerData); // show preview button

        _badgeRoot.gameObject.SetActive(false);
        _ribbonRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// The limited layout adds a discount badge and the countdown that Update keeps refreshing.
    /// With cancelConfirmation true this is the confirmation copy: warning text, no weapon panel,
    /// and the default close handler, so closing it ends the offer.
    /// </summary>
    private void LimitedTimeOffer(bool cancelConfirmation)
    {
        var offerData = MainSingleton.PlayerData.LastOfferData;

        _title.text = Strings.GetString("LIMITED-TIME OFFER!");

        _ribbonRoot.gameObject.SetActive(true);
        _ribbonText.text = Strings.GetString("LIMITED!");

        _badgeRoot.gameObject.SetActive(true);
        
		// The badge shows the larger of the offer discount and the sale discount for whichever
		// price is available first, but the sale discount counts only when the item is on sale.
		// For example, offer 20 and sale 30 give "30%", a line break, then "OFF".
		int maxDiscount = offerData.discount;
        if(_item.isSale && _item.IsDefaultPriceAvailable())
        {
            maxDiscount = Mathf.Max(maxDiscount, _item.saleDiscount);
        }
        else if(_item.isSale && _item.IsSecondPriceAvailable())
        {
            maxDiscount = Mathf.Max(maxDiscount, _item.saleDiscount2);
        }
        
        _badgeText.text = Strings.GetStringFormat("{0}%{1}OFF", maxDiscount.ToString(), "\n");

        _message1.gameObject.SetActive(true);
        _message1.text = Strings.GetString("TIME LEFT") + " " + GetLastOfferTimeLeftString();
        if(cancelConfirmation)
        {
            _message2.gameObject.SetActive(true);
            _message2.text = Strings.GetString("THIS [FFFF9C]LIMITED-TIME OFFER[-] WILL END VERY SOON!");

            ShowWeaponInfo(false);
        }
        else
        {
            _message2.gameObject.SetActive(false);

            ShowWeaponInfo(true);
            // Closing the first view opens the confirmation copy while LastOfferData is still set,
            // and stops this popup from clearing the offer on its way out.
            _closeButton.onClick = () => {
				_processOffersOnClose = false;
				Open().Init(true);
                Close();
            };
        }

        ShowButtons(true, offerData); // show preview button
    }

    /// <summary>
    /// Same as the limited layout but with fixed text instead of a countdown and no preview button,
    /// so the buy button is centred.
    /// </summary>
    private void OneTimeOffer(bool cancelConfirmation)
    {
        var offerData = MainSingleton.PlayerData.LastOfferData;

        _title.text = Strings.GetString("ONE-TIME OFFER!");

        _ribbonRoot.gameObject.SetActive(true);
        _ribbonText.text = Strings.GetString("SPECIAL!");

        _badgeRoot.gameObject.SetActive(true);

		int maxDiscount = offerData.discount;
        if(_item.isSale && _item.IsDefaultPriceAvailable())
        {
            maxDiscount = Mathf.Max(maxDiscount, _item.saleDiscount);
        }
        else if(_item.isSale && _item.IsSecondPriceAvailable())
        {
            maxDiscount = Mathf.Max(maxDiscount, _item.saleDiscount2);
        }
        // Built directly rather than through GetStringFormat; offer 10 with no sale gives "10%", a
        // line break, then "OFF".
        _badgeText.text = maxDiscount.ToString() + "%\nOFF";

        _message1.gameObject.SetActive(true);
        _message1.text = Strings.GetString("THIS IS YOUR ONLY CHANCE!");
        if(cancelConfirmation)
        {
            _message2.gameObject.SetActive(true);
            _message2.text = Strings.GetString("THIS [FFFF9C]ONE TIME OFFER[-] WILL NEVER BE OFFERED EVER AGAIN!");

            ShowWeaponInfo(false);
        }
        else
        {
            _message2.gameObject.SetActive(false);

            ShowWeaponInfo(true);

            _closeButton.onClick = () => {
				_processOffersOnClose = false;
				Open().Init(true);
                Close();
            };
        }

        ShowButtons(false, offerData); // don't show preview button
    }
}
