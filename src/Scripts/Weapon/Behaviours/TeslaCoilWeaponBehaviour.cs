/*
 * A player weapon that fires a continuous lightning beam. Pressing fire starts a coroutine that
 * waits, fires once, then drains the clip every frame while the button is held. The projectile
 * prefab is loaded once in Init and spawned through the factory. The spawned bullet reports back
 * through ChangeShooting, which toggles _needFinishSooting, and the clip is drained only while
 * that flag is false. Releasing fire cancels the effects and stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeslaCoilWeaponBehaviour : PlayerWeaponBehaviour
{
    private float _currentTime;
    /// <summary>
    /// Set to true when shooting starts and changed only by the bullet's callback. It also backs
    /// NeedFinishSooting.
    /// </summary>
    private bool _needFinishSooting = false;

    private LightningBullet _weaponProjectile;

    public override float ReloadTime
    {
        get { return WeaponData.ReloadTime; }
    }

    public override ERecoilAnimationType RecoilAnimationType
    {
        get { return WeaponData.RecoilAnimationType; }
    }

    public override bool HasDistort
    {
        get
        {
            return false;
        }
    }

    public override bool IsLoopedAnimation
    {
        get
        {
            return WeaponData.IsLoopedAnimation;
        }
    }

    public override bool NeedFinishSooting
    {
        get
        {
            return this._needFinishSooting;
        }
    }

    public override bool CommonAmmoType
    {
        get
        {
            return false;
        }
    }

    public void Init(TeslaCoilPlayerWeaponData weaponData)
    {
        base.Init(weaponData);

        // One instance is created from the resource path and kept as the prefab that the factory
        // clones. The cast throws if the loaded object is not a GameObject.
        var go = (GameObject)ResourcesManager.LoadAndInstantiateAsset<GameObject>(weaponData.ProjectileModelPath);
        this._weaponProjectile = go.GetComponent<LightningBullet>();
    }

    public override void OnPlayerStartShooting(object delayObj)
    {
        float time = 0;
        // Only a boxed float is used as the delay; any other value leaves it at 0.
        if (delayObj != null && delayObj.GetType() == typeof(float))
        {
            time = (float)delayObj;
        }

        if (this._specialShootingSourceWrapper)
        {
            MainSingleton.SoundManager.PlaySound(this._specialShootingSourceWrapper, SoundManager.SOUND_TESLA_IDLE);
        }

        WeaponTeslaData data = WeaponData.WeaponData.GetAdditionalWeaponData() as WeaponTeslaData;

        if (data != null)
        {
            _currentTime = data.DamageMaxHoldTime;
        }

        this._needFinishSooting = true;

        if (WeaponOwnerTransform != null && _faceFlashEffect != null)
        {
            _faceFlashEffect.FireStart(WeaponOwnerTransform);
        }

        // Started by name so that StopCoroutine("ShootCoroutine") in OnPlayerEndShooting can stop
        // it, including during the initial wait.
        StartCoroutine("ShootCoroutine", time);
    }

    public override void OnPlayerEndShooting()
    {
        CancelAllEffects();

        IsPlayerShooting = false;

        StopCoroutine("ShootCoroutine");
    }


    private IEnumerator ShootCoroutine(float delayTime)
    {
        IsPlayerShooting = true;

        // Waits for the caller's delay plus the base class's fire-button press delay before the
        // first shot.
        yield return new WaitForSeconds(delayTime + FIRE_BUTTON_PRESS_DELAY);

        if (IsPlayerShooting)
        {
            SingleShot();

            while (IsPlayerShooting)
            {
                if (!this._needFinishSooting && WeaponData.WeaponClip != null)
                {
                    // Drains FireRate bullets per second scaled by frame time. For example,
                    // FireRate 10 at 0.02 seconds per frame removes 0.2 per frame.
                    WeaponData.WeaponClip.DecBullet(WeaponData.FireRate * Time.deltaTime);
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }

    public override void ProjectileFire(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
    {
        LightningBullet bullet = MainSingleton.ProjectileFactory.GetInstanceByPrefab(this._weaponProjectile, FireDummy.position, Quaternion.LookRotation(shotRay.direction)) as LightningBullet;

        if (bullet != null)
        {
            LightningProjectileLaunchParameters param = new LightningProjectileLaunchParameters();

            param.FirePosition = this.FireDummy.position;
            param.FireTransform = this.FireDummy;
            param.StartPosition = shotRay.origin;
            // The end point is only one unit along the ray from its origin.
            param.EndPosition = shotRay.origin + shotRay.direction;
            param.weaponData = this.WeaponData as TeslaCoilPlayerWeaponData;
            param.PowerExplosion = 35000;
            // Force based explosions
            param.DamageMultiplier = damageMultiplier;
            param.Tag = tag;
            param.WeaponType = this.WeaponType;
            param.LayerMask = layerMask;
            param.Owner = this.WeaponOwner;
            param.PlayerVP = CurrentPlayerVP;
            bullet.Fire(param);

            // Lets the bullet set _needFinishSooting, which switches clip draining on or off in
            // ShootCoroutine.
            bullet.SetDelegateSootingFinish(ChangeShooting);
        }
    }

    private void ChangeShooting(bool shooting)
    {
        this._needFinishSooting = shooting;
    }
}
