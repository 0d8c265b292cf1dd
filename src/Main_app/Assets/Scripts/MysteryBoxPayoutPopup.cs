using UnityEngine;
using Zenmetor.Localization;

// Shows an item received as a reward (a mystery box to spin, an item, a weapon or a suit): its name ("NameLabel") and
// image ("ShopItemImage"); "OK" closes, "View" opens it in the shop.
public class MysteryBoxPayoutPopup : NUIPopup
{
	private UILabel _nameLabel;
	private ShopItemImage _image;
	private UIMainButton _okButton;
	private UIMainButton _viewButton;
	private CommonShopItem _item;

	public static MysteryBoxPayoutPopup Open()
	{
		return NUIWindow.Open<MysteryBoxPayoutPopup>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<MysteryBoxPayoutPopup>();
	}

	void Awake()
	{
		GetComponent(ref _nameLabel, "NameLabel");
		TryGetComponent(ref _image, "ShopItemImage");
		GetComponent(ref _okButton, "OkButton");
		GetComponent(ref _viewButton, "ViewButton");
		_okButton.SetStyle(UIMainButton.Style.Positive);
		_okButton.SetText(Strings.GetString("OK"));
		_okButton.onClick = Close;
		_viewButton.SetStyle(UIMainButton.Style.Normal);
		_viewButton.SetText(Strings.GetString("VIEW"));
		_viewButton.onClick = delegate
		{
			Close();
			MainSingleton.NUI.OpenShopScreen(_item);
		};
	}

	public void Init(CommonShopItem item)
	{
		_item = item;
		_nameLabel.text = item.name;
		if (_image != null)
			_image.Init(item);
	}
}
