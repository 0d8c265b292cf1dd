/*
 * Prompt for a time-limited pack offer with two modes, chosen by the isLTO flag passed to Init. In
 * LTO mode it adds a preview button and keeps a live countdown in the subtitle; otherwise it hides
 * the preview button, centres the buy button and shows fixed subtitle text. Init stores the pack
 * and mode that Update and OnDeactivate later read. Buying checks funds, closes the popup,
 * purchases the pack and shows the bought popup. Closing while the pack has an active ONETIME
 * offer deactivates that offer.
 */
using UnityEngine;
using System;

public class TimeOffersPromptPopup : NUIPopup
{
    private UISimpleButton _closeButton;
    private UILabel _subTitle;
    private UILabel _staticText;
    private UIMainButton _btnBuy;
    private UIMainButton _btnPreview;
    private UILabel _badgeSaleText;

    private bool _isLTO;
    private PackShopItem _pack;
    /// <summary>
    /// Localized format string with three slots, for hours, minutes and seconds.
    /// </summary>
    private string _cashedTimeLeftStr;
    /// <summary>
    /// Starts at -1, which never matches a real seconds value, so the first countdown update always
    /// writes the label.
    /// </summary>
    private long _cashedTimerSeconds = -1;

    public static bool IsOpened()
    {
        return NUIWindow.IsOpened<TimeOffersPromptPopup>();
    }   
    
    public static TimeOffersPromptPopup Open()
    {
        return NUIWindow.Open<TimeOffersPromptPopup>();
    }

    void Awake()
    {
        // Only the close button dismisses this popup; a tap outside does not.
        closeOnTapOutsideOfWindow = false;
        GetComponent(ref _closeButton, "All/CloseButton");
        _closeButton.onClick = () =>
        {
            Close();
        };

        var closeButtonPos = _closeButton.transform.parent.transform.position;
        // Lowers the z of the close button's parent by 22, keeping x and y.
        _closeButton.transform.parent.transform.position = new Vector3(closeButtonPos.x, closeButtonPos.y, closeButtonPos.z - 22f); 

        GetComponent(ref _subTitle, "All/SubTitle");
        GetComponent(ref _staticText, "All/StaticText");
        GetComponent(ref _btnBuy, "All/ButtonBuy");
        GetComponent(ref _btnPreview, "All/ButtonPreview");
        GetComponent(ref _badgeSaleText, "All/BadgePanel/BadgeText");

        _cashedTimeLeftStr = Zenmetor.Localization.Strings.GetString("Time Left: {0}:{1}:{2}");
    }
			
    protected override void OnDeactivate()
    {
        if (_pack != null)
        {
            var offerData = MainSingleton.PlayerData.GetActiveOffer(_pack.id);
            // Only ONETIME offers are deactivated on close; other offer types stay active for the
            // pack.
            if (offerData != null &&
                offerData.offerType == OfferType.ONETIME)
            {
                MainSingleton.PlayerData.DeactivateOfferForItem(_pack.id);
            }
        }

        base.OnDeactivate();
    }

    public void Init(PackShopItem pack, bool isLTO)
    {  
        _isLTO = isLTO;
        _pack = pack;
        if (isLTO)
        {
            SetButtonPreview(_btnPreview, pack);
            _staticText.text = Zenmetor.Localization.Strings.GetString("IDS_LTO_STATIC_TEXT");
        }
        else
        {
            _btnPreview.gameObject.SetActive(false);
                        
            var pos = _btnBuy.transform.localPosition;
            // With the preview button hidden, the buy button moves to x 0 and keeps its y and z.
            _btnBuy.transform.localPosition = new Vector3(0, pos.y, pos.z);

            _staticText.text = Zenmetor.Localization.Strings.GetString("IDS_OTO_STATIC_TEXT");
        }
        
        SetButtonBuy(_btnBuy, pack, isLTO);  
        SetSubTitle(_subTitle, _badgeSaleText, pack, isLTO);
            
        TimeOffersPopup.SetWeapons(pack, this, transform, Vector3.zero, new Vector3(-20, -120, -55), 4, 1000, true);   
        _cashedTimeLeftStr = Zenmetor.Localization.Strings.GetString("Time Left: {0}:{1}:{2}");
    }
    
    private void SetButtonPreview(UIMainButton btnPreview, PackShopItem pack)
    {
        // Preview closes this prompt and opens the shop screen with the pack.
        btnPreview.onClick += () =>
        {
            Close();
            MainSingleton.NUI.OpenShopScreen(pack);
        };

        btnPreview.SetStyle(UIMainButton.Style.Normal);
        btnPreview.SetText(Zenmetor.Localization.Strings.GetString("Preview\nIn Store"));
    }

    private void SetButtonBuy(UIMainButton btnBuy, PackShopItem pack, bool isLTO)
    {
        // The default price wins; if only the second price exists it is used; with neither,
        // currency is empty and price is 0. The click handler captures these values, so they
        // reflect the pack as it was when Init ran.
        var currency = pack.IsDefaultPriceAvailable() ? pack.currency : pack.IsSecondPriceAvailable() ? pack.currency2 : string.Empty;
        var price = pack.IsDefaultPriceAvailable() ? pack.price : pack.IsSecondPriceAvailable() ? pack.price2 : 0;
        var basePrice = pack.IsDefaultPriceAvailable() ? pack.basePrice : pack.IsSecondPriceAvailable() ? pack.basePrice2 : 0;

        btnBuy.onClick += () =>
        {
            // Funds are checked before Close, so a short balance leaves the prompt open and shows
            // the not-enough-money dialog with the LTO flag.
            if (MainSingleton.PlayerData.IsEnoughMoney(currency, price))
            {
                Close();
                pack.Purchase();
                MainSingleton.NUI.ShowItemBoughtPopup(pack);       
            }
            else
            {
                MainSingleton.NUI.ShowNotEnoughMoney(null, currency, price, isLTO);
            }
        };

        btnBuy.SetStyle(UIMainButton.Style.Positive);
        // Each icon is shown only when the chosen currency is of its kind, and Label2 shows the
        // plain price number.
        btnBuy.GetElement<UISprite>("Currencies/HardCurrency").gameObject.SetActive(Utils.IsHardCurrency(currency));
        btnBuy.GetElement<UISprite>("Currencies/SoftCurrency").gameObject.SetActive(Utils.IsSoftCurrency(currency));
        btnBuy.GetElement<UISprite>("Currencies/ThirdCurrency").gameObject.SetActive(Utils.IsGemsCurrency(currency));
        btnBuy.GetElement<UILabel>("Label2").text = price.ToString();
    }

    private void InitCurrencyIcon(UILabel totalValuePrice, string nodeName, bool isNessecaryCurrency)
    {
        Transform node = null;
        // Finds nodeName under the label's parent and shows or hides it.
        Util.GetComponent(totalValuePrice.transform.parent, out node, nodeName);
        node.gameObject.SetActive(isNessecaryCurrency);
    }

    private void SetSubTitle(UILabel subTitle, UILabel badgeSale, PackShopItem packShopItem, bool isLTO)
    {
        // In LTO mode the subtitle is left free for the countdown that Update writes.
        if (!isLTO)
        {
            subTitle.text = Zenmetor.Localization.Strings.GetString("IDS_OTO_SUBTITLE");
        }
        // The badge reads, for example, 30%, a line break, then OFF. It uses the discount of the
        // same price SetButtonBuy picks, or 0 when neither price is available.
        badgeSale.text = Zenmetor.Localization.Strings.GetStringFormat("{0}%{1}OFF", (packShopItem.IsDefaultPriceAvailable() ? packShopItem.saleDiscount : 
                                 packShopItem.IsSecondPriceAvailable() ? packShopItem.saleDiscount2 : 0), "\n");
    }

    private void Update()
    {
        // Only LTO prompts run the countdown.
        if (_isLTO)
            SetTimer(_subTitle, _pack, ref _cashedTimerSeconds);
    }
    

    private void SetTimer(UILabel badge, PackShopItem pack, ref long cashedTimerSeconds)
    {
        // The value from GetSaleTimeLeft is treated as a tick count; a negative span closes the
        // popup.
        var tspan = new TimeSpan(pack.GetSaleTimeLeft());
        if (tspan.Ticks < 0)
        {
            Close();
        }
        else if (cashedTimerSeconds != tspan.Seconds)
        {
            cashedTimerSeconds = tspan.Seconds;
            // Hours come from TotalHours floored, so a span longer than a day is not wrapped: 26
            // hours shows 26, not 2.
            badge.text = Zenmetor.Localization.Strings.GetStringFormat(_cashedTimeLeftStr,
                                         Mathf.FloorToInt((float)tspan.TotalHours), Util.GetNumberWithZero(tspan.Minutes), Util.GetNumberWithZero(tspan.Seconds));
        }
    }
    
}
