/*
 * Popup showing a title, a text and a hard-currency amount next to an HC image. Its size stays 900
 * by 800 whatever size the caller passes.
 */
using UnityEngine;

public class SubscriptionPopup : BasePopup
{
	private UILabel _titleLabel;
	private UILabel _textLabel;
	private UILabel _amountLabel;
	private UISimpleButton _button;
	private ShopItemImage _image;

	public SubscriptionPopup()
	{
	}

	public static SubscriptionPopup Open()
	{
		return NUIWindow.Open<SubscriptionPopup>();
	}

	public override void SetSize(float width, float height)
	{
		base.SetSize(900f, 800f);
	}

	private void Awake()
	{
		// These child paths must exist in the prefab, and Init relies on the lookups having run
		// here.
		this.GetComponent(ref _titleLabel, "TitleLabel");
		this.GetComponent(ref _textLabel, "TextLabel");
		this.GetComponent(ref _amountLabel, "Stats/HCLabelScaler/HCLabel");
		this.GetComponent(ref _image, "ShopItemImage");
		this.GetComponent(ref _button, "Button");
	}

	public void Init(string title, string text, int amount)
	{
		_titleLabel.text = title;
		_textLabel.text = text;
		_amountLabel.text = amount.ToString();
		_image.Init(RewardType.HC, 1.4f);
		// Handlers are added with +=, so each call to Init subscribes Close again on both buttons.
		_closeButton.onClick += Close;
		_button.onClick += Close;
	}
}
