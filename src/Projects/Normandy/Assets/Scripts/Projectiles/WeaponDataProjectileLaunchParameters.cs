/// <summary>
/// The launch of a projectile from a weapon with data (the player's guns): damage, ranges and rates come from it.
/// </summary>
public class WeaponDataProjectileLaunchParameters : ProjectileLaunchParameters
{
    public BaseWeaponData weaponData;
    public float DamageMultiplier = 1f;
    public float PowerExplosion;

    public override float GetDamage(float range)
    {
        return weaponData.GetDamage(range);
    }

    public override float GetDamage1()
    {
        return weaponData.Damage1;
    }

    public override float GetDamage2()
    {
        return weaponData.Damage2;
    }

    public override float GetRange1()
    {
        return weaponData.Range1;
    }

    public override float GetRange2()
    {
        return weaponData.Range2;
    }

    public override float GetDamageMultiplier()
    {
        return DamageMultiplier;
    }

    public override float GetHeadShotCoef()
    {
        return weaponData.HeadShotCoef;
    }

    public override float GetPowerExplosion()
    {
        return PowerExplosion;
    }

    public override bool GetOverpowered()
    {
        return DamageMultiplier > 1f;
    }

    public override float GetFireRate()
    {
        return weaponData.FireRate;
    }

    public override float GetProjectileSpeedCoef()
    {
        return weaponData.ProjectileSpeedCoef;
    }

    public override DamageModifierData GetDamageModifier()
    {
        return weaponData.DamageModifier;
    }
}
