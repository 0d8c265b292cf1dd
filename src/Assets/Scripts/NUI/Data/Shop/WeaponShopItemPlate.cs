/*
 * Shop plate for a weapon, built on CommonShopItemPlate. Init stores the weapon-typed item before
 * calling the base, links the item's OnEquipStateChanged handler to the player's weapon data and
 * shows the weapon's region range. OnDestroy removes that link and detaches the flag loader.
 * RefreshState adds the golden border, reloads the region flag and sets the status text.
 */
using UnityEngine;


public class WeaponShopItemPlate : CommonShopItemPlate
{
    public WeaponShopItem item { get; private set; }
    private RegionFlagLoader _flagLoader;
    
    private void OnDestroy()
    {
        
        // The unlink is skipped once MainSingleton no longer exists.
        if (item != null && SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
        {
            PlayerWeaponData data = Singleton<WeaponManager>.Instance.GetWeaponById(item.id);
            if (data != null)
            {
                data.OnEquipStateChanged -= item.OnEquipStateChanged;
            }
        }

        RegionFlagLoader.UnHandleLoader(ref _flagLoader);
    }

    private void SetRegionFlag(Texture flag)
    {
        regionBackground.mainTexture = flag;
    }
    public override void Init( BaseShopItem item_ )
    {
        // Assigned before base.Init, which calls the overridden RefreshState.
        item = item_ as WeaponShopItem;

        base.Init(item_);

        if (item != null)
        {
            PlayerWeaponData d = Singleton<WeaponManager>.Instance.GetWeaponById(item.id);
            if (d != null)
            {
                d.OnEquipStateChanged += item.OnEquipStateChanged;
                
                //regions
                SetRegion(d.FirstRegionFromZero, d.LastRegionFromZero);
            }
        }
    }

    protected override void RefreshState()
    {
        base.RefreshState();

        if (item != null)
        {
            PlayerWeaponData d = item.GetWeaponData();

            flagFrame.gameObject.SetActive(item.goldenBorder);

            // Detaches the previous load before starting one for the current weapon's flag, so
            // only the newest callback stays attached.
            RegionFlagLoader.UnHandleLoader(ref _flagLoader);
            _flagLoader = new RegionFlagLoader(SetRegionFlag, d.Flag);

            // The order of precedence is equipped, then owned, then badge, then an empty, hidden
            // status.
            if (item.IsEquipped())
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = Util.ColorFromBytes(96, 171, 228, 225);
                status.text = Zenmetor.Localization.Strings.GetString("EQUIPPED");
            }
            else if (item.IsBought())
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = Util.ColorFromBytes(235, 208, 129, 225);
                status.text = Zenmetor.Localization.Strings.GetString("OWNED");
            }
            else if (item.hasBadge)
            {
                statusBackground.gameObject.SetActive(true);
                statusBackground.color = item.badgeColor;
                status.text = Zenmetor.Localization.Strings.GetString(item.badge);
            }
            else
            {
                statusBackground.color = Color.white;
                statusBackground.gameObject.SetActive(false);
                status.text = string.Empty;
            }
        }
    }
}
