/*
 * Builds and destroys armor objects. InstallArmor returns null when there is no model path.
 * Otherwise it instantiates the model, parents an optional effect model under its dummy_effect
 * transform, and attaches and initialises an ArmorBehaviour.
 */
using UnityEngine;

public class EquipmentFactory
{
	public static ArmorBehaviour InstallArmor(ArmorData armorData)
	{
		GameObject armorObject = null;
		if (armorData.ArmorModel != string.Empty)
		{
			armorObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(armorData.ArmorModel);
		}
		else
		{
			return null;
		}
		if (armorData.SFXModel != string.Empty)
		{
			GameObject sfxObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(armorData.SFXModel);
			Transform effectDummy = Utils.FindTransform(armorObject.transform, "dummy_effect");
			sfxObject.transform.parent = effectDummy;
		}
		ArmorBehaviour armorBehaviour = armorObject.AddComponent<ArmorBehaviour>();
		armorBehaviour.Init(armorData);
		return armorBehaviour;
	}

	public static void DestroyArmor(ArmorBehaviour armorBehaviour)
	{
		// Destroys the whole armor object, effect child included.
		Object.Destroy(armorBehaviour.gameObject);
	}
}
