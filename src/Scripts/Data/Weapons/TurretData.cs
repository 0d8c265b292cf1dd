using UnityEngine;

/// <summary>
/// A stationary gun (STATIONARY_MAXON and STATIONARY_BROWING items of ShooterWeapons.xml) that the player mans at a
/// vantage point.
/// </summary>
public class TurretData : PlayerWeaponData
{
    public override BaseWeaponBehaviour InitWeapon(GameObject weaponModel)
    {
        StationaryGun gun = Type == WeaponType.STATIONARY_MAXON
            ? (StationaryGun)weaponModel.AddComponent<StationaryGunMaxon>()
            : weaponModel.AddComponent<StationaryGunBrauning>();
        gun.Init(this);
        return gun;
    }
}
