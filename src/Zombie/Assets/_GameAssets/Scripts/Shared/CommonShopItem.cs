/*
 * Turns the raw XML fields into effective shop values and runs the buy flow for an abstract item
 * whose subclasses implement Give. Price properties weigh the configured sale price against any
 * active player offer and keep the cheaper one. IsOnSale then decides whether price and price2
 * report the sale or the base value. Purchase checks and deducts the chosen currency and reports
 * it to analytics. It then calls OnPurchase, which consumes the offer, grants the item and fires
 * the callbacks, and flushes storage afterwards. Static helpers scan shop groups for timed sales
 * to drive badge, timer and counter widgets, sharing one static scratch list that each call clears
 * first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public abstract partial class CommonShopItem : BaseShopItem
{
    /// <summary>
    /// Defaults to an empty lambda so OnPurchase can invoke it without a null check. XmlIgnore
    /// keeps the delegate out of serialization.
    /// </summary>
    [XmlIgnore]
    public Action onStateChange = () => { };

    [XmlIgnore]
    public Action onActualPurchase = () => { };

    /// <summary>
    /// Written by Give(itemSource, itemSourceType) before the abstract Give runs, and read back by
    /// the analytics source properties. Stays empty until the first such call.
    /// </summary>
    private string _itemSource = string.Empty;
    private string _itemSourceType = string.Empty;

    [XmlIgnore]
    public string gameId_ { get { return _gameId; } set { _gameId = value; } }
    public int basePrice { get { return _basePrice ?? 0; } }
    public int basePrice2 { get { return _basePrice2 ?? 0; } }
    public bool hidden { get { return _hidden ?? false; } }

    public bool isSale
    {
        get
        {
            bool isSale = false;
            if (!string.IsNullOrEmpty(_isSale))
            {
                isSale = (_isSale.ToLower() == "true");
            }
            return isSale;
        }
    }

    /// <summary>
    /// A LIMITED offer for this id makes the item count as timed whatever the XML says. Otherwise
    /// the "isSaleWithTimer" text is parsed like isSale.
    /// </summary>
    public bool isSaleWithTimer
    {
        get
        {
            OfferData offerData = MainSingleton.PlayerData.GetActiveOffer(id);
            if (offerData != null && offerData.offerType == OfferType.LIMITED)
            {
                return true;
            }
            bool isSale = false;
            if (!string.IsNullOrEmpty(_isSaleWithTimer))
            {
                isSale = _isSaleWithTimer.ToLower() == "true";
            }
            return isSale;
        }
    }

    /// <summary>
    /// Returns the active offer only when its discounted base price is strictly below the
    /// configured sale price; a missing sale price compares as int.MaxValue, so any discounting
    /// offer then wins. Example: base 1000 with discount 30 gives offerPrice 700, so a sale price
    /// of 800 returns the offer and 600 returns null. Integer division truncates: 999 at 25 gives
    /// 74925/100 = 749. offerPrice is set even when null is returned.
    /// </summary>
    OfferData GetActiveOfferBetterThenSale(int bPrice, int? sPrice, out int offerPrice)
    {
        offerPrice = 0;
        OfferData offerData = MainSingleton.PlayerData.GetActiveOffer(id);
        if (offerData != null && offerData.offerType != OfferType.NONE && offerData.discount > 0)
        {
            offerPrice = bPrice * (100 - offerData.discount) / 100;
            if ((sPrice ?? int.MaxValue) > offerPrice)
            {
                 return offerData;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the offer price when the offer beats the configured sale price. Otherwise returns
    /// the configured sale price, or 0 when none is set.
    /// </summary>
    public int salePrice
    {
        get
        {
            int offerPrice;
            if (GetActiveOfferBetterThenSale(basePrice, _salePrice,out offerPrice) != null)
            {
                return offerPrice;
            }
            return _salePrice ?? 0;
        }
    }

    /// <summary>
    /// The ?? operator binds looser than the subtraction, so the whole expression is the fallback.
    /// If neither an offer nor a configured discount exists, the percentage is derived from
    /// salePrice. Example: base 1000 and salePrice 750 give 100 - 75 = 25.
    /// </summary>
    public int saleDiscount
    {
        get
        {
            int offerPrice;
            OfferData offerData = GetActiveOfferBetterThenSale(basePrice, _salePrice, out offerPrice);
            if (offerData != null)
            {
                return offerData.discount;
            }
            return _saleDiscount ?? 100 - Mathf.RoundToInt((float)salePrice * 100f / (float)basePrice);
        }
    }

    /// <summary>
    /// Same choice as salePrice, for the second currency slot, measured against basePrice2.
    /// </summary>
    public int salePrice2
    {
        get
        {
            int offerPrice;
            if (GetActiveOfferBetterThenSale(basePrice2, _salePrice2, out offerPrice) != null)
            {
                return offerPrice;
            }
            return _salePrice2 ?? 0;
        }
    }

    /// <summary>
    /// Same derivation as saleDiscount, using salePrice2 and basePrice2.
    /// </summary>
    public int saleDiscount2
    {
        get
        {
            int offerPrice;
            OfferData offerData = GetActiveOfferBetterThenSale(basePrice2, _salePrice2, out offerPrice);
            if (offerData != null)
            {
                return offerData.discount;
            }
            return _saleDiscount2 ?? 100 - Mathf.RoundToInt((float)salePrice2 * 100f / (float)basePrice2);
        }
    }

    /// <summary>
    /// Defaults: unlock level 0, first region 1 and last region unbounded.
    /// </summary>
    public int? unlockLevel { get { return _unlockLevel ?? 0; } }
    public int? firstShowRegion { get { return _firstShowRegion ?? 1; } }
    public int? lastShowRegion { get { return _lastShowRegion ?? int.MaxValue; } }
    /// <summary>
    /// Converts the 1-based configured region into the 0-based index that readyToShow compares with
    /// CurrentRegion and the region loop, so region 1 becomes 0. When _lastShowRegion is absent,
    /// LastShowRegionFromZero yields 0, while lastShowRegion yields int.MaxValue.
    /// </summary>
    public int FirstShowRegionFromZero { get { return (_firstShowRegion ?? 1) - 1; } }
    public int LastShowRegionFromZero { get { return (_lastShowRegion ?? 1) - 1; } }
    public bool notifyWhenAvailable { get { return _notifyWhenAvailable ?? false; } }

    /// <summary>
    /// Localized through the badge id when one is set, otherwise an empty string. hasBadge checks
    /// the same id.
    /// </summary>
    public string badge
    {
        get
        {
            return string.IsNullOrEmpty(_badgeId) ? string.Empty : Zenmetor.Localization.Strings.GetString(_badgeId);
        }
    }

    public Color badgeColor
    {
        get
        {
            return string.IsNullOrEmpty(_badgeColor) ? Color.gray : NGUITools.ParseColor(_badgeColor);
        }
    }

    public bool hasBadge
    {
        get
        {
            return !string.IsNullOrEmpty(_badgeId);
        }
    }

    /// <summary>
    /// Runs the base override, then passes each XML field of this item, paired by ref with the
    /// matching field of other, to OverrideValue. other is cast with as, so it must be a
    /// CommonShopItem for these field accesses to work.
    /// </summary>
    public override void Override(ShopConfigItem other)
    {
        base.Override(other);

        var commonItem = other as CommonShopItem;
        OverrideValue(ref commonItem._gameId, _gameId);
        OverrideValue(ref commonItem._basePrice, _basePrice);
        OverrideValue(ref commonItem._basePrice2, _basePrice2);
        OverrideValue(ref commonItem.currency, currency);
        OverrideValue(ref commonItem.currency2, currency2);
        OverrideValue(ref commonItem._isSale, _isSale);
        OverrideValue(ref commonItem._isSaleWithTimer, _isSaleWithTimer);
        OverrideValue(ref commonItem._hidden, _hidden);
        OverrideValue(ref commonItem._salePrice, _salePrice);
        OverrideValue(ref commonItem._saleDiscount, _saleDiscount);
        OverrideValue(ref commonItem._salePrice2, _salePrice2);
        OverrideValue(ref commonItem._saleDiscount2, _saleDiscount2);
        OverrideValue(ref commonItem._unlockLevel, _unlockLevel);
        OverrideValue(ref commonItem._firstShowRegion, _firstShowRegion);
        OverrideValue(ref commonItem._lastShowRegion, _lastShowRegion);
        OverrideValue(ref commonItem._notifyWhenAvailable, _notifyWhenAvailable);
        OverrideValue(ref commonItem._badgeId, _badgeId);
        OverrideValue(ref commonItem._badgeColor, _badgeColor);
    }

    /// <summary>
    /// Subclasses grant the item here. Store purchases reach it through Give(itemSource,
    /// itemSourceType), which records the analytics source first.
    /// </summary>
    public abstract void Give();
    
    /// <summary>
    /// A configured sale price applies only while IsOnSale holds; otherwise the base price is
    /// returned even if a sale price exists.
    /// </summary>
    public int price { get { return IsOnSale() ? salePrice : basePrice; } }
    public int price2 { get { return IsOnSale() ? salePrice2 : basePrice2; } }
    /// <summary>
    /// Bought items are always shown, and hidden items only while on sale. After that the store's
    /// region mode decides. In current-region mode the item shows when CurrentRegion lies within
    /// [first, last] in 0-based terms; for example, first 2 and last 3 cover indexes 1 and 2. In
    /// opened-region mode it also needs base.readyToShow and at least one unlocked region inside
    /// the range. Any other mode shows the item.
    /// </summary>
    public override bool readyToShow
    {
        get
        {
            if (IsBought())
            {
                return true;
            }
            if (hidden && !IsOnSale())
            {
                return false;
            }
            switch (RegionsHelper.Instance.StateShowWeaponInStore)
            {
                case RegionsHelper.ShowWeaponInStoreState.ShowWeaponInStoreForCurrentRegion:
                    {
                        return !(FirstShowRegionFromZero > MainSingleton.PlayerData.CurrentRegion
                            || LastShowRegionFromZero < MainSingleton.PlayerData.CurrentRegion);
                    }
                case RegionsHelper.ShowWeaponInStoreState.ShowWeaponInStoreForOpenedRegion:
                    if (!base.readyToShow) { return false; }
                    if (!RegionsHelper.Exists) { return false; }
                    // Returns on the first unlocked region index inside the range, and locked
                    // regions are skipped. If the loop ends without a match, the item stays
                    // hidden.
                    for (int index = 0; index < RegionsHelper.GetRegionsCount(); index++)
                    {
                        if (MainSingleton.LevelProgression.IsRegionLocked(index))
                        {
                            continue;
                        }
                        if (FirstShowRegionFromZero <= index
                            && LastShowRegionFromZero >= index)
                        {
                            return true;
                        }
                    }
                    return false;
                default: { return true; }
            }

        }
    }

    /// <summary>
    /// When a subclass returns true, Purchase skips the price check and payment and goes straight
    /// to OnPurchase.
    /// </summary>
    public virtual bool IsPurchasedWhenGiven()
    {
        return false;
    }

    public virtual bool CanBeBought()
    {
        // default behaviour: true
        return true;
    }

    public virtual bool CanBeEquipped()
    {
        return false;
    }

    public virtual bool CanBeUpgraded()
    {
        return false;
    }

    /// <summary>
    /// readyToShow calls this first. IsWithTimerItem and SetSaleCount use it to exclude owned
    /// weapons.
    /// </summary>
    public virtual bool IsBought()
    {
        return false;
    }

    public virtual bool IsEquipped()
    {
        return false;
    }

    public virtual void Upgrade() { }

    public virtual void Equip() { }

    public virtual bool IsLocked()
    {
        return false;
    }

    /// <summary>
    /// The sale check runs before Give because IsOnSale reads the active offer. Deactivating it
    /// afterwards means prices revert to the non-offer values. The callbacks fire after Give so
    /// listeners observe the granted state.
    /// </summary>
    protected virtual void OnPurchase()
    {
        if (IsOnSale())
        {
            OfferData offerData = MainSingleton.PlayerData.GetActiveOffer(id);
            if (offerData != null)
            {
                MainSingleton.PlayerData.DeactivateOfferForItem(id);
            }
        }

        Give("STORE", "STORE");
        onStateChange();
        onActualPurchase();
    }

    /// <summary>
    /// The source fields are stored before Give runs, so the analytics properties report this
    /// source from then on.
    /// </summary>
    public void Give(string itemSource, string itemSourceType)
    {
        _itemSource = itemSource;
        _itemSourceType = itemSourceType;
        Give();
    }

    /// <summary>
    /// Grants through OnPurchase without the currency check, the deduction or the storage flush
    /// that Purchase performs.
    /// </summary>
    public override void ForceGive()
    {
        OnPurchase();
    }

    /// <summary>
    /// Pays in currency when that is set and otherwise in currency2, with the matching effective
    /// price. Example: currency empty, currency2 "hard" and price2 50 checks and deducts 50 hard
    /// currency.
    /// </summary>
    public override void Purchase()
    {
        if (!IsPurchasedWhenGiven())
        {
            bool mayBeBought = false;
            string currencyType = (!string.IsNullOrEmpty(currency)) ? currency : currency2;
            int price = (!string.IsNullOrEmpty(currency)) ? this.price : this.price2;
            // A weapon sold for soft currency opens the restriction popup and returns without
            // charging while its first region lies beyond the current one. This test reads
            // currency, not the fallback currencyType.
            if(currency == "soft" && this is WeaponShopItem)
            {
                WeaponShopItem item = this as WeaponShopItem;
                PlayerWeaponData weaponData = item.GetWeaponData();
                if(weaponData.FirstRegionFromZero > MainSingleton.PlayerData.CurrentRegion)
                {
                    PurchaseRestrictionPopup.Open(item);
                    return;
                }
            }
            // After the funds check, the branch matching the currency type deducts the price and
            // reports the sink with the item's name, category and region. An unrecognized type is
            // only logged, nothing is deducted, and mayBeBought is still set.
            if (MainSingleton.PlayerData.IsEnoughMoney(currencyType, price))
            {
                string analNameId = NameForAnalytics;
                string analItemCat = ItemCategoryForAnalytics;
                string analRegion = RegionNumberForAnalytics.ToString();
                if (Utils.IsSoftCurrency(currencyType))
                {
                    MainSingleton.PlayerData.ReduceSoftCurrency(price);
                    GameAnalytics.SinkSC(
                        price,
                        id,
                        analNameId,
                        analItemCat,
                        analRegion);
                }
                else if (Utils.IsHardCurrency(currencyType))
                {
                    MainSingleton.PlayerData.ReduceHardCurrency(price);
                    GameAnalytics.SinkHC(
                        price,
                        id,
                        analNameId,
                        analItemCat,
                        analRegion);
                }
                else if (Utils.IsGemsCurrency(currencyType))
                {
                    MainSingleton.PlayerData.ReduceGemsCurrency(price);
                    GameAnalytics.SinkGC(
                        price,
                        id,
                        analNameId,
                        analItemCat,
                        analRegion);
                }
                else
                {
                    this.LogError("itemId = {0} invalid currency = {1}, price = {2}", id, currencyType, price);
                }

                mayBeBought = true;
            }
            else
            {
                this.LogError("CANNOT BUY {0}", id);
            }

            // Packs and mystery boxes open the not-enough-money view with no texture. Other items
            // pass the shop screen's model texture when a ShopScreen is found under NUI, and null
            // otherwise.
            if (!mayBeBought)
            {
                if (this is PackShopItem || this is MysteryBoxShopItem)
                {
                    MainSingleton.NUI.ShowNotEnoughMoney(null, currencyType, price);
                }
                else
                {
                    GameObject shopScreenObject = Util.FindChildWithComponent<ShopScreen>(MainSingleton.NUI);
                    ShopScreen shopScreen = shopScreenObject ? shopScreenObject.GetComponent<ShopScreen>() : null;
                    MainSingleton.NUI.ShowNotEnoughMoney(shopScreen ? shopScreen.shopModelTexture : null, currencyType, price);
                }
            }
            else
            {
                // Flushing after OnPurchase persists the deducted currency and the granted item
                // together.
                OnPurchase();
                StorageManagerCached.Flush();
            }
        }
        else
        {
            OnPurchase();
            StorageManagerCached.Flush();
        }
    }

    /// <summary>
    /// Returns ticks, not seconds. A LIMITED offer with time remaining takes priority; for example,
    /// 90 seconds becomes 900,000,000 ticks. Otherwise the value comes from overrideTimeLeft.
    /// </summary>
    public long GetSaleTimeLeft()
    {
        int timeLeftInSeconds = 0;
        OfferData offerData = MainSingleton.PlayerData.GetActiveOffer(id, out timeLeftInSeconds);
        if (offerData != null && offerData.offerType == OfferType.LIMITED)
        {
            TimeSpan time = new TimeSpan(0, 0, timeLeftInSeconds);
            long timeLeft = time.Ticks;
            if (timeLeft > 0)
            {
                return timeLeft;
            }
        }
        return overrideTimeLeft.Ticks;
    }

	/// <summary>
	/// Splits the remaining ticks into days, hours, minutes and seconds, with hours kept below 24.
	/// Example: 93784 s is 1 day plus 7384 s, that is 02:03:04, giving "1 " + the localized DAY + "
	/// 02:03:04". Zero days shows only hh:mm:ss. Two or more days show the day count padded to two
	/// digits with the localized DAYS.
	/// </summary>
	public string GetSaleTimeString()
    {
        long timeLeft = GetSaleTimeLeft();
        long totalSeconds   = timeLeft / TimeSpan.TicksPerSecond;
        long seconds        = totalSeconds;
        long minutes        = (seconds / 60);
        seconds -= minutes * 60;
        long hours          = (minutes / 60);
        minutes -= hours * 60;
        long days           = (hours / 24);
        hours -= days * 24;

        TimeSpan time = new TimeSpan(0, (int)hours, (int)minutes, (int)seconds);
        string timeStr;
        if (days == 0)
        {
            timeStr = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        }
        else if( days == 1 )
        {
            timeStr = "1 " + Zenmetor.Localization.Strings.GetString("DAY") + " " + string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        }
        else
        {
            timeStr = string.Format("{0:00}", days) + " " + Zenmetor.Localization.Strings.GetString("DAYS") + " " + string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        }

        return timeStr;
    }

    /// <summary>
    /// Two routes lead to a sale, and both need CanBeBought. The first is an active offer with a
    /// positive discount; a LIMITED offer also needs seconds remaining. The second is an XML sale:
    /// always on when untimed, and on while GetSaleTimeLeft is positive when timed.
    /// </summary>
    public virtual bool IsOnSale()
    {
        int timeLeftInSeconds = 0;
        OfferData offerData = MainSingleton.PlayerData.GetActiveOffer(id, out timeLeftInSeconds);
        if (CanBeBought() && offerData != null && offerData.offerType != OfferType.NONE && offerData.discount > 0)
        {
            if ((offerData.offerType == OfferType.LIMITED) ? (timeLeftInSeconds > 0) : true)
            {
                return true;
            }
        }
        if (CanBeBought() && isSale)
        {
            if (!isSaleWithTimer)
            {
                return true;
            }
            if (GetSaleTimeLeft() > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when the VIP events service returns a reward config for this id that is marked
    /// exclusive.
    /// </summary>
    public bool IsExclusiveVIPEventReward()
    {
        VIPEventTierRewardConf rewardConf = MainSingleton.VIPEventsService.GetRewardConfigForOpenedLevels(id);
        return rewardConf != null && rewardConf.exclusive;
    }

    public virtual string GetUpgradeTreeId()
    {
        return string.Empty;
    }

    public virtual string GetUpgradeTreeEntity()
    {
        return string.Empty;
    }

    public virtual string GetShopDescription()
    {
        return string.Empty;
    }

    /// <summary>
    /// Hides the badge and timer first so a reused plate never keeps stale sale state. A price
    /// counts as discounted only while the item is on sale, below its base price and above 0. When
    /// both prices qualify, the badge shows the larger discount. Already purchased packs get no
    /// badge. The timer starts only for timed sales.
    /// </summary>
    private static void SetupSale(BaseShopItemPlate plate_, CommonShopItem commonShopItem)
    {
        CommonShopItemPlate plate = (plate_ as CommonShopItemPlate);

        plate.saleBadgeBackground.gameObject.SetActive(false);
        plate.saleBadgeText.gameObject.SetActive(false);
        plate.saleTimerRoot.gameObject.SetActive(false);

        bool priceAvailable = commonShopItem.IsOnSale() && commonShopItem.basePrice > commonShopItem.price && commonShopItem.price > 0;
        bool price2Available = commonShopItem.IsOnSale() && commonShopItem.basePrice2 > commonShopItem.price2 && commonShopItem.price2 > 0;
        if (commonShopItem.IsOnSale() && (!(commonShopItem is PackShopItem) || !(commonShopItem as PackShopItem).IsPurchased()))
        {
            if (priceAvailable && price2Available)
            {
                plate.saleBadgeBackground.gameObject.SetActive(true);
                plate.saleBadgeText.gameObject.SetActive(true);

                if (commonShopItem.saleDiscount > commonShopItem.saleDiscount2)
                {
                    plate.saleBadgeText.text = commonShopItem.saleDiscount.ToString() + Zenmetor.Localization.Strings.GetString("%\nOFF");
                }
                else
                {
                    plate.saleBadgeText.text = commonShopItem.saleDiscount2.ToString() + Zenmetor.Localization.Strings.GetString("%\nOFF");
                }
            }
            else if (priceAvailable)
            {
                plate.saleBadgeBackground.gameObject.SetActive(true);
                plate.saleBadgeText.gameObject.SetActive(true);
                plate.saleBadgeText.text = commonShopItem.saleDiscount.ToString() + Zenmetor.Localization.Strings.GetString("%\nOFF");
            }
            else if (price2Available)
            {
                plate.saleBadgeBackground.gameObject.SetActive(true);
                plate.saleBadgeText.gameObject.SetActive(true);
                plate.saleBadgeText.text = commonShopItem.saleDiscount2.ToString() + Zenmetor.Localization.Strings.GetString("%\nOFF");
            }

            if (commonShopItem.isSaleWithTimer)
            {
                plate.StartSaleTimer(commonShopItem);
            }
        }
        else
        {
            plate.saleBadgeBackground.gameObject.SetActive(false);
            plate.saleBadgeText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An outfit suit advertises the sale of its best-discounted piece: a non-outfit SuitShopItem
    /// whose outfitId equals this id and which is on sale. If no piece qualifies, the plate gets no
    /// sale setup here. The lambda is invoked twice, so the scan runs again for the SetupSale call.
    /// </summary>
    public override void SetupShopPlate(BaseShopItemPlate plate_)
    {
        base.SetupShopPlate(plate_);

        if (this is SuitShopItem && (this as SuitShopItem).pieceType == SuitPieceType.OUTFIT)
        {
            var saleItem = new Func<SuitShopItem>(
              () =>
              {
                  SuitShopItem item = null;
                  // Compares each item's best discount across the price slots it has available.
                  // The test is strictly greater, so on a tie the piece found first is kept. When
                  // item is still null, the first candidate is always accepted.
                  Func<SuitShopItem, bool> isBetter = (otherItem) =>
                  {
                      if (item == null) return true;
                      int discountDefault = 0;
                      if (item.IsDefaultPriceAvailable())
                          discountDefault = Mathf.Max(discountDefault, item.saleDiscount);
                      if (item.IsSecondPriceAvailable())
                          discountDefault = Mathf.Max(discountDefault, item.saleDiscount2);

                      int discountOther = 0;
                      if (otherItem.IsDefaultPriceAvailable())
                          discountOther = Mathf.Max(discountOther, otherItem.saleDiscount);
                      if (otherItem.IsSecondPriceAvailable())
                          discountOther = Mathf.Max(discountOther, otherItem.saleDiscount2);

                      return discountOther > discountDefault;
                  };

                  foreach (var i in MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>())
                  {
                      if (i.pieceType != SuitPieceType.OUTFIT && i.outfitId == id && i.IsOnSale() && isBetter(i))
                      {
                          item = i;
                      }
                  }
                  return item;
              }
            );

            if (saleItem() != null)
            {
                SetupSale(plate_, saleItem());
            }
        }
        else
        {
            SetupSale(plate_, this);
        }
    }

    /// <summary>
    /// A positive effective price marks the slot as in use; it reads price2 or price, so a sale
    /// value counts.
    /// </summary>
    public bool IsSecondPriceAvailable()
    {
        return price2 > 0;
    }

    public bool IsDefaultPriceAvailable()
    {
        return price > 0;
    }

    public override string NameForAnalytics
    {
        get { return nameId; }
    }

    public override string ItemSourceForAnalytics
    {
        get { return _itemSource; }
    }

    public override string ItemSourceTypeForAnalytics
    {
        get { return _itemSourceType; }
    }

    /// <summary>
    /// Prefers the first price slot, falls back to the second, and reports 0 when neither is
    /// positive. CurrencyTypeForAnalytics follows the same order.
    /// </summary>
    public override int CurrencyAmountForAnalytics
    {
        get
        {
            int currencyAmount = 0;
            if (IsDefaultPriceAvailable())
            {
                currencyAmount = price;
            }
            else if (IsSecondPriceAvailable())
            {
                currencyAmount = price2;
            }
            return currencyAmount;
        }
    }

    public override string CurrencyTypeForAnalytics
    {
        get
        {
            string currencyType = string.Empty;
            if (IsDefaultPriceAvailable())
            {
                currencyType = Utils.GetCurrencyAnalyticsName(currency);
            }
            else if (IsSecondPriceAvailable())
            {
                currencyType = Utils.GetCurrencyAnalyticsName(currency2);
            }
            return currencyType;
        }
    }

    /// <summary>
    /// Collects references from the group's direct subgroups, not from the group's own refs, into
    /// the shared scratch list. A missing group leaves the list empty, so the result is null.
    /// </summary>
    public static CommonShopItem GetSaleWithTimerItem(string groupName)
    {
        _tempItemsRef.Clear();
        var group = MainSingleton.ShopData.ShopConfig.FindGroup(groupName);
        if(group != null)
        {
            foreach(var subGroup in group.groups)
            {
                if (subGroup != null && subGroup.rawItemRefs != null)
                {
                    _tempItemsRef.AddRange(subGroup.rawItemRefs);
                }
            }
        }
        return GetSaleWithTimerItem(_tempItemsRef);
    }

    /// <summary>
    /// Shared by both group lookups and cleared at the start of each call. A list handed downstream
    /// stays valid only until the next call.
    /// </summary>
    static List<ShopConfigGroup.Reference> _tempItemsRef = new List<ShopConfigGroup.Reference>();
    /// <summary>
    /// Unlike GetSaleWithTimerItem(string), this uses the group's own item refs and ignores its
    /// subgroups.
    /// </summary>
    public static CommonShopItem GetSaleWithTimerItemInGroup(string groupName)
    {
        _tempItemsRef.Clear();
        var group = MainSingleton.ShopData.ShopConfig.FindGroup(groupName);
        if (group != null && group.rawItemRefs != null)
        {
            _tempItemsRef.AddRange(group.rawItemRefs);
        }
        return GetSaleWithTimerItem(_tempItemsRef);
    }

    /// <summary>
    /// Picks the timed-sale item that ends soonest, and on equal time the earlier reference is
    /// kept. Returns null when no reference qualifies.
    /// </summary>
    public static CommonShopItem GetSaleWithTimerItem(List<ShopConfigGroup.Reference> itemRefs)
    {
        CommonShopItem result = null;
        long minTimeLeft = 0;

        foreach (ShopConfigGroup.Reference subRef in itemRefs)
        {
            CommonShopItem item = subRef.item as CommonShopItem;
            if (IsWithTimerItem(item))
            {
                var itemTimeLeft = item.GetSaleTimeLeft();
                if (result == null || (result != null && itemTimeLeft < minTimeLeft))
                {
                    result = item;
                    minTimeLeft = itemTimeLeft;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Requires an active sale that counts as timed. It also excludes packs already purchased and
    /// weapons already bought.
    /// </summary>
    public static bool IsWithTimerItem(CommonShopItem item)
    {
        return (item.IsOnSale() && item.isSaleWithTimer &&
            ((item is PackShopItem ? (!(item as PackShopItem).IsPurchased()) : true)
            && (item is WeaponShopItem ? (!(item as WeaponShopItem).IsBought()) : true)));
    }

    /// <summary>
    /// Counts items across the group's subgroups that are on sale with positive time left and not
    /// already owned. Unlike IsWithTimerItem, it tests GetSaleTimeLeft rather than isSaleWithTimer.
    /// The root is shown only for a count above 0, and a missing group hides it.
    /// </summary>
    public static void SetSaleCount(Transform root, UILabel label, string groupName)
    {
        var group = MainSingleton.ShopData.ShopConfig.FindGroup(groupName);
        if (group != null)
        {
            int count = 0;
            foreach (var subGroup in group.groups)
            {
                if (subGroup != null && subGroup.rawItemRefs != null)
                {
                    foreach (ShopConfigGroup.Reference subRef in subGroup.rawItemRefs)
                    {
                        CommonShopItem item = subRef.item as CommonShopItem;
                        if (item != null && item.IsOnSale() && item.GetSaleTimeLeft() > 0
                            && (item is PackShopItem ? (!(item as PackShopItem).IsPurchased()) : true)
                            && (item is WeaponShopItem ? (!(item as WeaponShopItem).IsBought()) : true))
                        {
                            ++count;
                        }
                    }
                }
            }
            root.gameObject.SetActive(count > 0);
            label.text = count.ToString();
        }
        else
        {
            root.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles both roots only when the needed visibility differs from the timer root's current
    /// state. It returns true solely on the visible-to-hidden transition, so it returns true once
    /// when the time runs out and false on the calls after. A null item counts as no time left and
    /// clears the label.
    /// </summary>
    public static bool UpdateTimerAndCounter(CommonShopItem item, Transform timerRoot, Transform counterRoot, UILabel timerLabel)
    {
        bool timerWasEnded = false;
        bool timeLeft = item != null && item.GetSaleTimeLeft() > 0;
        if (timerRoot.gameObject.activeSelf != timeLeft)
        {
            timerWasEnded = !timeLeft;
            timerRoot.gameObject.SetActive(timeLeft);
            counterRoot.gameObject.SetActive(timeLeft);
        }
        timerLabel.text = timeLeft ? item.GetSaleTimeString() : string.Empty;
        return timerWasEnded;
    }

    /// <summary>
    /// When the tracked sale expires, this recounts the group and writes the next soonest-ending
    /// item into the caller's reference, so the following update tracks that item. The reference
    /// becomes null when none remains.
    /// </summary>
    public static void UpdateTimerAndCounter(ref CommonShopItem item, Transform timerRoot, Transform counterRoot, UILabel timerLabel, UILabel counterLabel, string groupName)
    {
        if (UpdateTimerAndCounter(item, timerRoot, counterRoot, timerLabel))
        {
            SetSaleCount(counterRoot, counterLabel, groupName);
            item = GetSaleWithTimerItem(groupName);
        }
    }
}
