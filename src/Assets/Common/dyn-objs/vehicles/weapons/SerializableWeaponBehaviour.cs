/*
 * Finds the fire and shooting-effect anchors by name from the vehicle parameters, creates the
 * optional muzzle flash, shooting and exhaust effect instances attached to them, and replays those
 * effects on every shot. Subclasses override PerformSingleShot to launch a projectile, then call
 * this version for the visuals. Start must run before any shot, because FireDummy and
 * ShootingEffectDummy are assigned there. On destroy, the shooting and exhaust instances are
 * destroyed through ClearObjects.
 */
using UnityEngine;

public class SerializableWeaponBehaviour : BaseWeaponBehaviour 
{
	public VehicleParameters.WeaponParameters vehicleParameters;
	
	public GameObject WeaponModel;
	public GameObject MuzzleFlashModel;
	public GameObject ShootingEffect;
	public GameObject ExhaustEffect;

	protected void Start()
	{
		// If no child with the configured name exists, the weapon's own transform is used, so
		// FireDummy is never null once Start has run.
		Transform fireDummy = Utils.FindTransform(transform, vehicleParameters.FireDummyName);
		FireDummy = (fireDummy != null) ? fireDummy : transform;
		Transform shootingEffectDummy = Utils.FindTransform(transform, vehicleParameters.ShootingEffectDummyName);
		ShootingEffectDummy = (shootingEffectDummy != null) ? shootingEffectDummy : transform;


		// Muzzle flash object.
		if(MuzzleFlashModel != null)
		{
			GameObject muzzleObj = Instantiate(MuzzleFlashModel) as GameObject;
			_muzzleFlash = muzzleObj.AddComponent<MuzzleFlash>();
			_muzzleFlash.BindTo(FireDummy);
			// The prefab's scale is replaced by a uniform MuzzleFlashScale, for example 1.5 gives
			// (1.5, 1.5, 1.5).
			_muzzleFlash.transform.localScale = Vector3.one * vehicleParameters.MuzzleFlashScale;
		}
		if(ShootingEffect != null)
		{
			// Spawned at the world origin with a 90-degree tilt about X. A prefab without a
			// WeaponVisualEffect component leaves _shootingEffect null, so it is never played
			// here.
			GameObject shootEffObj = Instantiate(ShootingEffect,  
			                                     Vector3.zero, 
			                                     Quaternion.AngleAxis(90.0f, Vector3.right)) as GameObject;
			_shootingEffect = shootEffObj.GetComponent<WeaponVisualEffect>();
			if(_shootingEffect != null)
			{
				_shootingEffect.BindTo(ShootingEffectDummy);
				// Stopped right after binding so the effect stays idle until the first shot.
				_shootingEffect.Stop();
			}
		}
		if(ExhaustEffect != null)
		{
			GameObject exhaustEffObj = Instantiate(ExhaustEffect, 
			                                       Vector3.zero, 
			                                       Quaternion.AngleAxis(90.0f, Vector3.right)) as GameObject;
			_exhaustEffect = exhaustEffObj.GetComponent<WeaponVisualEffect>();
			if(_exhaustEffect != null)
			{
				_exhaustEffect.BindTo(ExhaustEffectDummy);
				_exhaustEffect.Stop();
			}
		}
	}

	/// <summary>
	/// Only plays the effects that exist. The ray direction aims the muzzle flash; damage, tag,
	/// mask and vantage point are not used at this level.
	/// </summary>
	public override void  PerformSingleShot(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
	{
		if(_muzzleFlash != null)
		{
			_muzzleFlash.Play(shotRay.direction);
		}
		if(_shootingEffect != null)
		{
			_shootingEffect.Play();
		}
		if(_exhaustEffect != null)
		{
			_exhaustEffect.Play();
		}
	}

	protected override void ClearObjects()
	{
		base.ClearObjects ();
		// Unity's implicit bool test on the component is false both for null and for an already
		// destroyed object.
		if(_shootingEffect) Destroy(_shootingEffect.gameObject);
		if(_exhaustEffect) Destroy(_exhaustEffect.gameObject);
	}

	public void OnDestroy()
	{
		base.OnDestroy();
		ClearObjects();
	}
}
