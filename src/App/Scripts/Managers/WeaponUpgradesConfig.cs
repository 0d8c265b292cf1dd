using System.Collections.Generic;

// The nodes of all the weapons' upgrade trees.
public class WeaponUpgradesConfig
{
	public List<WUData> items = new List<WUData>();

	public static WeaponUpgradesConfig LoadInstance()
	{
		return Utils.DeserializeObject<WeaponUpgradesConfig>("Assets/Configs/XML/WeaponUpgrades.xml") ?? new WeaponUpgradesConfig();
	}
}
