using System;
using UnityEngine;

// The NUI's purchase outcomes: not enough money, an item bought, currency delivered; and where earned money flies to.
public partial class NUI
{
	public InsufficientFundsPopup ShowNotEnoughMoney(Texture itemTexture, string currency, int price)
	{
		return ShowNotEnoughMoney(itemTexture, currency, price, false);
	}

	// The popup for the currency, with the amount that is missing for the price (a limited-time offer only sends to
	// the bank).
	public InsufficientFundsPopup ShowNotEnoughMoney(Texture itemTexture, string currency, int price, bool isLTO)
	{
		int missing = Mathf.Max(0, -MainSingleton.PlayerData.MoneyDelta(currency, -price));
		InsufficientFundsPopup.Theme theme;
		if (Utils.IsSoftCurrency(currency))
			theme = InsufficientFundsPopup.Theme.Soft;
		else if (Utils.IsGemsCurrency(currency))
			theme = InsufficientFundsPopup.Theme.Axis;
		else
			theme = isLTO ? InsufficientFundsPopup.Theme.HardStrict : InsufficientFundsPopup.Theme.HardLucky;
		return InsufficientFundsPopup.Open(theme, missing, itemTexture);
	}

	public PurchaseSuccessPopup ShowItemBoughtPopup(CommonShopItem item)
	{
		MysteryBoxPartShopItem part = item as MysteryBoxPartShopItem;
		return part != null ? PurchaseSuccessPopup.Open(part) : PurchaseSuccessPopup.Open(item);
	}

	public PurchaseSuccessPopup ShowIAPBoughtPopup(IAPShopItem item)
	{
		return PurchaseSuccessPopup.Open(item);
	}

	public PurchaseSuccessPopup ShowCurrencyDeliveredPopup(int amount, string currency)
	{
		return ShowCurrencyDeliveredPopup(amount, currency, null);
	}

	public PurchaseSuccessPopup ShowCurrencyDeliveredPopup(int amount, string currency, Action onClose)
	{
		PurchaseSuccessPopup popup = PurchaseSuccessPopup.Open(amount, currency);
		popup.onClose += onClose;
		return popup;
	}

	// Where the counter of a currency is on the screen (the bank's when it is open, else the home overlay's).
	public void GetMoneyTargetContext(CurrencyType targetType, MoneyTargetContext targetContext)
	{
		BankPopup bank = windowManager.FindActiveWindowOfType<BankPopup>();
		if (bank != null)
		{
			bank.GetMoneyTargetContext(targetType, targetContext);
			return;
		}
		BaseHomeScreen home = _screen as BaseHomeScreen;
		if (home != null)
			home.GetMoneyTargetContext(targetType, targetContext);
	}
}
