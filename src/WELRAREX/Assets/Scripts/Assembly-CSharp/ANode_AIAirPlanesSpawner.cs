/*
 * Spawner node that turns the comma-separated squadIDs setting into per-spawner enemy lists by
 * looking up airplane groups in AIConfiguration.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class ANode_AIAirPlanesSpawner : ANode_BaseSpawner
{
	public List<AIGroupAirPlaneSpawner> spawns = new List<AIGroupAirPlaneSpawner>();

	public List<string> squadIDs = new List<string>();

	public static string GetName()
	{
		return "Spawner AirPlane";
	}

	public override void Init()
	{
		base.Init();
		AddExternalIfNotExist("squadIDs");
	}

	protected override void SetExternalValue(string key, string value)
	{
		base.SetExternalValue(key, value);
		if (key == "squadIDs")
		{
			squadIDs = new List<string>(Util.Split(value, ", ", ","));
		}
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override List<List<EnemySetting>> GetEnemySettings()
	{
		List<List<EnemySetting>> result = new List<List<EnemySetting>>();
		// Squad i feeds spawner i. A squad with no groups, or one without a matching spawner, is
		// skipped, so the later lists move down one index.
		for (int i = 0; i < squadIDs.Count; i++)
		{
			List<AirPlaneGroup> groups = Singleton<AIConfiguration>.Instance.AirPlaneGroupsConfig.items.FindAll((AirPlaneGroup g) => g.SquadId == squadIDs[i]);
			if (groups.Count > 0 && i < GetSpawnObjects().Count)
			{
				List<EnemySetting> settings = new List<EnemySetting>();
				foreach (AirPlaneGroup item in groups)
				{
					EnemySetting enemySetting = new EnemySetting();
					enemySetting.EnemyID = item.EnemyID;
					enemySetting.EnemyAI = item.groupId;
					// Integer Random.Range excludes the max, so CountMin 2 and CountMax 4 gives 2
					// or 3 planes.
					int count = Random.Range(item.CountMin, item.CountMax);
					for (int j = 0; j < count; j++)
					{
						// The same EnemySetting instance is added count times rather than copies.
						settings.Add(enemySetting);
					}
				}
				result.Add(settings);
			}
		}
		return result;
	}

	public override object GetInputDummyList()
	{
		spawns.RemoveAll((AIGroupAirPlaneSpawner x) => x == null);
		return spawns;
	}
}
