using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

// What the player needs for a mission, and where to get it. On the missions screen it lists, for each of the mission's
// blockings, the weapon type and power it needs ("Label"); the static lookups find the weapon or pack to offer.
public class MissionRecomendations : MonoBehaviour
{
	private UILabel _label;

	public void Init(MissionData mission)
	{
		if (_label == null)
		{
			Transform t = transform.Find("Label");
			_label = t != null ? t.GetComponent<UILabel>() : GetComponent<UILabel>();
		}
		if (_label == null || mission == null || mission.BlockingsList == null)
			return;
		List<string> lines = new List<string>();
		for (int i = 0; i < mission.BlockingsList.Length; i++)
		{
			WeaponType type = mission.GetWeaponTypeByBlockingId(i);
			lines.Add(Strings.GetStringFormat("{0} with {1} power is required", PlayerHelper.Config.GetWeaponNameLocByWeaponType(type), mission.DifficultyPointsByIdx(i)));
		}
		_label.text = string.Join("\n", lines.ToArray());
	}

	static bool IsForRegion(PlayerWeaponData data, int regionIndex)
	{
		return data.FirstRegionFromZero <= regionIndex && regionIndex <= data.LastRegionFromZero;
	}

	static List<WeaponShopItem> Weapons(WeaponType type)
	{
		return MainSingleton.ShopData.ShopConfig.GetItemsByType<WeaponShopItem>().FindAll(w => w.GetWeaponData() != null && w.GetWeaponData().Type == type);
	}

	// A bought weapon of the type, for the region, with at least the power (to equip in place of the current one).
	public static WeaponShopItem GetSwapWeaponItem(int regionIndex, WeaponType type, float power)
	{
		foreach (WeaponShopItem w in Weapons(type))
		{
			PlayerWeaponData data = w.GetWeaponData();
			if (w.IsPurchased() && !w.IsEquipped() && IsForRegion(data, regionIndex) && data.guiPower >= power)
				return w;
		}
		return null;
	}

	// Whether weapons of the type are sold in packs (the main weapon types are).
	public static bool CanBeInPack(WeaponType type)
	{
		return type == WeaponType.RIFLE || type == WeaponType.MACHINE_GUN || type == WeaponType.ROCKET_LAUNCHER;
	}

	// Whether the player owns a weapon made for the region.
	public static bool HasAnyWeaponForRegion(int regionIndex)
	{
		foreach (WeaponShopItem w in MainSingleton.ShopData.ShopConfig.GetItemsByType<WeaponShopItem>())
		{
			if (w.GetWeaponData() != null && w.IsPurchased() && IsForRegion(w.GetWeaponData(), regionIndex))
				return true;
		}
		return false;
	}

	// The weakest shop weapon of the type, for the region, with at least the power (else the strongest one).
	public static WeaponShopItem GetSiutableWeaponItem(int regionIndex, WeaponType type, float power)
	{
		WeaponShopItem best = null;
		WeaponShopItem strongest = null;
		foreach (WeaponShopItem w in Weapons(type))
		{
			PlayerWeaponData data = w.GetWeaponData();
			if (!IsForRegion(data, regionIndex))
				continue;
			if (strongest == null || data.guiPower > strongest.GetWeaponData().guiPower)
				strongest = w;
			if (data.guiPower >= power && (best == null || data.guiPower < best.GetWeaponData().guiPower))
				best = w;
		}
		return best ?? strongest;
	}

	// A pack holding a weapon for the region.
	public static PackShopItem GetSiutablePackItem(int regionIndex)
	{
		foreach (PackShopItem pack in MainSingleton.ShopData.ShopConfig.GetItemsByType<PackShopItem>())
		{
			foreach (WeaponShopItem w in pack.GetWeaponsList())
			{
				if (w != null && w.GetWeaponData() != null && IsForRegion(w.GetWeaponData(), regionIndex))
					return pack;
			}
		}
		return null;
	}
}
