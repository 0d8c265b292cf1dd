/*
 * Launch parameters backed by plain public fields and returned directly. Fire rate is always 0,
 * and there is never a damage modifier.
 */
using UnityEngine;

public class SerializableProjectileLaunchParameters : ProjectileLaunchParameters
{
    public float Range1;
    public float Range2;
    public float Damage1;
    public float Damage2;
    public float DamageMultiplier = 1f;
    public float HeadShotCoef = 1f;
    public float PowerExplosion = 35000f;
    public float ChargeTime;
    public float ProjectileSpeedCoef = 1f;
    public bool Overpowered;


    public override float GetDamage(float range)
    {
        // Interpolates from Damage1 at Range1 to Damage2 at Range2 with the range clamped: ranges
        // 2 and 6, damages 100 and 20, and a range of 4 give 60. If Range2 is not above Range1,
        // Damage1 is returned, which avoids division by zero.
        return Range2 <= Range1 ? Damage1 : Mathf.Lerp(Damage1, Damage2, (Mathf.Clamp(range, Range1, Range2) - Range1) / (Range2 - Range1));
    }

    public override float GetDamage1()
    {
        return Damage1;
    }

    public override float GetDamage2()
    {
        return Damage2;
    }

    public override float GetRange1()
    {
        return Range1;
    }

    public override float GetRange2()
    {
        return Range2;
    }

    public override float GetDamageMultiplier()
    {
        return DamageMultiplier;
    }

    public override float GetHeadShotCoef()
    {
        return HeadShotCoef;
    }

    public override float GetPowerExplosion()
    {
        return PowerExplosion;
    }

    public override bool GetOverpowered()
    {
        return Overpowered;
    }

    public override float GetFireRate()
    {
        return 0.0f;
    }

    public override float GetProjectileSpeedCoef()
    {
        return ProjectileSpeedCoef;
    }

    public override DamageModifierData GetDamageModifier()
    {
        // A null modifier makes Explosion skip its range multiplier.
        return null;
    }
}
