using UnityEngine;

/// <summary>
/// A weapon in the scene, the player's, an enemy's or a vehicle's: its fire point and effects, its data, who holds
/// it, and a shot along a ray (PerformSingleShot → ProjectileFire, which each kind of weapon makes its own).
/// </summary>
public class BaseWeaponBehaviour : MonoBehaviour
{
    // what a shot may hit when its caller gives no layers
    public const int DEFAULT_LAYER_MASK = 0xFFFF;

    protected MuzzleFlash _muzzleFlash;
    protected WeaponVisualEffect _shootingEffect;
    protected WeaponVisualEffect _exhaustEffect;
    protected FaceFlash _faceFlashEffect;
    protected AudioSourceWrapper _specialShootingSourceWrapper;
    protected Animation _animation;
    protected string _shootAnimationName = "shoot";
    protected float _initialCameraFov = 1f;

    public Transform FireDummy { get; set; }
    public Transform ShootingEffectDummy { get; set; }
    public Transform ExhaustDummy { get; set; }
    public Transform ExhaustEffectDummy { get; set; }

    public BaseWeaponData WeaponData { get; protected set; }

    public BaseWeaponData BaseWeaponData
    {
        get { return WeaponData; }
    }

    public PlayerWeaponData PlayerWeaponData
    {
        get { return WeaponData as PlayerWeaponData; }
    }

    public WeaponType WeaponType { get; set; }
    public GripWeaponType GripWeaponType { get; set; }
    public WeaponOwner WeaponOwner { get; set; }
    public Transform WeaponOwnerTransform { get; set; }

    public virtual float ReloadTime
    {
        get { return WeaponData != null ? WeaponData.ReloadTime : 0f; }
    }

    public virtual float DistortTime
    {
        get { return WeaponData != null ? WeaponData.DistortTime : 0f; }
    }

    public string DistortSoundPath
    {
        get { return WeaponData != null ? WeaponData.DistortSoundPath : null; }
    }

    public virtual ERecoilAnimationType RecoilAnimationType
    {
        get { return WeaponData != null ? WeaponData.RecoilAnimationType : ERecoilAnimationType.NONE; }
    }

    public virtual bool IsAutomatic
    {
        get { return WeaponData != null && WeaponData.IsAutomatic; }
    }

    public virtual bool IsLoopedAnimation
    {
        get { return WeaponData != null && WeaponData.IsLoopedAnimation; }
    }

    // a bolt weapon cycles its bolt (distorts) after each shot
    public virtual bool HasDistort
    {
        get { return !IsAutomatic && DistortTime > 0f; }
    }

    public virtual bool NeedFinishSooting
    {
        get { return false; }
    }

    // a shot takes one bullet from the clip
    public virtual bool CommonAmmoType
    {
        get { return true; }
    }

    protected virtual void Awake()
    {
    }

    public virtual void OnDestroy()
    {
        ClearObjects();
    }

    protected virtual void ClearObjects()
    {
        if (_muzzleFlash != null)
        {
            Destroy(_muzzleFlash.gameObject);
            _muzzleFlash = null;
        }
    }

    public virtual void BindTo(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public virtual void Rebind()
    {
    }

    protected void SetFlashEffectToOwner()
    {
        if (_faceFlashEffect != null && WeaponOwnerTransform != null)
        {
            _faceFlashEffect.SetFlashedObjects(WeaponOwnerTransform);
        }
    }

    public void CancelAllEffects()
    {
        if (_muzzleFlash != null)
        {
            _muzzleFlash.Stop();
        }

        if (_shootingEffect != null)
        {
            _shootingEffect.Stop();
            _shootingEffect.SetVisible(false);
        }

        if (_exhaustEffect != null)
        {
            _exhaustEffect.Stop();
            _exhaustEffect.SetVisible(false);
        }

        if (_faceFlashEffect != null)
        {
            _faceFlashEffect.FireEnd();
        }

        if (_specialShootingSourceWrapper != null)
        {
            _specialShootingSourceWrapper.Stop(0.5f);
        }
    }

    // seconds between two shots: the data's fire rate is in shots a minute
    public virtual float ShotDelay()
    {
        if (WeaponData == null || WeaponData.FireRate <= 0f)
        {
            return 0f;
        }

        return 60f / WeaponData.FireRate;
    }

    public void StartReload()
    {
        if (WeaponData != null && !string.IsNullOrEmpty(WeaponData.ReloadSoundName) && MainSingleton.SoundManager != null)
        {
            MainSingleton.SoundManager.PlaySound(WeaponData.ReloadSoundName, transform.position);
        }
    }

    public void PerformSingleShot(Ray shotRay, float damageMultiplier, string tag)
    {
        PerformSingleShot(shotRay, damageMultiplier, tag, DEFAULT_LAYER_MASK);
    }

    public virtual void PerformSingleShot(Ray shotRay, float damageMultiplier, string tag, int layerMask)
    {
        PerformSingleShot(shotRay, damageMultiplier, tag, layerMask, PlayerRoot.CurrentVP);
    }

    public virtual void PerformSingleShot(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
    {
        ProjectileFire(shotRay, damageMultiplier, tag, layerMask, CurrentPlayerVP);
    }

    public virtual void ProjectileFire(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
    {
    }
}
