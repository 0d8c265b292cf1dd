/*
 * Base for weapon definitions that holds one WeaponData record and exposes its fields as virtual
 * properties. A subclass can override a single stat or asset path while the rest still come from
 * the record. Init swaps in the loaded record and copies its clip size into the weapon's clip.
 * Subclasses supply the behaviour for a weapon model and the damage at a range. A few members
 * return fixed defaults instead of record values, and PlaySimpleShotSound plays only when no
 * bullet or rocket camera is present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public abstract class BaseWeaponData
{
    /// <summary>
    /// Starts as an empty record so the properties can be read before Init replaces it.
    /// </summary>
    protected WeaponData _weaponData = new WeaponData();
    
	/// <summary>
	/// Subclass hook that builds the behaviour for a spawned weapon model.
	/// </summary>
	public abstract BaseWeaponBehaviour InitWeapon(GameObject weaponModel);
	/// <summary>
	/// Damage at a given range; this class exposes Range1/Range2 and Damage1/Damage2 but applies no
	/// formula itself.
	/// </summary>
	public abstract float GetDamage(float range);
	
	public WeaponData WeaponData
	{
		get
		{
			return _weaponData;
		}
	}
	
	
	public virtual GripWeaponType GripType
	{
		get{return _weaponData.gripType;}
	}
	
	public virtual WeaponType Type
	{
		get{return _weaponData.type;}
	}
	
	public virtual ReloadingType ReloadType
	{
		get{return _weaponData.reloadType;}
	}
	
	
	
	public virtual string StringId
	{
		// Same value as Id, passed through ToString.
		get{return _weaponData.id.ToString();}
	}
	
	public virtual string Id
	{
		get{return _weaponData.id;}
	}

	public virtual string NameId
	{
		get{return _weaponData.nameId;}
	}

    public virtual string Name
    {
        get { return Zenmetor.Localization.Strings.GetString(_weaponData.nameId); }
    }


	public virtual int KilledMessageId
	{
		// -1 unless a subclass overrides it.
		get{return -1;}
	}
	
	public virtual RegionFlag Flag
	{
		get{return _weaponData.RegionFlag;}
	}
	
	/// <summary>
	/// A single clip instance kept for the weapon's lifetime; Init only resizes it, and WeaponClip
	/// hands out this same object.
	/// </summary>
	protected WeaponClip _weaponClip = new WeaponClip();
	public virtual WeaponClip WeaponClip
	{
		get {return _weaponClip;}
	}

	
	public virtual float DistortTime
	{
		get{return _weaponData.distortSpeed;}
	}
	
	public virtual int BulletsPerShoot
	{
		get{return _weaponData.bulletsPerShoot;}
	}

	
	public virtual float Range1
	{
		get{return _weaponData.range1;}
	}
	
	public virtual float Range2
	{
		get{return _weaponData.range2;}
	}
	
	public virtual float Damage1
	{
		get{return _weaponData.damage1;}
	}
	
	public virtual float Damage2
	{
		get{return _weaponData.damage2;}
	}

	public virtual float HeadShotCoef
	{
		get{return _weaponData.headShotCoef;}
	}

	public virtual float FireRate
	{
		get{return _weaponData.fireRate;}
	}
	
	public virtual WeaponAccuracy WeaponAccuracy
	{
		get{return _weaponData.weaponAccuracy;}
	}
		
	public virtual bool IsAutomatic
	{
		get{return _weaponData.isAutomatic;}
	}
		
	public virtual bool IsLoopedAnimation
	{
		get{return _weaponData.isLoopedAnimation;}
	}
	
	public virtual string DistortSoundPath
	{
		get{return _weaponData.distortSound;}
	}
	
	public virtual string EmbeddedProjectile
	{
		get{return _weaponData.embeddedProjectile;}
	}
	
	public virtual string WeaponModelPath
    {
		get{return _weaponData.weaponModelPath;}
	}

	public virtual string ShopModelCameraPath
	{
		get{return _weaponData.shopModelCameraPath;}
	}
	
	public virtual string ShopIconPath
	{
		get{return _weaponData.shopIconPath;}
	}
	
	public virtual string ScopeModelPath
	{
		get{return _weaponData.scopeModelPath;}
	}

	public virtual bool HidePlayerInScope
	{
		get{return _weaponData.hidePlayerInScope;}
	}

	public virtual string CrosshairModelPath
	{
		get{return _weaponData.crosshairModelPath;}
	}
	
	public virtual string ProjectileModelPath
    {
		get{return _weaponData.projectileModelPath;}
		// One of only two setters, along with FireDummyName. It writes into the current record, so
		// the change lasts until Init installs another one.
		set{_weaponData.projectileModelPath = value;}
	}

	public virtual bool SpawnProjectileFromCamera
	{
		get{return _weaponData.spawnProjectileFromCamera;}
	}
	
	public virtual float ReloadTime
	{
		get{return _weaponData.reloadSpeed;}
	}

	public virtual float WeightDifficult
	{
		get{return _weaponData.weightDifficulty;}
	}
	
	public virtual EDamageType DamageType
	{
		get{return _weaponData.damageType;}
	}

	public virtual ERecoilAnimationType RecoilAnimationType
	{
		get{return _weaponData.recoilAnimationType;}
	}
	
	public virtual string FireDummyName
	{
		get{return _weaponData.fireDummyName;}
		set{_weaponData.fireDummyName = value;}
	}
	
	
	public virtual string FaceFlash
	{
		// Fixed prefab path, not read from the record.
		get{return "Assets/Resources/Prefabs/FaceFlash/StandardFaceFlash.prefab";}
	}
	
	public virtual float DecreaseDamageWhileUnderEffect
	{
		// Returns 1 unless a subclass overrides it.
		get{return 1f;}
	}

	public virtual string ShootingEffectDummyName
	{
		get{return _weaponData.shootingEffectDummyName;}
	}
	
	public virtual string ShootingEffectModelPath
	{
		get{return _weaponData.shootingEffectModelPath;}
	}
	
	public virtual string ExhaustDummyName
	{
		get{return _weaponData.exhaustDummyName;}
	}

	public virtual string ExhaustEffectDummyName
	{
		get{return _weaponData.exhaustEffectDummyName;}
	}
	
	public virtual string ExhaustEffectModelPath
	{
		get{return _weaponData.exhaustEffectModelPath;}
	}
	
	
	public virtual string MuzzleFlashModelPath
	{
		get{return _weaponData.muzzleFlashModelPath;}
	}
	
	public virtual float MuzzleFlashScale
	{
		get{return _weaponData.muzzleFlashScale;}
	}

	public virtual string ShotSoundName
	{
		get{return _weaponData.shootSoundName;}
	}
	
	public virtual string SpecialShootingSound
	{
		// Empty unless a subclass overrides it.
		get{return string.Empty;}
	}
	
	public virtual string ReloadSoundName
	{
		get{return _weaponData.reloadSoundName;}
	}

	public virtual float DelayAfterStopShooting
	{
		get{return _weaponData.delayAfterStopShooting;}
	}
	
	public virtual float ProjectileSpeedCoef
	{
		get{return _weaponData.projectileSpeedCoef;}
	}
	
	public virtual float RecoilRate
	{
		get{return _weaponData.recoilRate;}
	}
	
	public virtual float RecoilHipPitch
	{
		get{return _weaponData.recoilHipPitch;}
	}
	
	public virtual float RecoilHipYaw
	{
		get{return _weaponData.recoilHipYaw;}
	}
	
	public virtual float RecoilZoomPitch
	{
		get{return _weaponData.recoilZoomPitch;}
	}
	
	public virtual float RecoilZoomYaw
	{
		get{return _weaponData.recoilZoomYaw;}
	}
	
	public virtual float BreathDuration
	{
		get{return _weaponData.breathDuration;}
	}
	
	/// <summary>
	/// The gui*Base values come straight from the record's display ratings and are virtual, so
	/// subclasses can adjust them.
	/// </summary>
	public virtual int guiPowerBase
	{
		get{return _weaponData.guiPower;}
	}
	
	public virtual int guiDamageBase
	{
		get{return _weaponData.guiDamage;}
	}
	
	public virtual int guiRecoilBase
	{
		get{return _weaponData.guiRecoil;}
	}
	
	public virtual int guiClipSizeBase
	{
		get{return _weaponData.guiClipSize;}
	}
	
	public virtual float guiZoomBase
	{
		get{return _weaponData.guiZoom;}
	}
	
	public virtual int guiSwayBase
	{
		get{return _weaponData.guiSway;}
	}
	
	public virtual int guiFireRateBase
	{
		get{return _weaponData.guiFireRate;}
	}
	
	public virtual int guiProjectileSpeedBase
	{
		get{return _weaponData.guiProjectileSpeed;}
	}
	
	public virtual int guiRadiusBase
	{
		get{return _weaponData.guiRadius;}
	}
	
	public virtual void Init(WeaponData data)
	{
		// Replaces the whole record and sets the clip size from it; the clip object itself is
		// kept.
		_weaponData = data;
		_weaponClip.ClipSize = data.clipSize;
	}
	
	public virtual IList<string> GetDependancies()
	{
	   // The dependency list and pack readiness both come from the current record.
	   return _weaponData.GetDependancies();
	}
		
	public virtual bool ArePacksReady()
	{
		return _weaponData.ArePacksReady();
	}

		public virtual DamageModifierData DamageModifier
		{ 
			get
					{
                        // No damage modifier by default.
                        return null;
					} 
		}

		public virtual void PlaySimpleShotSound(Vector3 position)
		{
			// Skipped when no sound name is set, or while a BulletCamera or RocketCamera exists.
			// Otherwise it plays at the given position through the MainSingleton sound manager.
			if(!string.IsNullOrEmpty(ShotSoundName) && !BulletCamera.Exists && !RocketCamera.Exists)
			{
			MainSingleton.SoundManager.PlaySound(ShotSoundName, position);
			}
		}
}
