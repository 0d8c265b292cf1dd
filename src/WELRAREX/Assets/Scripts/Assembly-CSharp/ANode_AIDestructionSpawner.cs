/*
 * Spawner node that builds destruction enemies from the destructionIDs setting. It pools them and
 * distributes them across its spawn objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class ANode_AIDestructionSpawner : ANode_BaseSpawner
{
	public List<AIDestructionSpawner> spawns = new List<AIDestructionSpawner>();

	public List<string> destructionIDs = new List<string>();

	public bool randomDistribution = true;

	public static string GetName()
	{
		return "Spawner Destructions";
	}

	public static string GetIcon()
	{
		return "howitzer_75";
	}

	public override void Init()
	{
		base.Init();
		if (destructionIDs == null)
		{
			destructionIDs = new List<string>();
		}
		if (destructionIDs.Count == 0)
		{
			// The default count uses integer math, spawns.Count * 2 / 3. With 4 spawns that is 8 /
			// 3 = 2 cannons, and with 1 spawn it is 0.
			for (int i = 0; i < spawns.Count * 2 / 3; i++)
			{
				destructionIDs.Add("Cannon");
			}
		}
		AddExternalIfNotExist("destructionIDs");
	}

	protected override void SetExternalValue(string key, string value)
	{
		base.SetExternalValue(key, value);
		if (key == "destructionIDs")
		{
			destructionIDs = new List<string>(Util.Split(value, ", ", ","));
		}
	}

	/// <summary>
	/// Only validates. Unknown IDs produce a warning, and destructionIDs is left unchanged.
	/// </summary>
	public override void CheckExternalValue(string key, string value)
	{
		if (key == "destructionIDs")
		{
			List<string> ids = new List<string>(Util.Split(value, ", ", ","));
			foreach (string item in ids)
			{
				if (!Singleton<AIConfiguration>.Instance.DestructionIDs.Contains(item))
				{
					Debug.LogWarning("No destruction with ID=" + item);
				}
			}
		}
	}

	public override List<List<EnemySetting>> GetEnemySettings()
	{
		AIConfiguration.EnemiesPoolData enemiesPoolData = new AIConfiguration.EnemiesPoolData();
		enemiesPoolData.AddDestructions(destructionIDs);
		enemiesPoolData.ApplySpecialParams(specialParams);
		// Special params are applied to the pooled settings before they are split across the
		// spawners.
		return BlockingSpawnersController.DistributionUnitsInSpawners(GetSpawnObjects(), enemiesPoolData.EnemySettings, randomDistribution, true);
	}

	public override object GetInputDummyList()
	{
		spawns.RemoveAll((AIDestructionSpawner x) => x == null);
		return spawns;
	}
}
