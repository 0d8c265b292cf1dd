using UnityEngine;

/// <summary>
/// The player's tesla coil (TESLA items of ShooterWeapons.xml): a lightning weapon with a humming loop sound.
/// </summary>
public class TeslaCoilPlayerWeaponData : PlayerWeaponData
{
    public override BaseWeaponBehaviour InitWeapon(GameObject weaponModel)
    {
        TeslaCoilWeaponBehaviour behaviour = weaponModel.AddComponent<TeslaCoilWeaponBehaviour>();
        behaviour.Init(this);
        return behaviour;
    }

    public override string SpecialShootingSound
    {
        get { return SoundManager.SOUND_TESLA_IDLE; }
    }
}
