/*
 * Plain data carrier for one hit, with a default for every field and no behaviour of its own.
 * BulletCamera keeps one as the target of its shot.
 */
using UnityEngine;

public class HitDescriptor {
    public float powerExplosion = 30000f;
    public float headShotKoef = 1f;
    public bool obstacle = false;
    public bool explosion = false;
    public bool knockback = false;
    public bool fullCharge = false;
    public Vector3 explosionPosition = Vector3.zero;
    /// <summary>
    /// World point the bullet camera moves the bullet to.
    /// </summary>
    public Vector3 position = Vector3.zero;
    public Vector3 normal = Vector3.zero;
    public Vector3 sourcePosition = Vector3.zero;
    /// <summary>
    /// RifleBulletCamera checks for null, empty and a null first element before aiming at the first
    /// collider's bounds center.
    /// </summary>
    public Collider[] colliders = null;
    public float damage = 0;
    public string tag = string.Empty;
    public WeaponOwner projectileOwner;
    public VantagePoint PlayerVP;
    public WeaponType weaponType = WeaponType.RIFLE;
    public WeaponHitType hitType = WeaponHitType.COMMON;
    public string weaponId;
    public bool criticalStrike = false;
    public bool bulletCamera = false;
    public bool needShowProcMessage = false;
    public bool needShowKilledMessage = false;
    public int procMessageId = -1;
    public int killedMessageId = -1;
    public int numKills;
    public float decreaseDamageWhileUnderEffect = 1f;
    public bool debugHitAllParts = false;
    public IAdditionalData additionalData = null;
    public DamageModifierData modifier = null;
}
