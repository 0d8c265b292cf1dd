/*
 * Abstract description of a shot: positions, owner, weapon and tag, with damage, range and
 * modifiers supplied by subclasses.
 */
using UnityEngine;

public abstract class ProjectileLaunchParameters
{
    public Vector3 FirePosition = Vector3.zero;
    public Vector3 StartPosition = Vector3.zero;
    public Vector3 EndPosition = Vector3.zero;
    public Transform FireTransform;
    public WeaponOwner Owner;
    public WeaponType WeaponType;
    public string Tag = "Untagged";
    public EDamageType DamageType;

	public bool ForceToBiped = false;
    /// <summary>
    /// 0xFFFF sets bits 0 to 15, so layers 16 to 31 are excluded by default.
    /// </summary>
    public int LayerMask = 0xFFFF;
    public string WeaponId = string.Empty;
    /// <summary>
    /// The value -1 keeps Explosion's kill message off, since that message is shown only for ids
    /// above zero.
    /// </summary>
    public int KillMessageId = -1;

    public IAdditionalData additionaData;

    public VantagePoint PlayerVP;

    public abstract float GetDamage(float range);
    public abstract float GetDamage1();
    public abstract float GetDamage2();
    public abstract float GetRange1();
    public abstract float GetRange2();
    public abstract float GetDamageMultiplier();
    public abstract float GetHeadShotCoef();
    public abstract float GetPowerExplosion();
    public abstract bool GetOverpowered();
    public abstract float GetFireRate();
    public abstract float GetProjectileSpeedCoef();
    public abstract DamageModifierData GetDamageModifier();

    public VantagePoint GetPlayerVP()
    {
        return PlayerVP;
    }
}
