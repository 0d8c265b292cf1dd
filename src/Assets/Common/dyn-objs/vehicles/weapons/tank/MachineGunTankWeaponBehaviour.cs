/*
 * Automatic tank machine gun. FireMachineGun starts a loop that Update runs each frame. Whenever
 * accumulated time passes the shot delay, it fires one InstantaneousBullet along FireDummy's local
 * right axis, with a side-dependent layer mask, launch values from the vehicle parameters, the
 * base effects and the shot sound. StopFireMachineGun ends the loop.
 */
using UnityEngine;

public class MachineGunTankWeaponBehaviour : SerializableWeaponBehaviour 
{
	private bool _fire = false;
	/// <summary>
	/// Seconds accumulated toward the next shot; _shotDelay is the number of seconds per shot.
	/// </summary>
	private float _currentTime = 0;
	private float _shotDelay;
	private float _damageMultiplier = 1f;

	protected override void Awake()
	{
		base.Awake();
		_fire = false;
		WeaponType = global::WeaponType.MACHINE_GUN;
	}

	protected void Update()
	{
		if(_fire == false)
			return;
			
		_currentTime += Time.deltaTime;
		if(_currentTime < _shotDelay) return;
		
		// Subtracting instead of zeroing keeps the leftover time. With a 0.1 s delay and a 0.25 s
		// frame, one shot fires, 0.15 s remain, and the next frame fires again. At most one shot
		// fires per frame.
		_currentTime -= _shotDelay;
		
		if(FireDummy != null)
		{
			int layerMask = 65535;
			AIBehaviour behaviour = GetComponent<AIBehaviour>();
			if(behaviour != null)
			{
				if(behaviour.Ally)
				{
					layerMask = ~(1 << Const.PlayerLayer) & ~(1 << Const.AllyLayer);
				}
				else
				{
					// For non-ally tanks only the enemy layer is removed here.
					layerMask = ~(1 << Const.EnemyLayer);
				}
			}		
			// The shot goes along the anchor's local right axis, not toward a target point.
			Ray shotRay = new Ray(FireDummy.position, FireDummy.right);
			PerformSingleShot(shotRay, _damageMultiplier, null, layerMask);

			if(!string.IsNullOrEmpty(vehicleParameters.ShotSound))
			{
				MainSingleton.SoundManager.PlaySound(vehicleParameters.ShotSound, FireDummy.position);
			}
		}
	}

	public override void PerformSingleShot(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
	{
		// The bullet is fetched without a pose and placed at the anchor with the ray's rotation
		// below.
		InstantaneousBullet bullet = MainSingleton.ProjectileFactory.GetInstanceByPath(vehicleParameters.WeaponProjectileModelPath) as InstantaneousBullet;
		if (bullet != null)
		{
			bullet.transform.position = FireDummy.position;
			bullet.transform.rotation = Quaternion.LookRotation(shotRay.direction);
			
			SerializableProjectileLaunchParameters launchParameters = new SerializableProjectileLaunchParameters();
			launchParameters.FireTransform = FireDummy;
			launchParameters.FirePosition = FireDummy.position;
			launchParameters.StartPosition = shotRay.origin;
			launchParameters.EndPosition = shotRay.origin + shotRay.direction;
			launchParameters.Damage1 = vehicleParameters.Damage1;
			launchParameters.Damage2 = vehicleParameters.Damage2;
			launchParameters.Range1 = vehicleParameters.Range1;
			launchParameters.Range2 = vehicleParameters.Range2;
			launchParameters.DamageMultiplier = damageMultiplier;
			launchParameters.HeadShotCoef = vehicleParameters.HeadShotCoef;
			launchParameters.Tag = tag;
			launchParameters.WeaponType = WeaponType;
			launchParameters.LayerMask = layerMask;
			launchParameters.Owner = WeaponOwner;
			launchParameters.PowerExplosion = vehicleParameters.PowerExplosion;
			launchParameters.PlayerVP = CurrentPlayerVP;
            launchParameters.DamageType = vehicleParameters.DamageType;
			if (damageMultiplier > 1f)
			{
				launchParameters.Overpowered = true;
			}
			bullet.Fire(launchParameters);
		}
		base.PerformSingleShot(shotRay, damageMultiplier, tag, layerMask, CurrentPlayerVP);
	}
	
	public void FireMachineGun( float damageMultiplier )
	{
		_fire = true;
		// Resetting the timer makes the first shot come one full delay after firing starts.
		_currentTime = 0;
		// 60 divided by FireRate gives seconds per shot, so FireRate is read as shots per minute:
		// 600 gives 0.1 s. A FireRate of 0 gives an infinite delay, so no shot fires.
		_shotDelay = 60.0f / vehicleParameters.FireRate;
		_damageMultiplier = damageMultiplier;
	}
	
	public void StopFireMachineGun()
	{
		_fire = false;
		// Clearing the timer means a later FireMachineGun call starts from a full delay.
		_currentTime = 0;
	}
}
