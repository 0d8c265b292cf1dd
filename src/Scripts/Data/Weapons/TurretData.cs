using UnityEngine;

/// <summary>
/// A stationary gun (STATIONARY_MAXON and STATIONARY_BROWING items of ShooterWeapons.xml) that the player mans at a
/// vantage point.
/// </summary>
public class TurretData : PlayerWeaponData
{
    public override BaseWeaponBehaviour InitWeapon(GameObject weaponModel)
    {
        // the Maxon's own Init counts its barrels
        if (Type == WeaponType.STATIONARY_MAXON)
        {
            StationaryGunMaxon maxon = weaponModel.AddComponent<StationaryGunMaxon>();
            maxon.Init(this);
            return maxon;
        }
        StationaryGun gun = weaponModel.AddComponent<StationaryGunBrauning>();
        gun.Init(this);
        return gun;
    }
}
