/*
 * Fire point for an AI human manning a stationary gun. On start it looks under StationaryGunParent
 * for an existing StationaryGun. If there is none, it strips the renderers from the placeholder
 * and builds a gun from the weapon data with the fixed id. It then binds that gun to the
 * StationaryGunWhiteBox transform and marks its StationaryGunBrauning part as owned by an enemy
 * human. Only the standing pose is offered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIHumanFirePoint_StationaryGun : AIHumanFirePoint_Base
{
	private const string ENEMY_STATIONARY_GUN = "M1Garand";

	public Transform StationaryGunParent;

	public StationaryGun PlacedStationaryGun
	{
		get;
		private set;
	}

	private void Start()
	{
		if (this.StationaryGunParent != null)
		{
			StationaryGunWhiteBox componentInChildren = this.StationaryGunParent.GetComponentInChildren<StationaryGunWhiteBox>();
			this.PlacedStationaryGun = this.StationaryGunParent.GetComponentInChildren<StationaryGun>();
			if (this.PlacedStationaryGun == null)
			{
				// Only Renderer components are destroyed, including those on inactive children, so
				// the placeholder disappears from view while its transforms stay usable as a
				// mount.
				Renderer[] componentsInChildren = this.StationaryGunParent.GetComponentsInChildren<Renderer>(true);
				Renderer[] array = componentsInChildren;
				for (int i = 0; i < array.Length; i++)
				{
					Renderer renderer = array[i];
					UnityEngine.Object.Destroy(renderer);
				}
				TurretData weaponById = (TurretData)Singleton<WeaponManager>.Instance.GetWeaponById(ENEMY_STATIONARY_GUN);
				this.PlacedStationaryGun = (WeaponFactory.Create(weaponById) as StationaryGun);
				this.PlacedStationaryGun.BindTo(componentInChildren.transform);
				this.PlacedStationaryGun.transform.GetComponentInChildren<StationaryGunBrauning>().WeaponOwner = WeaponOwner.EnemyHuman;
			}
		}
	}

	public override List<AIHuman_ShootPoseType> GetShootPosesSupported()
	{
		List<AIHuman_ShootPoseType> list = new List<AIHuman_ShootPoseType>();
		list.Add(AIHuman_ShootPoseType.PoseStanding);
		if (list.Count == 0)
		{
			list.Add(AIHuman_ShootPoseType.PoseStanding);
		}
		return list;
	}

	public override Vector3 ShootingPosePosition(AIHuman_ShootPoseType pose)
	{
		// The pose argument is ignored; every pose maps to the standing offset taken in this
		// point's local space.
		return base.transform.TransformPoint(Const.FIREPOINT_SHOOTINGPOSE_STAND_POS);
	}
}
