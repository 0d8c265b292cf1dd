using System;
using UnityEngine;

// The NUI's shop and upgrade screens: a shop group is shown by ShopScreen.Populate (an item is shown in the group that
// holds it); the back button of the home overlay runs the back action given.
public partial class NUI
{
	private Action _shopBackAction;

	// The group (top level first) whose items include the one of this id.
	static ShopConfigGroup FindGroupOfItem(ShopConfigGroup group, string itemId)
	{
		if (group.rawItemRefs != null && group.rawItemRefs.Exists(r => r.id == itemId))
			return group;
		if (group.groups != null)
		{
			foreach (ShopConfigGroup sub in group.groups)
			{
				ShopConfigGroup found = FindGroupOfItem(sub, itemId);
				if (found != null)
					return found;
			}
		}
		return null;
	}

	static string FindGroupNameOfItem(CommonShopItem item)
	{
		foreach (ShopConfigGroup group in MainSingleton.ShopData.ShopConfig.groups)
		{
			ShopConfigGroup found = FindGroupOfItem(group, item.id);
			if (found != null)
				return found.id;
		}
		return null;
	}

	// Opens the shop at a group, focused on an item when one is given.
	public ShopScreen OpenShopScreen(Action backAction, CommonShopItem item, string groupName)
	{
		_shopBackAction = backAction;
		ShopScreen shop = _screen as ShopScreen;
		if (shop == null)
			shop = ShopScreen.Open();
		shop.SetBackButtonAction(backAction ?? OpenHomeScreenAction);
		if (string.IsNullOrEmpty(groupName) && item != null)
			groupName = FindGroupNameOfItem(item);
		if (string.IsNullOrEmpty(groupName))
			groupName = ShopScreen.lastGroupName ?? "weapons";
		shop.SetToThisBackButtonAction(() => OpenShopScreen(backAction, null, groupName));
		shop.Populate(groupName, item != null ? item.id : string.Empty);
		return shop;
	}

	void OpenHomeScreenAction()
	{
		OpenHomeScreen();
	}

	public ShopScreen OpenShopScreen(CommonShopItem item)
	{
		return OpenShopScreen(item, null);
	}

	public ShopScreen OpenShopScreen(CommonShopItem item, Action backAction)
	{
		return OpenShopScreen(backAction, item, null);
	}

	public void OpenShopScreenWeapons()
	{
		OpenShopScreen(null, null, "weapons");
	}

	public void OpenShopScreenItems()
	{
		OpenShopScreen(null, null, "items");
	}

	public void OpenShopScreenSuits()
	{
		OpenShopScreen(null, null, "suits");
	}

	public void OpenShopScreenLastGroup()
	{
		OpenShopScreen(_shopBackAction, null, ShopScreen.lastGroupName);
	}

	// The shop at the first mystery box (the lucky wheel).
	public void OpenShopScreenMysteryBoxes()
	{
		foreach (ShopConfigItem configItem in MainSingleton.ShopData.ShopConfig.GetItemsByType(typeof(MysteryBoxShopItem)))
		{
			OpenShopScreen(configItem as CommonShopItem);
			return;
		}
		OpenShopScreenItems();
	}

	public void OpenShopScreenForWeaponType(WeaponType weaponType, Action backAction, object param)
	{
		OpenShopScreen(backAction, param as CommonShopItem, PlayerHelper.Config.GetShopGroupbyWeaponType(weaponType));
	}

	public void OpenShopScreenPacksAndSelectPack(Action backAction, object param)
	{
		OpenShopScreen(backAction, param as CommonShopItem, "packs");
	}

	// Shows the shop's group again (after its content changed).
	public void ReloadShopScreen()
	{
		ShopScreen shop = _screen as ShopScreen;
		if (shop != null && !string.IsNullOrEmpty(ShopScreen.lastGroupName))
			shop.Populate(ShopScreen.lastGroupName, ShopScreen.lastItemId);
	}

	public UpgradeScreen OpenUpgradeScreen(WeaponShopItem item, Action backAction)
	{
		UpgradeScreen upgrade = _screen as UpgradeScreen;
		if (upgrade == null)
			upgrade = UpgradeScreen.Open();
		upgrade.SetBackButtonAction(backAction ?? OpenHomeScreenAction);
		if (item != null)
			upgrade.OpenTree(item);
		else
			upgrade.OpenStatsTree();
		return upgrade;
	}

	public UpgradeScreen OpenUpgradeScreenForCurrentWeapon(Action backAction)
	{
		PlayerWeaponData weapon = MainSingleton.PlayerData.CurrentWeapon;
		WeaponShopItem item = weapon != null ? MainSingleton.ShopData.FindWeaponItemByGameId(weapon.Id) : null;
		return OpenUpgradeScreen(item, backAction);
	}
}
