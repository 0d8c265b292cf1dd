/*
 * Creates and removes weapon objects. The data-based Create instantiates the model only when the
 * data's packs are ready. It moves AI rifles and machine guns to the no-enemy-collision layer,
 * then lets the data set up the behaviour. The id-based overload resolves an AI weapon, hands back
 * its shooting parameters, and builds it through the first overload.
 */
using UnityEngine;

public class WeaponFactory
{
	public static BaseWeaponBehaviour Create(BaseWeaponData weaponData)
	{
		BaseWeaponBehaviour result = null;
		if (weaponData != null && weaponData.ArePacksReady())
		{
			GameObject gameObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(weaponData.WeaponModelPath);
			if (weaponData.Type == WeaponType.AIHUMAN_RIFLE || weaponData.Type == WeaponType.AIHUMAN_MACHINE_GUN)
			{
				gameObject.layer = Const.NoEnemyCollision;
			}
			result = weaponData.InitWeapon(gameObject);
		}
		return result;
	}

	public static void Kill(BaseWeaponBehaviour weaponBehaviour)
	{
		if (weaponBehaviour != null)
		{
			// Immediate destruction, so the object is gone before this call returns.
			UnityEngine.Object.DestroyImmediate(weaponBehaviour.gameObject);
		}
	}

	public static AIWeaponBehaviour Create(string weaponID, out AIHumanShootingParameters shootingParameters)
	{
		AIWeaponBehaviour result = null;
		// Stays null when the id is empty or the AI weapon has no weapon data.
		shootingParameters = null;
		if (!string.IsNullOrEmpty(weaponID))
		{
			AIHumanWeaponData aIHumanWeaponById = Singleton<WeaponManager>.Instance.GetAIHumanWeaponById(weaponID);
			WeaponData weaponData = aIHumanWeaponById.WeaponData;
			if (weaponData != null)
			{
				shootingParameters = Singleton<WeaponManager>.Instance.GetShootingParamsByID(weaponData.shootingParameters);
				// Looked up again by the weapon data's own id; the as cast yields null when the
				// built behaviour is not an AIWeaponBehaviour.
				result = (Create(Singleton<WeaponManager>.Instance.GetAIHumanWeaponById(weaponData.id)) as AIWeaponBehaviour);
			}
		}
		return result;
	}
}
