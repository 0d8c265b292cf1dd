/*
 * Drives a weapon held by an AI. Init finds the fire and effect dummies, creates the muzzle flash,
 * shooting effect and face flash, and tunes the shoot animation. BindTo attaches the weapon and
 * resolves which AIBehaviour owns it, which decides the owner tag and the face flash target.
 * PerformSingleShot spawns a projectile and plays the effects, while SwitchPhysics and Visible let
 * a dropped or hidden weapon fall or vanish. Init must run before firing, since a shot uses the
 * data and dummies it sets.
 */
using UnityEngine;

public class AIWeaponBehaviour : BaseWeaponBehaviour
{
    public AIHumanWeaponData WeaponData { get; private set; }

    /// <summary>
    /// Last non-null transform given to BindTo, which Rebind reuses.
    /// </summary>
    private Transform _bindParent;

    protected AIBehaviour _behaviour;

    /// <summary>
    /// _visibleSet makes the first Visible assignment always apply; after that, only a changed
    /// value does any work.
    /// </summary>
    bool _visible;
    bool _visibleSet;

    public void Init(AIHumanWeaponData weaponData)
    {
        WeaponData = weaponData;

        // A missing fire dummy falls back to the weapon root, and a missing effect dummy falls
        // back to the fire dummy, so neither ends up null.
        FireDummy = Utils.FindTransform(gameObject.transform, WeaponData.FireDummyName) ?? transform;
        ShootingEffectDummy = Utils.FindTransform(gameObject.transform, WeaponData.ShootingEffectDummyName) ?? FireDummy;

        WeaponType = weaponData.Type;
        GripWeaponType = WeaponData.GripType;

        GameObject muzzleFlashObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(WeaponData.MuzzleFlashModelPath);
        if (muzzleFlashObject != null)
        {
            _muzzleFlash = muzzleFlashObject.AddComponent<MuzzleFlash>();
            _muzzleFlash.BindTo(FireDummy);
            _muzzleFlash.transform.localScale = Vector3.one * WeaponData.MuzzleFlashScale;
        }

        GameObject exhaustObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(WeaponData.ShootingEffectModelPath);
        if (exhaustObject != null)
        {
            _shootingEffect = exhaustObject.GetComponent<WeaponVisualEffect>();
            _shootingEffect.BindTo(ShootingEffectDummy);
        }

        if (!string.IsNullOrEmpty(weaponData.FaceFlash))
        {
            // The face flash prefab is loaded but not instantiated; only its FaceFlash settings
            // are copied into a new component on this weapon.
            GameObject faceFlash = ResourcesManager.Load<GameObject>(weaponData.FaceFlash);
            FaceFlash ff = faceFlash.GetComponent<FaceFlash>();
            _faceFlashEffect = gameObject.AddComponent<FaceFlash>();
            _faceFlashEffect.CopyFrom(ff);
        }

        _animation = GetComponentInChildren<Animation>();
        if (_animation)
        {
            _animation.playAutomatically = false;
            _animation.Stop();

            _shootAnimationName = "shoot";
            var shootState = _animation[_shootAnimationName];
            if (shootState != null)
            {
                shootState.wrapMode = WrapMode.Once;
                // Speed is the clip length times ShotDelay(), raised to 2 when it is below 1. For
                // example, length 0.5 with a delay of 1 gives 0.5, so 2 is used, while length 2
                // with the same delay keeps 2.
                shootState.speed = shootState.length * ShotDelay();
                if (shootState.speed < 1)
                {
                    shootState.speed = 2;
                }
            }
        }

        CancelAllEffects();
        Utils.ChangeLayersRecursively(transform, Const.EnemyLayer);
    }

    void UpdateOwner()
    {
        // Children are searched first, then parents; once a behaviour is found it is cached, and
        // later binds skip the search.
        if (_behaviour == null)
        {
            _behaviour = GetComponentInChildren<AIBehaviour>();
        }

        if (_behaviour == null)
        {
            _behaviour = GetComponentInParent<AIBehaviour>();
        }

        // The owner defaults to EnemyHuman and becomes Ally only when an ally behaviour is found;
        // without a behaviour, the owner transform and face flash target stay as they were.
        WeaponOwner = WeaponOwner.EnemyHuman;

        if (_behaviour != null && _behaviour.Ally)
        {
            WeaponOwner = WeaponOwner.Ally;
        }

        if (_behaviour != null)
        {
            WeaponOwnerTransform = _behaviour.transform;
            SetFlashEffectToOwner();
        }
    }

    public override void Rebind()
    {
        BindTo(_bindParent);
    }

    public override void BindTo(Transform tr)
    {
        base.BindTo(tr);
        if (tr != null)
        {
            _bindParent = tr;
        }

        // Runs after base.BindTo so that the parent search sees the new hierarchy.
        UpdateOwner();
    }

    bool _enablePhysics;

    public void SwitchPhysics(bool enable)
    {
        MeshFilter filter = GetComponentInChildren<MeshFilter>();
        // Without a MeshFilter nothing changes, not even the stored physics flag.
        if (filter == null || filter.gameObject == null)
        {
            return;
        }

        _enablePhysics = enable;
        if (enable)
        {
            if (filter.gameObject.collider == null)
            {
                filter.gameObject.AddComponent<BoxCollider>();
            }
            if (filter.gameObject.collider != null)
            {
                filter.gameObject.collider.enabled = true;
            }

            // The collider goes on the mesh object but the Rigidbody goes on this object; the
            // upward impulse of 1 at the center of mass gives the dropped weapon a small hop.
            if (rigidbody == null)
            {
                gameObject.AddComponent<Rigidbody>();
            }
            if (rigidbody != null)
            {
                rigidbody.mass = 12f;
                rigidbody.useGravity = true;
                rigidbody.isKinematic = false;
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                rigidbody.AddForceAtPosition(Vector3.up, rigidbody.worldCenterOfMass, ForceMode.Impulse);
            }
        }
        else
        {
            // Disabling keeps the Rigidbody and only makes it kinematic, so a later enable reuses
            // it.
            if (rigidbody != null)
            {
                rigidbody.useGravity = false;
                rigidbody.isKinematic = true;
            }
            if (filter.gameObject.collider != null)
            {
                filter.gameObject.collider.enabled = false;
            }
        }
    }

    void FixedUpdate()
    {
        if (_enablePhysics)
        {
            // An extra downward force every physics step: with mass 12 it adds about 8.3 m/s² on
            // top of gravity, so the weapon drops faster.
            rigidbody.AddForce(Vector3.down * 100);
        }
    }

    public bool Visible
    {
        set
        {
            if (_visible != value || !_visibleSet)
            {
                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                foreach (Renderer r in renderers)
                {
                    r.enabled = value;
                }
                Animation[] animations = GetComponentsInChildren<Animation>();
                foreach (Animation a in animations)
                {
                    a.enabled = value;
                }
                Collider[] colliders = GetComponentsInChildren<Collider>();
                foreach (Collider c in colliders)
                {
                    c.enabled = value;
                }

                _visibleSet = true;
                _visible = value;
            }
        }
    }

    public override void PerformSingleShot(Ray shotRay, float damageMultiplier , string tag, int layerMask , VantagePoint CurrentPlayerVP)
    {
        WeaponData.PlaySimpleShotSound(FireDummy.position);
        
        // If the projectile is not an InstantaneousBullet, no bullet is fired, but the sound and
        // effects still play.
        var instanceBullet = MainSingleton.ProjectileFactory.GetInstanceByPath(WeaponData.ProjectileModelPath) as InstantaneousBullet;
        if (instanceBullet != null)
        {
            instanceBullet.transform.position = FireDummy.position;
            instanceBullet.transform.rotation = Quaternion.LookRotation(shotRay.direction);

            AIHumanProjectileLaunchParameters launchData = new AIHumanProjectileLaunchParameters();
            launchData.FirePosition = FireDummy.position;
            launchData.FireTransform = FireDummy;
            launchData.StartPosition = shotRay.origin;
            // The end point lies one direction vector along the ray from its origin.
            launchData.EndPosition = shotRay.origin + shotRay.direction;
            launchData.weaponData = WeaponData;
            launchData.PowerExplosion = 35000f;
            launchData.DamageMultiplier = damageMultiplier;
            launchData.Tag = tag;
            launchData.WeaponType = WeaponType;
            launchData.LayerMask = layerMask;
            launchData.Owner = WeaponOwner;
            launchData.PlayerVP = CurrentPlayerVP;
            launchData.WeaponId = string.Empty;

            instanceBullet.Fire(launchData);
        }

        if (_muzzleFlash != null)
        {
            _muzzleFlash.Play(shotRay.direction);
        }

        if (_shootingEffect != null)
        {
            _shootingEffect.Play();
        }

        if (_exhaustEffect != null)
        {
            _exhaustEffect.Play();
        }

        if (_animation != null && _animation[_shootAnimationName] != null)
        {
            _animation.Play(_shootAnimationName);
        }
        
        // A face flash with WithMiddleFlash off fires on every shot; one with it on fires only
        // from OnAIStartShooting.
        if (WeaponOwnerTransform != null && _faceFlashEffect != null && _faceFlashEffect.WithMiddleFlash == false)
        {
            _faceFlashEffect.FireStart(WeaponOwnerTransform);
        }
    }
    
    public void OnAIStartShooting()
    {
        if (WeaponOwnerTransform != null && _faceFlashEffect != null && _faceFlashEffect.WithMiddleFlash == true)
        {
            _faceFlashEffect.FireStart(WeaponOwnerTransform);
        }
    }

    public void OnShootingEnd()
    {
        // Ending a burst cancels every effect, while StopShootingEffect stops only the shooting
        // effect.
        CancelAllEffects();
    }

    public void StopShootingEffect()
    {
        if (_shootingEffect != null)
        {
            _shootingEffect.Stop();
        }
    }
}
