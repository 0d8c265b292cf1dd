/*
 * Design placeholder for a stationary gun that keeps its hierarchy at cleanup but strips visual
 * components, and builds the turret for the current blocking. CreateTurret reuses a gun already
 * under this object, or creates one from the mission's trial weapon or the player's weapon of that
 * type. It then binds the gun here and applies the camera binding and aiming overrides.
 */
using UnityEngine;

public class StationaryGunWhiteBox : DesignDummy
{
    public CameraBinding BindingCamera;
    public AimingParameters OverridedAimingParams;

	/// <summary>
	/// Does not call base Cleanup. Children are kept, and only Animation, Renderer and MeshFilter
	/// are removed from this object and every descendant.
	/// </summary>
	public override void Cleanup()
	{
		RemoveDesignComponents(transform);
	}

	private void RemoveDesignComponents(Transform tr)
	{
		if (tr != null)
		{
			RemoveDesignTimeComponents(tr);

			for (var i = 0; i < tr.childCount; i++)
			{
				RemoveDesignComponents(tr.GetChild(i));
			}
		}
	}

	private void RemoveDesignTimeComponents(Transform tr)
	{
		if (tr != null)
		{
			var a = tr.gameObject.GetComponent<Animation>();
			if (a != null)
				LevelBuilderUtility.DestroySafe(a);

			var r = tr.gameObject.GetComponent<Renderer>();
			if (r != null)
				LevelBuilderUtility.DestroySafe(r);

			var m = tr.gameObject.GetComponent<MeshFilter>();
			if (m != null)
				LevelBuilderUtility.DestroySafe(m);
		}
	}

	public StationaryGun CreateTurret()
	{
   		var gun = GetComponentInChildren<StationaryGun>();
   		if (gun == null)
   		{
   			// Only stationary weapon types get a turret. Otherwise, or when the factory result is
   			// not a StationaryGun, the existing lookup result, null, is returned.
   			if (WeaponManager.IsWeaponTypeStationary(LevelRoot.CurrentBlocking.GetParameters().WeaponType))
   			{
   				var weaponType = LevelRoot.CurrentBlocking.GetParameters().WeaponType;
                TurretData gunWeaponData = null;
                // A mission trial weapon id, when one is set, takes precedence over the player's
                // own weapon for the type.
                if (string.IsNullOrEmpty(SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData.TrialWeapon))
                {
                    gunWeaponData = MainSingleton.PlayerData.GetWeaponDataForType(weaponType) as TurretData;
                }
                else
                {
                    gunWeaponData = Singleton<WeaponManager>.Instance.GetWeaponById(SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData.TrialWeapon) as TurretData;
                }

       			gun = WeaponFactory.Create(gunWeaponData) as StationaryGun;
       			if (gun != null)
       			{
       			    var oparams = OverridedAimingParams;
       			    // The vantage point is searched from the parent downward, which includes this
       			    // object. When it overrides aiming, its four camera angles are copied into
       			    // oparams.
       			    VantagePoint wVP = transform.parent != null ? transform.parent.gameObject.GetComponentInChildren<VantagePoint>() : null;
       			    if(wVP != null && wVP.OverrideAiming)
       			    {          
                        oparams.CameraHorizontalLeftAngle	= wVP.AimingOverrideParams.CameraHorizontalLeftAngle;
                        oparams.CameraHorizontalRightAngle	= wVP.AimingOverrideParams.CameraHorizontalRightAngle;
                        oparams.CameraVerticalUpAngle		= wVP.AimingOverrideParams.CameraVerticalUpAngle;
                        oparams.CameraVerticalDownAngle		= wVP.AimingOverrideParams.CameraVerticalDownAngle;
       			    }

       				// The gun is bound to this transform first, then the camera is attached to the
       				// barrel, then aiming is applied, which also sets the starting angles for the
       				// first MoveGun.
       				gun.BindTo(transform);
					gun.SetCameraBinding(BindingCamera);
                    gun.OverrideAimingParameters(OverridedAimingParams);
				}
			}
   		}

   		return gun;
	}
}
