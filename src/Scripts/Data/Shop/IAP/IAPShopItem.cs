/*
 * Describes one in-app purchase product of the shop, read from XML attributes, and carries it from
 * display to delivery. RefreshState asks the IAPProcessor singleton whether the store has
 * validated this product id, and readyToShow hides only products the store rejected. Buy marks the
 * item as in processing and opens the purchase popup. Deliver saves the reward and, for some
 * reward types, clears the flag; the On* callbacks also clear it. Price, currency and discount
 * getters prefer the validated store product and fall back to the configured defaults.
 */
using System;
using System.Xml.Serialization;
using Zenmetor.IAP;
using UnityEngine;
using Zenmetor.Platform;
using Zenmetor.Localization;


[XmlType("iapShopItem")]
public class IAPShopItem : BaseShopItem, IReward {

	/// <summary>
	/// Set only by RefreshState, and stays Undefined until the IAPProcessor reports at least one
	/// validated product.
	/// </summary>
	[XmlIgnore]
	public State state { private set; get; }
	/// <summary>
	/// True from Buy until Deliver shows the bought popup or a subscription, deferral, cancel or
	/// failure callback runs.
	/// </summary>
	[XmlIgnore]
	public bool isInProcessing { private set; get; }

	[XmlAttribute("productId")]
	public string _productId;
	
	[XmlAttribute("iTunesHash")]
	public string iTunesHash;
	
	/// <summary>
	/// The nullable XML values below fall back in their getters: price and percents become 0,
	/// reward amount 1, reward type HC.
	/// </summary>
	[XmlAttribute("defaultPrice")]
	public decimal? _defaultPrice;

	[XmlAttribute("defaultCurrencySymbol")]
	public string defaultCurrencySymbol;
	
	[XmlAttribute("rewardAmount")]
	public int? rewardAmount;
	
	[XmlAttribute("rewardId")]
	public string rewardId;
	
	[XmlAttribute("rewardType")]
	public RewardType? rewardType;

	[XmlAttribute("bonusPercent")]
	public int? _bonusPercent;
	
	[XmlAttribute("discountPercent")]
	public int? _discountPercent;
	
	[XmlAttribute("shopModel")]
	public string shopModel;
	
	[XmlAttribute("badgeId")]
	public string _badgeId;

	[XmlAttribute("badgeColor")]
	public string _badgeColor;


	/// <summary>
	/// Cache that RewardHelper.GetCommonShopItem fills through the CommonShopItem property.
	/// </summary>
	CommonShopItem _commonShopItem;
	
	private const bool IsIAPTrackingEnabled = true;

	#region Constructors
	
	public IAPShopItem()
	{
		state = State.Undefined;
		isInProcessing = false;
	}

	#endregion Constructors




	#region Accessors
	
	/// <summary>
	/// The getter lower-cases the stored id, so ContainerId and every IAPProcessor lookup here use
	/// the lower-case form, while the setter stores the value as given.
	/// </summary>
	public string productId {
		set { _productId = value; }
		get { return _productId.ToLower(); }
	}


	public decimal defaultPrice {
		get { return _defaultPrice.HasValue ? _defaultPrice.Value : new decimal(0); }
	}
	
	public int bonusPercent {
		get { return _bonusPercent.HasValue ? _bonusPercent.Value : 0; }
	}

	public int discountPercent {
		get { return _discountPercent.HasValue ? _discountPercent.Value : 0; }
	}
	
	
	/// <summary>
	/// returns a localized custom badge like 'On sale!'
	/// </summary>
	public string badge
	{
		get
		{
			// Without a badge id the text is empty and hasBadge is false.
			if(string.IsNullOrEmpty(_badgeId))
				return string.Empty;
			else
				return Strings.GetString(_badgeId);
		}
	}
	
	/// <summary>
	/// Returns the badge color, default color is gray, if not defined in the config
	/// </summary>
	public Color badgeColor
	{
		get
		{
			// A missing color gives gray; otherwise NGUITools.ParseColor reads the string from
			// offset 0.
			if(string.IsNullOrEmpty(_badgeColor))
				return Color.gray;
			else				
				return NGUITools.ParseColor(_badgeColor, 0);
		}
	}
	
	public bool hasBadge{
		get{
			return !string.IsNullOrEmpty(_badgeId);
		}
	}
	
	

	
	public override string GetShopPrefabPath()
	{
		return "WeaponShopItemPlate";
	}

	
	public int realUSCentPrice
	{
		get
		{
			// Scales the configured default price, not the store price, and the int cast
			// truncates: 4.99 gives 499, and a missing price gives 0.
			return (int)(defaultPrice * 100);
		}
	}
	#endregion


	/// <summary>
	/// Each call passes a field of the argument by ref along with this item's value, so the
	/// argument's fields are the ones that can change, and Clone relies on this by passing a fresh
	/// item. The argument is cast with as, so it must be an IAPShopItem.
	/// </summary>
	public override void Override(ShopConfigItem other){
		
		base.Override(other);
		var item = other as IAPShopItem;
		OverrideValue<string>(ref item._productId,_productId);
		OverrideValue<string>(ref item.iTunesHash,iTunesHash);
		OverrideValue<decimal>(ref item._defaultPrice, _defaultPrice);

		OverrideValue<string>(ref item.defaultCurrencySymbol,defaultCurrencySymbol);
		OverrideValue<int>(ref item.rewardAmount,rewardAmount);
		OverrideValue<string>(ref item.rewardId,rewardId);
		OverrideValue<RewardType>(ref item.rewardType,rewardType);
		OverrideValue<int>(ref item._bonusPercent,_bonusPercent);
		OverrideValue<int>(ref item._discountPercent,_discountPercent);

		OverrideValue<string>(ref item.shopModel,shopModel);
		OverrideValue<string>(ref item._badgeId,_badgeId);
		OverrideValue<string>(ref item._badgeColor,_badgeColor);
	}

	/// <summary>
	/// Starts from a default-constructed item (state Undefined, not processing) and fills its
	/// configured fields through Override.
	/// </summary>
	public override ShopConfigItem Clone(){
		var newItem = new IAPShopItem();
		this.Override(newItem);
		return newItem;
	}
	
	
	public override void RefreshState()
	{
		// If the store has validated no products at all, the result is Undefined. Otherwise the
		// result is Available or Unavailable, depending on whether this product's own id was
		// validated.
		state = (SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetValidatedProductsCount() > 0) ? 
			(SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.IsProductValidated(productId) ? 
			      State.AvailableForPurchase : 
			      State.UnavailableForPurchase) : 
			State.Undefined;
	}
	
	
	public override bool readyToShow
	{
		get
		{
			// Undefined items stay visible and then show the default price and currency symbol
			// from the config.
			return state != State.UnavailableForPurchase;
		}
	}




	public void Buy( bool isVGPBuy){
		// When offline, the flag is not set and no analytics event is sent; the no-network popup
		// appears only if MainSingleton exists.
		if (Networking.connectionStatus != Networking.InternetConnectionStatus.Offline)
		{
			isInProcessing = true;
			GameAnalytics.IAPBuyClicked(this, isVGPBuy);
			IAPBuyPopup.Open(this);
		}
		else
		{
			if(SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
				MainSingleton.NUI.ShowNoNetworkPopup();
		}
	}
	
	public override void Purchase()
	{
		// TStore builds first show a confirmation popup with the reward amount and the store price
		// string, and Buy runs only from its yes button; other builds buy at once.
		if(AJavaTools.Properties.IsBuildTStore()){
			var prices = new string[]{RewardAmount.ToString(),GetPriceAsString()};
			string message = AJavaTools.UI.GetString("tstore_purchase_prompt",prices);
			var info = InfoPopup.Open();
			info.Init(string.Empty,message);
			var btn = info.AddButton(Strings.GetString("IDS_YES_BTN"),UIMainButton.Style.Positive);
			btn.onClick += ()=>{
				Buy(false);
			};
			var btncancel  = info.AddButton(Strings.GetString("IDS_CANCEL_BTN"),UIMainButton.Style.Negative);;
		}else
		{
			Buy(false);
		}	
		
	}

	public void Deliver()
	{
		// The reward is saved before any UI, so it is stored even when the popup branch is
		// skipped.
		RewardHelper.SaveReward(this);
		// While Loading exists, or for a reward type outside this list, no popup is shown and
		// isInProcessing keeps its value. A consumable counts only when it resolves to an
		// EnergyShopItem.
		if (!SingletonSpawningMonoBehaviour<Loading>.Exists)
		{
			if (RewardType == RewardType.HC ||
				RewardType == RewardType.SC || RewardType == RewardType.GC ||
				(RewardType == RewardType.CONSUMABLE && MainSingleton.ShopData.FindConsumableItemByGameId(RewardId) is EnergyShopItem))
			{
				MainSingleton.NUI.ShowIAPBoughtPopup(this);
				isInProcessing = false;
			}
		}
	}


	
	public void OnSubscriptionCompleted()
	{
		isInProcessing = false;
	}
	
	
	public void OnTransactionDeferred()
	{
		isInProcessing = false;
	}
	
	public void OnPurchaseCanceled()
	{
		isInProcessing = false;
	}
	
	public void OnPurchaseFailed()
	{
		isInProcessing = false;
	}
	
	public string GetCurrencyCode()
	{
		// Each price getter asks the IAPProcessor for the validated product; a null result means
		// the config fallback, here the soft currency name.
		IIAPProduct product = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetValidatedProduct(productId);
		return (product != null) ? product.currencyCode : Utils.SoftCurrencyName();
	}
	public string GetCurrencySymbol()
	{
		IIAPProduct product = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetValidatedProduct(productId);
		return (product != null) ? product.currencySymbol : defaultCurrencySymbol;
	}
	
	public decimal GetPrice()
	{
		IIAPProduct product = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetValidatedProduct(productId);
		return (product != null) ? product.price : defaultPrice;
	}
	
	public string GetPriceAsString()
	{
		IIAPProduct product = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetValidatedProduct(productId);
		// There is no configured fallback for the formatted price, so callers get an empty string
		// before validation.
		return (product != null) ? product.priceAsString : string.Empty;
	}
	
	public bool IsOnSale()
	{
		var isOnSale = false;
		IIAPProduct product = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetValidatedProduct(productId);
		// Prices are compared only when the store symbol equals the configured one, so a different
		// currency never counts as a sale. For example, default 4.99 and store 2.99 with the same
		// symbol gives true.
		if (product != null && defaultCurrencySymbol.Equals(product.currencySymbol))
			isOnSale = product.price < defaultPrice;
		return isOnSale;
	}

	public double GetDiscount()
	{
		// Guards the division, so a missing or zero default price reports no discount.
		if (defaultPrice == 0)
			return 0;
		// For example, store 2.99 over default 4.99 gives a ratio of about 0.5992 and a discount
		// of about 0.4008. Without a validated product, GetPrice returns the default and the
		// discount is 0.
		decimal percentage = decimal.Divide(GetPrice(), defaultPrice);
		return decimal.ToDouble(1 - percentage);
	}

	public double GetRoundedDiscount()
	{
		double discount = GetDiscount();
			
		// Rounds to whole percent, then snaps the last digit: 1–2 down to the ten, 8–9 up to the
		// next ten, 3–7 to the five. For example, 0.4008 gives 40 and stays 0.40, 37 gives 35, 68
		// gives 70 and 62 gives 60.
		int percentage = Mathf.RoundToInt((float) discount*100);
		// For a negative discount the remainder is zero or negative, so the last > 0 test skips
		// snapping.
		int last = percentage%10;
		double roundedPercentage = percentage;
		if (last > 0)
		{ 
			if (last < 3) roundedPercentage -= last;
			else if (last > 7) roundedPercentage += 10 - last;
			else roundedPercentage = percentage - last + 5;
		}
		roundedPercentage = roundedPercentage / 100;
		
		return roundedPercentage;		
	}
	
	public bool IsValidDiscount()
	{
		double discount = GetDiscount();
		// Excludes no discount, a store price above the default (negative) and a store price of
		// zero or below (1 or more).
		return discount > 0 && discount < 1;
	}

	public override void ForceGive()
	{
		Deliver();
	}

	#region IReward implementation
	
	public float RewardWeight { get { return 1; } }
	public RewardType RewardType { get { return rewardType.HasValue ? rewardType.Value : RewardType.HC; } }
	public string RewardId { get { return rewardId; } }
	public int BaseRewardAmount { get { return rewardAmount.HasValue ? rewardAmount.Value : 1; } }
	public int RewardAmount { get { return rewardAmount.HasValue ? rewardAmount.Value : 1; } }
	/// <summary>
	/// The order comes from the base item and falls back to 1 when missing.
	/// </summary>
	public int RewardOrder { get { return order.HasValue ? order.Value : 1; } }
	public string ContainerId { get { return productId; } }
	/// <summary>
	/// Resolved by RewardHelper, which receives the cache field by ref.
	/// </summary>
	public CommonShopItem CommonShopItem { get { return RewardHelper.GetCommonShopItem(this, ref _commonShopItem); } }
	public string RewardName { get { return RewardHelper.GetRewardName(this); } }
	public string RewardPrefab { get { return RewardHelper.GetRewardPrefab(this); } }

	#endregion IReward implementation
	
	#region GameAnalytics
	
	public override string NameForAnalytics { get { return id; } }
	public override int RegionNumberForAnalytics { get { return 0; } }
	/// <summary>
	/// Only hard-currency rewards report the product id and the IAP source type; other types report
	/// empty strings.
	/// </summary>
	public override string ItemSourceForAnalytics { get { return RewardType == RewardType.HC ? productId : string.Empty; } }
	public override string ItemSourceTypeForAnalytics { get { return RewardType == RewardType.HC ? "IAP" : string.Empty; } }
	public override string ItemCategoryForAnalytics { get { return "IAP"; } }
	
	#endregion GameAnalytics

	public enum State
	{
		/// <summary>
		/// The store has validated no products yet.
		/// </summary>
		Undefined,  
		AvailableForPurchase,
		UnavailableForPurchase,		
	}
}
