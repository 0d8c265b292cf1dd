/*
 * Plate for a weapon in a timed offer. Init always sets up the weapon image. When showRegionInfo
 * is true, it also fills the power and region labels and starts loading the region flag into the
 * background texture; otherwise it hides the whole upper panel. The flag loader is released in
 * OnDestroy.
 */
using UnityEngine;

public class TimeOffersWeaponPlate : NUIElement
{
    private UISprite _powerIcon;
    private UILabel _power;
    private UITexture _flagFrame;
    private UITexture _regionBackground;
    private UILabel _region;

    private ShopItemImage _shopItemImage;
    private Transform _panel1;
    private RegionFlagLoader _flagLoader;

    void Awake()
    {
        GetComponent(ref _panel1, "Panel1");
        GetComponent(ref _powerIcon, "Panel1/PowerIcon");
        GetComponent(ref _power, "Panel1/Power");
        GetComponent(ref _flagFrame, "Panel1/FlagFrame");
        GetComponent(ref _regionBackground, "Panel1/RegionBackground");
        GetComponent(ref _region, "Panel1/Region");

        GetComponent(ref _shopItemImage, "Panel2/ShopItemImage");
    }

    void OnDestroy()
    {
        // Releases the loader created in Init, if any; UnHandleLoader takes the field by ref.
        RegionFlagLoader.UnHandleLoader(ref _flagLoader);
    }

    private void SetRegionFlag(Texture flag)
    {
        _regionBackground.mainTexture = flag;
    }

    public void Init(WeaponShopItem item, bool showRegionInfo)
    {
        var weaponData = item.GetWeaponData();

        if (showRegionInfo)
        {
            _power.text = weaponData.guiPower.ToString();
            _power.color = Color.white;		
			
            // Shows the weapon's span from first to last region through the shared plate helper.
            CommonShopItemPlate.SetRegion(_region, weaponData.FirstRegionFromZero, weaponData.LastRegionFromZero);
            _flagLoader = new RegionFlagLoader(SetRegionFlag, weaponData.Flag);
        }
        else
        {
            // Hiding Panel1 removes the power, flag and region widgets together.
            _panel1.gameObject.SetActive(false);
        }
        _shopItemImage.Init(item, false, false, false);
    }
}
