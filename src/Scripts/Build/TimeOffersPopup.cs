using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

// The time offers side by side (two packs; a limited-time offer or a one-time offer): each pack ("Pack1", "Pack2")
// shows its name, its weapons and items, its price and a buy button. A single pack is shown by TimeOffersPromptPopup.
public class TimeOffersPopup : NUIPopup
{
	private UISimpleButton _closeButton;
	private UILabel _title;
	private List<PackShopItem> _packs = new List<PackShopItem>();
	private bool _isLTO;

	public static TimeOffersPopup Open()
	{
		return NUIWindow.Open<TimeOffersPopup>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<TimeOffersPopup>();
	}

	void Awake()
	{
		closeOnTapOutsideOfWindow = false;
		GetComponent(ref _closeButton, "CloseButton");
		GetComponent(ref _title, "Title");
		_closeButton.onClick = Close;
	}

	public void Init(List<PackShopItem> packs, bool isLTO)
	{
		_packs = new List<PackShopItem>(packs);
		_isLTO = isLTO;
		_title.text = Strings.GetString(isLTO ? "IDS_LTO_STATIC_TEXT" : "IDS_OTO_STATIC_TEXT");
		for (int i = 0; i < _packs.Count; i++)
		{
			Transform root = transform.Find("Pack" + (i + 1));
			if (root != null)
				InitPack(root, _packs[i]);
		}
	}

	void InitPack(Transform root, PackShopItem pack)
	{
		UILabel name = null;
		UIMainButton buy = null;
		GetComponent(ref name, root.name + "/Name");
		GetComponent(ref buy, root.name + "/ButtonBuy");
		name.text = pack.name;
		string currency = pack.IsDefaultPriceAvailable() ? pack.currency : pack.currency2;
		int price = pack.IsDefaultPriceAvailable() ? pack.price : pack.price2;
		buy.SetStyle(UIMainButton.Style.Positive);
		buy.SetText(Strings.GetString("BUY"), UIUtil.FormatCurrencyString(price, currency, true));
		buy.onClick = delegate
		{
			if (MainSingleton.PlayerData.IsEnoughMoney(currency, price))
			{
				Close();
				pack.Purchase();
				MainSingleton.NUI.ShowItemBoughtPopup(pack);
			}
			else
			{
				MainSingleton.NUI.ShowNotEnoughMoney(null, currency, price, _isLTO);
			}
		};
		SetWeapons(pack, this, root, Vector3.zero, new Vector3(0f, -120f, -55f), 2, 500f, false);
	}

	protected override void OnDeactivate()
	{
		if (!_isLTO)
		{
			foreach (PackShopItem pack in _packs)
				MainSingleton.PlayerData.DeactivateOfferForItem(pack.id);
		}
		base.OnDeactivate();
	}

	// Lays out a pack's weapons (TimeOffersWeaponPlate) and then its items (TimeOffersConsumablePlate), at most
	// maxCount plates in a row of the given width, centred on position, under parent; owner keeps them while active.
	public static void SetWeapons(PackShopItem pack, NUIElement owner, Transform parent, Vector3 position, Vector3 offset, int maxCount, float width, bool showRegionInfo)
	{
		List<WeaponShopItem> weapons = pack.GetWeaponsList();
		List<PackPartShopItem> consumables = pack.GetConsumablesList();
		int count = Mathf.Min(maxCount, weapons.Count + consumables.Count);
		if (count == 0)
			return;
		float step = width / count;
		int slot = 0;
		foreach (WeaponShopItem weapon in weapons)
		{
			if (slot >= count)
				return;
			TimeOffersWeaponPlate plate = owner.AttachElement<TimeOffersWeaponPlate>("TimeOffersWeaponPlate", parent);
			plate.cachedTransform.localPosition = SlotPosition(position, offset, step, slot++, count);
			plate.Init(weapon, showRegionInfo);
		}
		foreach (PackPartShopItem part in consumables)
		{
			if (slot >= count)
				return;
			ConsumableShopItem item = part.CommonShopItem as ConsumableShopItem;
			if (item == null)
				continue;
			TimeOffersConsumablePlate plate = owner.AttachElement<TimeOffersConsumablePlate>("TimeOffersConsumablePlate", parent);
			plate.cachedTransform.localPosition = SlotPosition(position, offset, step, slot++, count);
			plate.Init(item, part.RewardAmount);
		}
	}

	static Vector3 SlotPosition(Vector3 position, Vector3 offset, float step, int slot, int count)
	{
		return position + offset + new Vector3((slot - (count - 1) * 0.5f) * step, 0f, 0f);
	}
}
