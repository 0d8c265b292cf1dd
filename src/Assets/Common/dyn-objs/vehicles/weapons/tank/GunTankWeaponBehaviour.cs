/*
 * Tank main gun. It turns an aim point into a ray from FireDummy, picks a layer mask from the
 * AIBehaviour side, and fires a Rocket from the projectile factory using launch values copied from
 * the vehicle parameters. Afterwards it plays the base visual effects and the shot sound.
 */
using UnityEngine;

public class GunTankWeaponBehaviour : SerializableWeaponBehaviour 
{
	protected override void Awake()
	{
		base.Awake();
		WeaponType = global::WeaponType.TANK;
	}

	public void PerformSingleShot( Vector3 target, VantagePoint playerVP, float damageMultiplier)
	{
		// 65535 sets layers 0 to 15 and is kept when there is no AIBehaviour. Ally tanks drop the
		// player and ally layers; other tanks drop the enemy and enemy-tank layers.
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
				layerMask = ~(1 << Const.EnemyLayer) & ~(1 << Const.EnemyTankLayer);
			}
		}
        // The direction is the unnormalised offset to the target. Unity's Ray stores it
        // normalised.
        Ray shotRay = new Ray(FireDummy.position, target - FireDummy.position);
		// No tag is passed from this entry point.
		PerformSingleShot(shotRay, damageMultiplier, null, layerMask, playerVP);
		if(!string.IsNullOrEmpty(vehicleParameters.ShotSound))
		{
			MainSingleton.SoundManager.PlaySound(vehicleParameters.ShotSound, FireDummy.position);
		}
	}

	public override void PerformSingleShot(Ray shotRay, float damageMultiplier, string tag, int layerMask, VantagePoint CurrentPlayerVP)
	{
        // If the factory result is null or not a Rocket, no projectile is fired, but the base
        // effects still play below.
        var projectile = MainSingleton.ProjectileFactory.GetInstanceByPath(vehicleParameters.WeaponProjectileModelPath, FireDummy.position, Quaternion.LookRotation(shotRay.direction)) as Rocket;
		if (projectile != null)
		{
			SerializableProjectileLaunchParameters launchParameters = new SerializableProjectileLaunchParameters();
			launchParameters.FireTransform = FireDummy;
			launchParameters.FirePosition = FireDummy.position;
			launchParameters.StartPosition = shotRay.origin;
			// Because the ray direction is unit length, the end position is one unit ahead of the
			// origin along the shot.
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
			// The Overpowered flag is set only for multipliers strictly above 1: 1.5 sets it, 1.0
			// does not.
			if (damageMultiplier > 1f)
			{
				launchParameters.Overpowered = true;
			}
			projectile.Fire(launchParameters);
		}

		base.PerformSingleShot(shotRay, damageMultiplier, tag, layerMask, CurrentPlayerVP);
	}
}
