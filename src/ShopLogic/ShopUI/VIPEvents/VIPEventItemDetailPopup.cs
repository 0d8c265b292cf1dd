/*
 * A popup showing details for one weapon or suit reward. Awake finds the child objects and hides
 * the weapon, suit and exclusive sections. An Init overload then reveals its own section and fills
 * in name, stats and image, and the grandPrize and exclusive setters decorate the frame
 * afterwards. Flag and suit-set icons are set through callbacks handed to RegionFlagLoader.
 */
using UnityEngine;

public class VIPEventItemDetailPopup :
    NUIPopup
{
    public Color grandColor;
    public Color defaultColor;

    UITexture _weaponFlag;
    UITexture _suitSet;
    UIBaseButton _closeButton;
    UISprite _background;
    Transform _grandPrizePlate;
    GameObject _weaponRoot;
    GameObject _suitRoot;
    GameObject _exclusiveRoot;

    public static VIPEventItemDetailPopup Open()
    {
        return NUIWindow.Open<VIPEventItemDetailPopup>();
    }

    public bool grandPrize
    {
        set
        {
            // A grand prize shows the plate and switches the frame to grandColor; otherwise the
            // frame uses defaultColor.
            _grandPrizePlate.gameObject.SetActive(value);
            _background.color = value ? grandColor : defaultColor;
        }
    }

    public bool exclusive
    {
        set
        {
            _exclusiveRoot.gameObject.SetActive(value);
        }
    }

    public void Init(WeaponShopItem weaponToShow)
    {
        _weaponRoot.SetActive(true);
        ShopItemImage weaponImage = Util.FindComponentInChilds<ShopItemImage>(transform, "All/Weapon/ShopItemImage");
        UILabel name = Util.FindComponentInChilds<UILabel>(transform, "All/Weapon/WeaponInfo/Name");
        UILabel power = Util.FindComponentInChilds<UILabel>(transform, "All/Weapon/WeaponInfo/Power");
        UILabel region = Util.FindComponentInChilds<UILabel>(transform, "All/Weapon/WeaponInfo/Region");
        // _weaponFlag must be assigned before the loader below is created, because SetRegionFlag
        // writes into it.
        _weaponFlag = Util.FindComponentInChilds<UITexture>(transform, "All/Weapon/WeaponInfo/Flag/FlagIcon");
        weaponImage.Init(weaponToShow, false, false, false);
        name.text = weaponToShow.name;
        power.text = weaponToShow.formattedPower;
        PlayerWeaponData weaponData = weaponToShow.GetWeaponData();
        // Regions are shown one-based: indices 2 and 2 give "R3", while 2 and 4 give "R3-5".
        if (weaponData.FirstRegionFromZero == weaponData.LastRegionFromZero)
        {
            region.text = "R" + (weaponData.FirstRegionFromZero + 1);
        }
        else
        {
            region.text = "R" + (weaponData.FirstRegionFromZero + 1) + "-" + (weaponData.LastRegionFromZero + 1);
        }
        new RegionFlagLoader(SetRegionFlag, weaponData.Flag);
    }

    public void Init(SuitShopItem suitToShow)
    {
        _suitRoot.SetActive(true);
        ShopItemImage suitImage = Util.FindComponentInChilds<ShopItemImage>(transform, "All/Suit/ShopItemImage");
        UILabel name = Util.FindComponentInChilds<UILabel>(transform, "All/Suit/SuitInfo/Name");
        UILabel description = Util.FindComponentInChilds<UILabel>(transform, "All/Suit/SuitInfo/PowerLabel");
        _suitSet = Util.FindComponentInChilds<UITexture>(transform, "All/Suit/SuitInfo/SuitSetIcon");
        suitImage.InitWithPlayerRoot(suitToShow, false);
        name.text = suitToShow.name;
        string text = string.Empty;
        // Each suit piece's attribute description is included only when its type is not NONE. The
        // newline follows the first description only when it exists, and the label is empty when
        // neither exists.
        if (suitToShow.GetSuitPieceAttributeType(0) != SuitAttributeType.NONE)
        {
            text = suitToShow.GetSuitPieceAttributeDesc(0) + '\n';
        }
        if (suitToShow.GetSuitPieceAttributeType(1) != SuitAttributeType.NONE)
        {
            text += suitToShow.GetSuitPieceAttributeDesc(1);
        }
        description.text = text;
        new RegionFlagLoader(SetSuitSet, suitToShow.SuitFlag);
    }
    /// <summary>
    /// Hides both item sections and the exclusive plate so that only the section chosen by Init
    /// shows.
    /// </summary>
    protected virtual void Awake()
    {
        _weaponRoot = transform.Find("All/Weapon").gameObject;
        _weaponRoot.SetActive(false);
        _suitRoot = transform.Find("All/Suit").gameObject;
        _suitRoot.SetActive(false);
        _exclusiveRoot = transform.Find("All/Shared/Exclusive").gameObject;
        _exclusiveRoot.SetActive(false);
        _closeButton = Util.FindComponentInChilds<UIBaseButton>(transform, "All/CloseButton");
        _closeButton.onClick += Close;
        _background = Util.FindComponentInChilds<UISprite>(transform, "All/Backgrounds/WeaponFrame");
        _grandPrizePlate = Util.FindComponentInChilds<Transform>(transform, "All/Shared/GrandPrize");
    }

    void SetRegionFlag(Texture flag)
    {
        _weaponFlag.mainTexture = flag;
    }

    void SetSuitSet(Texture setIcon)
    {
        _suitSet.mainTexture = setIcon;
    }
}
