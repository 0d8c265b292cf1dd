/*
 * A tip popup, placed through its Positioner child, that shows text and one action button set up
 * from a TipInfo. SetInfo picks the button's text, color and click action from the requirement
 * type. The action upgrades the weapon of the tip's type, equips a swap item whose packs are
 * ready, or opens a store view. SetStore makes that weapon type current before it switches views.
 * Awake caches the child references, so it must run before SetInfo.
 */
using UnityEngine;
using Zenmetor.Localization;

public class MissionTip : MonoBehaviour
{
    Transform _positioner;
    UILabel _label;
    UILabel _buttonLabel;
    UISimpleButton _button;
    private Transform _baseObj;
    private Vector3 _baseTrianglePosition;

    void Awake()
    {
        Util.GetComponent<UILabel>(this, ref _label, "Label");
        Util.GetUILabelComponent(this, ref _buttonLabel, "Button", "Label");
        Util.GetComponent<UISimpleButton>(this, ref _button, "Button");
        Util.GetComponent<Transform>(this, ref _positioner, "Positioner");
        // Default button text, shown until SetInfo sets text for a requirement type.
        _buttonLabel.text = Strings.GetString("IDS_UPGRADE_BTN");
    }

    public bool IsPositionEqual(Vector3 pos)
    {
        // Unity's Vector3 == compares approximately, so tiny float differences still count as
        // equal.
        return _positioner.transform.position == pos;
    }

    public void SetPosition(Vector3 pos)
    {
        _positioner.transform.position = pos;
    }

    public void SetInfo(TipInfo tipInfo)
    {
        // A requirement type with no case leaves the button's previous text, color and onClick in
        // place; the label text below is still updated.
        switch (tipInfo.requirementType)
        {
        case RequirementType.NeedUpgrade:
            _button.SetText(Strings.GetString("IDS_UPGRADE_BTN"));
            _button.SetColor(Util.ColorFromBytes(128, 246, 63, 255));
            // Assigning onClick replaces any earlier handler; the lambda captures this tipInfo.
            _button.onClick = () =>
            {
                MainSingleton.PlayerData.CurrentWeapon =
                    MainSingleton.PlayerData.GetWeaponDataForType(tipInfo.wType);
                MapFlowScript.GoToView(MapFlowScript.TypeView.UpgradeCurrentWeaponFromMap);
            };
            break;
        case RequirementType.NeedSwap:
            _button.SetText(Strings.GetString("Swap"));
            _button.SetColor(Util.ColorFromBytes(128, 246, 63, 255));
            _button.onClick = () =>
            {
                var item = tipInfo.item as WeaponShopItem;
                // A non-weapon item, or a weapon with no weapon data, makes the click do nothing.
                if (item != null)
                {
                    var weaponData = item.GetWeaponData();
                    if (weaponData != null)
                    {
                        // When the packs are ready the item is equipped and the optional refresh
                        // callback runs; otherwise the click opens the store.
                        if (weaponData.ArePacksReady())
                        {
                            tipInfo.item.Equip();
                            if (tipInfo.refresh != null)
                                tipInfo.refresh();
                        }
                        else
                        {
                            SetStore(tipInfo);
                        }
                    }
                }
            };
            break;
        case RequirementType.NeedBuy:
            _button.SetText(Strings.GetString("Store"));
            _button.SetColor(Util.ColorFromBytes(27, 144, 164, 255));
            _button.onClick = () => { SetStore(tipInfo); };
            break;
        }
        _label.text = tipInfo.text;
    }

    private void SetStore(TipInfo tipInfo)
    {
        MainSingleton.PlayerData.CurrentWeapon =
            MainSingleton.PlayerData.GetWeaponDataForType(tipInfo.wType);
        // Pack items open the packs view; any other item opens view 8 + 2 × its weapon type's shop
        // index, so shop index 1 gives TypeView value 10.
        if (tipInfo.item is PackShopItem)
            MapFlowScript.GoToView(MapFlowScript.TypeView.PacksFromMap, tipInfo.item);
        else
            MapFlowScript.GoToView((MapFlowScript.TypeView) (8 +
                                                             PlayerHelper.Config.WeaponTypeToShopIndex(tipInfo.wType) *
                                                             2), tipInfo.item);
    }
}
