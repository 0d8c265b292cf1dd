using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// What a mission asks of the player's weapons: the panel that names the weapon type and power that the mission's
/// hardest blocking needs, and the lookups that find where to get such a weapon (one owned but not equipped, one in
/// the shop, a pack).
/// </summary>
public class MissionRecomendations : MonoBehaviour
{
    private UILabel _label;

    public void Init(MissionData missionData)
    {
        if (_label == null)
        {
            _label = GetComponentInChildren<UILabel>();
        }
        if (_label == null || missionData == null)
        {
            return;
        }

        int worseBlocking = missionData.GetWorseBlockingId();
        WeaponType weaponType = missionData.GetWeaponTypeByBlockingId(worseBlocking);
        int power = Mathf.CeilToInt(missionData.DifficultyPointsByIdx(worseBlocking));
        _label.text = Strings.GetStringFormat("RECOMMENDED: {0} {1}", MissionsHelper.MissionTypeByWeapon(weaponType), power);
    }

    public static WeaponShopItem GetSwapWeaponItem(int regionIndex, WeaponType weaponType, float power)
    {
        foreach (WeaponShopItem item in GetWeaponItems(weaponType))
        {
            PlayerWeaponData data = item.GetWeaponData();
            if (data.Purchased && !data.Equiped && data.guiPower >= power && IsForRegion(data, regionIndex))
            {
                return item;
            }
        }
        return null;
    }

    public static bool CanBeInPack(WeaponType weaponType)
    {
        foreach (PackShopItem pack in MainSingleton.ShopData.ShopConfig.GetItemsByBaseType<PackShopItem>())
        {
            foreach (WeaponShopItem item in pack.GetWeaponsList())
            {
                PlayerWeaponData data = item != null ? item.GetWeaponData() : null;
                if (data != null && data.Type == weaponType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static bool HasAnyWeaponForRegion(int regionIndex)
    {
        foreach (PlayerWeaponData data in Singleton<WeaponManager>.Instance.Weapons)
        {
            if (data.Purchased && IsForRegion(data, regionIndex))
            {
                return true;
            }
        }
        return false;
    }

    // the weakest weapon of the type for the region that is strong enough, or else the strongest one
    public static WeaponShopItem GetSiutableWeaponItem(int regionIndex, WeaponType weaponType, float power)
    {
        WeaponShopItem enough = null;
        WeaponShopItem strongest = null;
        foreach (WeaponShopItem item in GetWeaponItems(weaponType))
        {
            PlayerWeaponData data = item.GetWeaponData();
            if (!IsForRegion(data, regionIndex))
            {
                continue;
            }
            if (data.guiPower >= power && (enough == null || data.guiPower < enough.GetWeaponData().guiPower))
            {
                enough = item;
            }
            if (strongest == null || data.guiPower > strongest.GetWeaponData().guiPower)
            {
                strongest = item;
            }
        }
        return enough ?? strongest;
    }

    public static PackShopItem GetSiutablePackItem(int regionIndex)
    {
        PackShopItem firstPack = null;
        foreach (PackShopItem pack in MainSingleton.ShopData.ShopConfig.GetItemsByBaseType<PackShopItem>())
        {
            if (firstPack == null)
            {
                firstPack = pack;
            }
            foreach (WeaponShopItem item in pack.GetWeaponsList())
            {
                PlayerWeaponData data = item != null ? item.GetWeaponData() : null;
                if (data != null && IsForRegion(data, regionIndex))
                {
                    return pack;
                }
            }
        }
        return firstPack;
    }

    private static List<WeaponShopItem> GetWeaponItems(WeaponType weaponType)
    {
        return MainSingleton.ShopData.ShopConfig.GetItemsByBaseType<WeaponShopItem>().FindAll(item =>
        {
            PlayerWeaponData data = item.GetWeaponData();
            return data != null && data.Type == weaponType;
        });
    }

    private static bool IsForRegion(PlayerWeaponData data, int regionIndex)
    {
        return data.FirstRegionFromZero <= regionIndex && regionIndex <= data.LastRegionFromZero;
    }
}
