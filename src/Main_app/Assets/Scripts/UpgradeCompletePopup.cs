using UnityEngine;
using Zenmetor.Localization;

// Tells that an upgrade of a weapon is done: the weapon's name ("WeaponLabel") and the upgrade's ("UpgradeLabel");
// "View" opens the weapon's upgrade tree, "CloseButton" closes.
public class UpgradeCompletePopup : NUIPopup
{
	private UILabel _weaponLabel;
	private UILabel _upgradeLabel;
	private UIMainButton _viewButton;
	private UIBaseButton _closeButton;
	private WeaponShopItem _weapon;

	public static UpgradeCompletePopup Open()
	{
		return NUIWindow.Open<UpgradeCompletePopup>();
	}

	public static bool IsOpened()
	{
		return NUIWindow.IsOpened<UpgradeCompletePopup>();
	}

	void Awake()
	{
		GetComponent(ref _weaponLabel, "WeaponLabel");
		GetComponent(ref _upgradeLabel, "UpgradeLabel");
		GetComponent(ref _viewButton, "ViewButton");
		GetComponent(ref _closeButton, "CloseButton");
		_closeButton.onClick = Close;
		_viewButton.SetStyle(UIMainButton.Style.Positive);
		_viewButton.SetText(Strings.GetString("VIEW"));
		_viewButton.onClick = delegate
		{
			Close();
			MainSingleton.NUI.OpenUpgradeScreen(_weapon, MainSingleton.NUI.OpenShopScreenWeapons);
		};
	}

	public void Init(UpgradeManager.Upgrade upgrade)
	{
		_weapon = MainSingleton.ShopData.FindWeaponItemByGameId(upgrade.entityId);
		_weaponLabel.text = _weapon != null ? _weapon.name : upgrade.entityId;
		UpgradeTreeData.NodeData node = upgrade.GetNodeData();
		_upgradeLabel.text = Strings.GetStringFormat("{0} UPGRADE COMPLETE", node != null ? Strings.GetString(node.nameId) : upgrade.nodeId);
		_viewButton.gameObject.SetActive(_weapon != null);
	}
}
