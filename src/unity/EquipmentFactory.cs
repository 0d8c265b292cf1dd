using UnityEngine;

public class EquipmentFactory
{
	public static ArmorBehaviour InstallArmor(ArmorData armorData)
	{
		GameObject gameObject = null;
		if (armorData.ArmorModel != string.Empty)
		{
			gameObject = ResourcesManager.LoadAndInstantiateAsset<GameObject>(armorData.ArmorModel);
		}
		else
		{
			return null;
		}
		if (armorData.SFXModel != string.Empty)
		{
			GameObject gameObject2 = ResourcesManager.LoadAndInstantiateAsset<GameObject>(armorData.SFXModel);
			Transform transform = Utils.FindTransform(gameObject.transform, "dummy_effect");
			gameObject2.transform.parent = transform;
		}
		ArmorBehaviour armorBehaviour = gameObject.AddComponent<ArmorBehaviour>();
		armorBehaviour.Init(armorData);
		return armorBehaviour;
	}

	public static void DestroyArmor(ArmorBehaviour armorBehaviour)
	{
		Object.Destroy(armorBehaviour.gameObject);
	}
}
