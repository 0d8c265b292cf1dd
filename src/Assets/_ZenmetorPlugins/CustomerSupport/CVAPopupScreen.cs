/*
 * A Unity popup that offers the player a reward for watching a video ad and, after the ad, grants
 * that reward and offers more. Callers open it with Open() and must then call Init with a mode.
 * Init hands off to OfferReward or ReceiveReward, which fill the title, message, reward icon and
 * button handlers from MainSingleton.PlayerData. When video offers are locked, _cvaIsLocked and
 * _autoOffer let Update refresh the countdown. Once the lock ends, Update closes this popup and
 * opens a new one in OfferReward mode. A pending mission reward takes priority over the regular
 * rotating reward throughout.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;
public class CVAPopup : NUIPopup {

    public enum CVAPopupMode {
        OfferReward,
        ReceiveReward,
    }

    /// <summary>
    /// Set by Init; it selects which branch of Update polls the lock.
    /// </summary>
    private CVAPopupMode _popupMode;
    /// <summary>
    /// True while the popup shows a lock countdown; Update only polls while it is set.
    /// </summary>
    private bool _cvaIsLocked = false;
    /// <summary>
    /// Cleared by ReceiveReward when a mission reward is granted, which stops Update from polling
    /// or reopening the popup in that case.
    /// </summary>
    private bool _autoOffer = true;

     UIMainButton _button1;
     UIMainButton _button2;
     UISimpleButton _closeButton;
     UILabel _title;
     UILabel _message;
     ShopItemImage _shopItemImage;
     UITexture _girlImage;
    /// <summary>
    /// These hide the base static members of the same name, so callers get this popup type back.
    /// </summary>
    public static new bool IsOpened() {
        return NUIWindow.IsOpened<CVAPopup>();
    }
   public static new CVAPopup Open() {
        return NUIWindow.Open<CVAPopup>();
    }

    protected void Awake() {
        // the base implementation's value doesn't matter because we immediately 
        // set it in the next line.
        // False means that we will PROCESS TAPS OUTSIDE OF THE POPUP
        // true means that we will not process taps outside of the popup.
        this.closeOnTapOutsideOfWindow = false;

        // Binds each field to the component at the given child path. Every later method
        // dereferences these fields, so Awake must run before Init.
        GetComponent(ref _button1, "All/Button1");
        GetComponent(ref _button2, "All/Button2");
        GetComponent(ref _closeButton, "All/CloseButton");
        GetComponent(ref _title, "All/Title");
        GetComponent(ref _message, "All/Message");
        GetComponent(ref _shopItemImage, "All/ShopItemImage");
        GetComponent(ref _girlImage, "All/GirlImage");
        // Default close behaviour: for an indirect CVA, the rotation advances to the next reward
        // before closing. OfferReward's mission branch replaces this whole delegate, both handlers
        // included.
        _closeButton.onClick = delegate() { 
            if (MainSingleton.PlayerData.IsCVAIndirect()) {
                MainSingleton.PlayerData.NextCVA();
            }
            Close();
        };
        // Added with += so it runs after the first handler, dropping any ad callbacks registered
        // by the watch buttons.
        _closeButton.onClick += delegate() {
            if (AAds_Wrapper.Instance != null) {
                AAds_Wrapper.Instance.ClearCVACallBacks();
            }
        };
    }
    public override void Close() {
        // Records the return to the screen the player came from before the window closes.
        GameAnalytics.NavigationBetweenScreens( GameStatisticAnalytics.OriginNavigation );
        base.Close();
    }

    /**
     * Update gets called every frame. Use this to do things that should happen
     * every frame, for example better update animations.
     */
    void Update() {
        // Only lock-countdown states poll, at a rate limited by Util.DoRarely with a separate key
        // per mode. While the lock lasts, the countdown text is refreshed. Once it ends, this
        // instance closes and a fresh popup opens in OfferReward mode.
        if (_autoOffer && (_popupMode == CVAPopupMode.OfferReward) && _cvaIsLocked &&
            Util.DoRarely(this, "CVAOFFER", 1)) {
            if (MainSingleton.PlayerData.IsCVALocked()) {
                _title.text = Strings.GetString("FREE ITEMS");
                _message.text = Strings.GetString("MORE VIDEOS IN") + " " + GetCVALockTimeLeftString();
            }
            else {
                Close();
                GameAnalytics.NavigationBetweenScreens( "cva_offer_screen");
                Open().Init(CVAPopupMode.OfferReward);
            }
        } else if (_autoOffer && (_popupMode == CVAPopupMode.ReceiveReward) && _cvaIsLocked &&
            Util.DoRarely(this, "CVARECEIVE", 1)) {
            if (MainSingleton.PlayerData.IsCVALocked()) {
                _message.text =  Strings.GetString("GO CLAIM IT NOW! MORE VIDEOS IN") + " " + GetCVALockTimeLeftString();
        }
        else {
            Close();
            GameAnalytics.NavigationBetweenScreens( "cva_offer_screen");
            Open().Init(CVAPopupMode.OfferReward);

        }
        }
    }
    protected override void OnActivate() {
        base.OnActivate();
    }
    protected override void OnDeactivate() {
        base.OnDeactivate();
    }

    /// <summary>
    /// The two-button layout places Button1 at x -45 and Button2 at x 465. The single-button layout
    /// hides Button2 and centres both at x 0. Both branches use y -281 and keep z.
    /// </summary>
    void EnableButton2(bool enabled) {
        if (enabled) {
            _button2.gameObject.SetActive(true);
            _button1.transform.localPosition = new Vector3(-45, -281, _button1.transform.localPosition.z);
            _button2.transform.localPosition = new Vector3(465, -281, _button2.transform.localPosition.z);
        } else {
            _button2.gameObject.SetActive(false);
            _button1.transform.localPosition = new Vector3(0, -281, _button1.transform.localPosition.z);
            _button2.transform.localPosition = new Vector3(0, -281, _button2.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Shows the mission reward icon if one is pending, else the regular reward icon. When the
    /// regular reward id maps to an item that is neither a suit nor a weapon, the item image moves
    /// to y 100, keeping its x and z.
    /// </summary>
    private void SetCVAShopItemImage() {
        if (MainSingleton.PlayerData.IsCVAMissionRewardAvailable()) {
            MainSingleton.PlayerData.SetCVAMissionRewardIcon(_shopItemImage);
        }
        else {
            MainSingleton.PlayerData.SetCVARewardIcon(_shopItemImage);
        }
        if ((MainSingleton.ShopData.ShopConfig.FindItemById(MainSingleton.PlayerData.GetCVARewardId()) as SuitShopItem == null)
            && MainSingleton.ShopData.ShopConfig.FindItemById(MainSingleton.PlayerData.GetCVARewardId()) as WeaponShopItem == null) {
            _shopItemImage.itemImage.transform.localPosition = new Vector3 (_shopItemImage.itemImage.transform.localPosition.x, 100f, _shopItemImage.itemImage.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Splits the remaining lock seconds into hours, minutes and seconds and formats them
    /// right-aligned in 9 characters. For example, 3725 s gives 1 h, 2 min, 5 s and " 01:02:05".
    /// Hours of 24 or more roll into a day part of the TimeSpan string. Returns an empty string
    /// when not locked.
    /// </summary>
    private string GetCVALockTimeLeftString() {
        if (MainSingleton.PlayerData.IsCVALocked()) {
            int sec = MainSingleton.PlayerData.GetCVALockTimeLeftSec();
            int min = sec / 60;
            sec = sec - min*60;
            int hour = min / 60;
            min = min - hour * 60;
            System.TimeSpan t = new System.TimeSpan(hour,min,sec);
            return String.Format("{0,9}", t);
        }
        return String.Empty;
    }

    /// <summary>
    /// Must be called right after Open(). It fills the content for the chosen mode before the
    /// background is scaled.
    /// </summary>
    public void Init(CVAPopupMode popupMode) {
        _popupMode = popupMode;
        switch (popupMode) {
        case CVAPopupMode.OfferReward:
            OfferReward();
            break;
        case CVAPopupMode.ReceiveReward:
            ReceiveReward();
            break;
        }
        // scale girl background to screen size
        Vector3 currentVector = _girlImage.transform.localPosition;
        // Scales so the texture's half-width matches the image's negative x position. A 1024-wide
        // texture at x -256 gives (-512)/(-256) = 2, doubling the x and y scale while leaving z.
        float scalex = (_girlImage.mainTexture.width / 2f * -1)/currentVector.x;
        Vector3 currentScaleVector = _girlImage.transform.localScale;
        Vector3 scaleVector = new Vector3(scalex * currentScaleVector.x, scalex * currentScaleVector.y, currentScaleVector.z);
        _girlImage.transform.localScale = scaleVector;
    }

    /// <summary>
    /// Builds the analytics record for the offer. It uses the pending mission reward if there is
    /// one, else the current regular reward, plus the mission name and result from GameStatistic.
    /// </summary>
    CVAOffer GetCVAOffer() {
        string rewardId = String.Empty;
        int rewardAmount = 0;
        if (MainSingleton.PlayerData.IsCVAMissionRewardAvailable()) {
            rewardId = MainSingleton.PlayerData.GetCVAMissionRewardId();
            rewardAmount = MainSingleton.PlayerData.GetCVAMissionRewardAmount();
        } else {
            rewardId = MainSingleton.PlayerData.GetCVARewardId();
            rewardAmount = MainSingleton.PlayerData.GetCVARewardAmount();
        }
        // The partner in this analytics record is a fixed value rather than the last ad partner
        // played.
        AdvertisingPartners partner = AdvertisingPartners.ADCOLONY;
        CVAOffer offer = new CVAOffer(GameStatistic.GetValueString("mission_name"),GameStatistic.GetValueString("mission_result"), rewardId, rewardAmount, GameStatisticAnalytics.CurrentCVAOfferPlacement, partner);
        return offer;
    }

    /// <summary>
    /// Sets up the single-button offer screen. A pending mission reward is offered directly.
    /// Otherwise the regular rotation is advanced past unavailable entries, and the popup shows
    /// either a lock countdown or a watch-now offer.
    /// </summary>
    void OfferReward() {
        GameAnalytics.ADWindow( GetCVAOffer() );
        EnableButton2(false);
        if (MainSingleton.PlayerData.IsCVAMissionRewardAvailable()) {
            if (AStats_Wrapper.Instance != null) {
                AStats_Wrapper.Instance.LogCVAStep(AStats_Wrapper.CVAStep.CVA_OFFERED);
            }
            _cvaIsLocked = false;
            SetCVAShopItemImage();
            _title.text = Strings.GetString("FREE ITEMS");
            _message.text = Strings.GetString("WATCH VIDEOS FOR FREE CONSUMABLES!");
            _button1.SetStyle(UIMainButton.Style.Positive);
            _button1.label1.text = Strings.GetString("WATCH NOW");
            // The handler closes first, then logs the click and registers a failure callback that
            // shows the not-available popup. It then clears WatchVideoButtonPressed and plays an
            // ad from the mission ad zone. Without an AAds_Wrapper instance, only the close and
            // the log happen.
            _button1.onClick = delegate() {
                Close();
				if (AStats_Wrapper.Instance != null) {
                    AStats_Wrapper.Instance.LogCVAStep(AStats_Wrapper.CVAStep.CVA_CLICKED);
                }

                if (AAds_Wrapper.Instance != null) {
                    AAds_Wrapper.Instance.CVAFailedCallback = delegate() {
                        VideoAdsHelper.ShowNotAvailablePopup();
                    };
                    AAds_Wrapper.Instance.WatchVideoButtonPressed = false;
                    AAds_Wrapper.Instance.ShowVideoAd(MainSingleton.PlayerData.GetCVAMissionAdZone());                       
                }
            };
            // Replaces the Awake close handler. Declining a mission offer therefore clears the
            // pending mission reward, but neither advances the regular CVA nor clears ad
            // callbacks.
            _closeButton.onClick = delegate() { 
                MainSingleton.PlayerData.SetCVAMissionReward(string.Empty, 0, string.Empty);
                Close();
            };

        } else {
            if (MainSingleton.PlayerData.IsCVALocked() == false) {
                // Bounds the skip loop. With 3 configured items, triesLeft runs 3, 2, 1, 0, -1, so
                // at most 4 NextCVA calls are made before giving up.
                int triesLeft = CVAHelper.Config.items.Count;
                while ((MainSingleton.PlayerData.IsCVARewardAvailable() == false) && (MainSingleton.PlayerData.IsCVALocked() == false)) {
                    // do this because some CVA items maybe deprecated
                    MainSingleton.PlayerData.NextCVA();
                    triesLeft--;
                    if (triesLeft < 0) {
                        break;
                    }
                }
                // If no usable reward was found and nothing is locked, the popup closes since
                // there is nothing to offer.
                if ((MainSingleton.PlayerData.IsCVALocked() == false) && (MainSingleton.PlayerData.IsCVARewardAvailable() == false)) {
                    Close();
                }
            }
            if ((MainSingleton.PlayerData.IsCVALocked()) ) {
                // Locked: the popup shows the countdown with a single OK button and lets Update
                // keep it current.
                _cvaIsLocked = true;
                SetCVAShopItemImage();
                _title.text = Strings.GetString("FREE ITEMS");
                _message.text = Strings.GetString("MORE VIDEOS IN") + " " + GetCVALockTimeLeftString();
                _button1.SetStyle(UIMainButton.Style.Positive);
                _button1.label1.text = Strings.GetString("OKAY");
                _button1.onClick = delegate() {
                    Close();
                };
            } else {
                if (AStats_Wrapper.Instance != null) {
                    AStats_Wrapper.Instance.LogCVAStep(AStats_Wrapper.CVAStep.CVA_OFFERED);
                }
                _cvaIsLocked = false;
                SetCVAShopItemImage();
                _title.text = Strings.GetString("FREE ITEMS");
                _message.text = Strings.GetString("WATCH VIDEOS FOR FREE CONSUMABLES!");
                _button1.SetStyle(UIMainButton.Style.Positive);
                _button1.label1.text = Strings.GetString("WATCH NOW");
                // Same flow as the mission watch button, except that the ad comes from the regular
                // CVA ad zone.
                _button1.onClick = delegate() {
                    Close();
					if (AStats_Wrapper.Instance != null) {
                        AStats_Wrapper.Instance.LogCVAStep(AStats_Wrapper.CVAStep.CVA_CLICKED);
                    }

                    if (AAds_Wrapper.Instance != null) {
                        AAds_Wrapper.Instance.CVAFailedCallback = delegate() {
                            VideoAdsHelper.ShowNotAvailablePopup();
                        };
                        AAds_Wrapper.Instance.WatchVideoButtonPressed = false;
                        AAds_Wrapper.Instance.ShowVideoAd(MainSingleton.PlayerData.GetCVAAdZone());
                    }
                };
            }
        }
    }

    /// <summary>
    /// Runs after an ad has been watched. It grants the pending mission reward or the current
    /// regular reward and shows a delivery popup. It then consumes that reward so it is not granted
    /// twice, and finally shows either claim and earn-more buttons or a final screen.
    /// </summary>
    void ReceiveReward() {
        _cvaIsLocked = false;
        if (MainSingleton.PlayerData.IsCVAMissionRewardAvailable()) {
            // A mission reward is a one-off, so automatic reopening is turned off for it.
            _autoOffer = false;
        } else {
            _autoOffer = true;
        }
        string rewardName = String.Empty;
        string rewardId = String.Empty;
        int rewardAmount;
        bool rewardIsMysteryBox = false;
		if (AStats_Wrapper.Instance != null) {
            AStats_Wrapper.Instance.LogCVAStep(AStats_Wrapper.CVAStep.CVA_AWARDED);
        }
        if (MainSingleton.PlayerData.IsCVAMissionRewardAvailable()) {
            // CVA because of claimed mission
            rewardIsMysteryBox = MainSingleton.PlayerData.CVAMissionRewardIsMysteryBox();
            rewardName = MainSingleton.PlayerData.GetCVAMissionRewardName();
            rewardId = MainSingleton.PlayerData.GetCVAMissionRewardId();
            rewardAmount = MainSingleton.PlayerData.GetCVAMissionRewardAmount();
        } else {
            // Normal CVA
            rewardIsMysteryBox = MainSingleton.PlayerData.CVARewardIsMysteryBox();
            rewardName = MainSingleton.PlayerData.GetCVARewardName();
            rewardId = MainSingleton.PlayerData.GetCVARewardId();
            rewardAmount = MainSingleton.PlayerData.GetCVARewardAmount();
        }
        CVAOffer offer = new CVAOffer(GameStatistic.GetValueString("mission_name"),GameStatistic.GetValueString("mission_result"), rewardId, rewardAmount, GameStatisticAnalytics.CurrentCVAOfferPlacement);
        GameAnalytics.ADConversation( offer );

        // The partner and funding source tag every grant below in the currency and item logs.
        string advecrtisingPartner = VideoAdsHelper.LastAdvertisingPartnerPlayed.ToString();
        string fundingSource = "AD";
        // Currencies are checked by id first. Any other id is looked up as a mystery box, then a
        // consumable, suit and weapon, and the first match is granted. An id matching none of
        // these grants nothing and shows no popup.
        if (Utils.IsHardCurrency(rewardId)) {
            MainSingleton.PlayerData.AddHardCurrency(rewardAmount, PlayerData.HCSource.VideoAds, advecrtisingPartner, fundingSource);
            MainSingleton.NUI.ShowCurrencyDeliveredPopup(rewardAmount, Utils.HardCurrencyName());
        }
        else if (Utils.IsSoftCurrency(rewardId)) {
            MainSingleton.PlayerData.AddSoftCurrency(rewardAmount, PlayerData.SCSource.VideoAds, advecrtisingPartner, fundingSource);
            MainSingleton.NUI.ShowCurrencyDeliveredPopup(rewardAmount, Utils.SoftCurrencyName());
        }
        else if (Utils.IsGemsCurrency(rewardId)) {
            MainSingleton.PlayerData.AddGemsCurrency(rewardAmount, PlayerData.GCSource.VideoAds, advecrtisingPartner, fundingSource);
            MainSingleton.NUI.ShowCurrencyDeliveredPopup(rewardAmount, Utils.GemsCurrencyName());
        }
        else {
            MysteryBoxShopItem mb = MainSingleton.ShopData.FindMysteryBoxItemByGameId(rewardId);
            if (mb != null) {
                // A mystery box is granted as rewardAmount free spins, stored under the box id
                // with a "_free" suffix.
                MainSingleton.PlayerData.AddMysteryBoxSpinCount(mb.id + "_free", rewardAmount);
                GameAnalytics.ReceiveItem( mb.IdForAnalytics, mb.ItemCategoryForAnalytics, mb.NameForAnalytics,
                                              mb.CurrencyTypeForAnalytics, mb.CurrencyAmountForAnalytics, rewardAmount, 
                                              mb.RegionNumberForAnalytics.ToString(), advecrtisingPartner, fundingSource);
                MainSingleton.NUI.ShowItemBoughtPopup(mb);
            }
            else {
                ConsumableShopItem cs = MainSingleton.ShopData.FindConsumableItemByGameId(rewardId);
                if (cs != null) {
                    // Consumables are given once per unit, so an amount of 3 calls Give three
                    // times. Suits and weapons below are given once whatever the amount.
                    for (int i=0; i<rewardAmount; i++) {
                        cs.Give(advecrtisingPartner, fundingSource);
                    }
                    MainSingleton.NUI.ShowItemBoughtPopup(cs);
                }
                else {
                    SuitShopItem sits = MainSingleton.ShopData.FindSuitItemByGameId(rewardId);
                    if (sits != null) {
                        sits.Give();
                        MainSingleton.NUI.ShowItemBoughtPopup(sits);
                    }
                    else {
                        WeaponShopItem wsis = MainSingleton.ShopData.FindWeaponItemByGameId(rewardId);
                        if (wsis != null) {
                            wsis.Give();
                            MainSingleton.NUI.ShowItemBoughtPopup(wsis);
                        }
                    }
                }
            }
        }
        // Runs before the reward is consumed, so a pending mission reward's icon is still the one
        // shown.
        SetCVAShopItemImage();
        if (MainSingleton.PlayerData.IsCVAMissionRewardAvailable()) {
            // delete the mission item to avoid giving the refward twice
            MainSingleton.PlayerData.SetCVAMissionReward(string.Empty, 0, string.Empty);
        }
        else if (MainSingleton.PlayerData.IsCVARewardAvailable()) {
            // Advancing the rotation consumes this reward. The IsCVARewardAvailable check below
            // then decides whether another one can be offered.
            MainSingleton.PlayerData.NextCVA();
        }
        // When another regular reward is ready, both buttons show: Claim opens the shop on the
        // granted item, and Earn More reopens the popup in offer mode.
        if (MainSingleton.PlayerData.IsCVARewardAvailable()) {
              _title.text = Strings.GetString("FREE ITEMS");
              // The colour prefix tints the reward name, and NGUI's [-] tag restores the previous
              // colour.
              _message.text = UIUtil.ToNGUIString(Const.CURRENCY_2_COLOR)  + Strings.GetString("YOU'VE EARNED") + " " + rewardName +  "[-] " + Strings.GetString("WATCH MORE TO MORE ITEMS");
            if (rewardIsMysteryBox) {
                // mystery box settings
                EnableButton2(true);
                _button1.SetStyle(UIMainButton.Style.Normal);
                _button1.label1.text = Strings.GetString("CLAIM");
                _button1.onClick = delegate() {
                    // For a mystery box, the shop opens on the consumable found under the reward
                    // id.
                    MainSingleton.NUI.OpenShopScreen(MainSingleton.ShopData.FindConsumableItemByGameId(rewardId));
                    Close();
                };
                _button2.SetStyle(UIMainButton.Style.Positive);
                _button2.label1.text = Strings.GetString("EARN MORE");
                _button2.onClick = delegate() {
                    Close();
                    Open().Init(CVAPopupMode.OfferReward);
                };
            } else {
                // consuamble setting and the rest
                EnableButton2(true);
                _button1.SetStyle(UIMainButton.Style.Normal);
                _button1.label1.text = Strings.GetString("CLAIM");
                _button1.onClick = delegate() {
                    // Other rewards are resolved by id through the shop config. The as-cast passes
                    // null to OpenShopScreen when the item is not a CommonShopItem.
                    object newObject = MainSingleton.ShopData.ShopConfig.FindItemById(rewardId);
                    MainSingleton.NUI.OpenShopScreen(newObject as CommonShopItem);
                    Close();
                };
                _button2.SetStyle(UIMainButton.Style.Positive);
                _button2.label1.text = Strings.GetString("EARN MORE");
                _button2.onClick = delegate() {
                    Close();
                    Open().Init(CVAPopupMode.OfferReward);
                };
            }
        } else {
            // last reward gets shown, no cva left, so add button automatically becomes to close popup.
            EnableButton2(false);
            // No reward is left, so the lock state is set. With _autoOffer on, Update then polls
            // the lock and reopens in offer mode once it ends.
            _cvaIsLocked = true;
            _title.text = Strings.GetString("FREE ITEMS");
            _message.text = Strings.GetString("YOU'VE EARNED") + " " + rewardName;
            if (rewardIsMysteryBox) {
                // mystery box settings
                _button1.SetStyle(UIMainButton.Style.Normal);
                _button1.label1.text = Strings.GetString("CLAIM");
                _button1.onClick = delegate() {
                    MainSingleton.NUI.OpenShopScreen(MainSingleton.ShopData.FindConsumableItemByGameId(rewardId));
                    Close();
                };
            } else {
                // consuamble setting and the rest
                _button1.SetStyle(UIMainButton.Style.Positive);
                _button1.label1.text = Strings.GetString("OKAY");
                _button1.onClick = delegate() {
                    Close();
                };
            }
        }
    }
}
