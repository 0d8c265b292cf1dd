using UnityEngine;

// A main button that shows a price (label2) with the icon of its currency, and a third label for a word such as
// "EQUIP" in place of a price; set up with no currency, it shows neither price line until a text is set.
public class UIBuyButton : UIMainButton
{
	public enum CurrencyIcon { Disabled, Soft, Hard, Gems }

	private UILabel _label3;
	private UISprite _softIcon;
	private UISprite _hardIcon;
	private UISprite _gemsIcon;

	public UILabel label3
	{
		get { TryGetComponent<UILabel>(ref _label3, "Label3"); return _label3; }
	}

	public void Setup(Style style, CurrencyIcon icon)
	{
		SetStyle(style);
		TryGetComponent<UISprite>(ref _softIcon, "Currencies/SoftCurrency");
		TryGetComponent<UISprite>(ref _hardIcon, "Currencies/HardCurrency");
		TryGetComponent<UISprite>(ref _gemsIcon, "Currencies/ThirdCurrency");
		if (_softIcon != null) _softIcon.gameObject.SetActive(icon == CurrencyIcon.Soft);
		if (_hardIcon != null) _hardIcon.gameObject.SetActive(icon == CurrencyIcon.Hard);
		if (_gemsIcon != null) _gemsIcon.gameObject.SetActive(icon == CurrencyIcon.Gems);
		if (icon == CurrencyIcon.Disabled)
		{
			label1.gameObject.SetActive(false);
			if (label2 != null)
				label2.gameObject.SetActive(false);
		}
	}

	// With a price text: on label3 (priceOnLabel3) or as the second line.
	public void Setup(Style style, CurrencyIcon icon, bool priceOnLabel3, string price)
	{
		Setup(style, icon);
		if (priceOnLabel3 && label3 != null)
		{
			label3.gameObject.SetActive(true);
			label3.text = price;
		}
		else if (label2 != null)
		{
			label2.gameObject.SetActive(true);
			label2.text = price;
		}
	}

	public static CurrencyIcon GetCurrencyIcon(string currency)
	{
		if (Utils.IsSoftCurrency(currency)) return CurrencyIcon.Soft;
		if (Utils.IsHardCurrency(currency)) return CurrencyIcon.Hard;
		if (Utils.IsGemsCurrency(currency)) return CurrencyIcon.Gems;
		return CurrencyIcon.Disabled;
	}

	public void SetupWithPrice(int price, string currency)
	{
		Setup(Style.Positive, GetCurrencyIcon(currency));
		SetText(Zenmetor.Localization.Strings.GetString("BUY"), UIUtil.FormatCurrencyString(price, currency, true));
	}

	public void SetupWithBasePrice(CommonShopItem item)
	{
		SetupWithPrice(item.price, item.currency);
	}

	public void SetupWithBasePriceEx(CommonShopItem item)
	{
		SetupWithBasePrice(item);
		if (label3 != null)
			label3.gameObject.SetActive(false);
	}

	public void SetupWithSecondPrice(CommonShopItem item)
	{
		SetupWithPrice(item.price2, item.currency2);
	}

	public void SetupWithSecondPriceEx(CommonShopItem item)
	{
		SetupWithSecondPrice(item);
		if (label3 != null)
			label3.gameObject.SetActive(false);
	}
}
