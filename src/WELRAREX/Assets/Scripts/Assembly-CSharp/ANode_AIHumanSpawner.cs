using System.Collections.Generic;
using UnityEngine;

public class ANode_AIHumanSpawner : ANode_AIHumanSpawnerBase
{
	public List<string> squadIDs = new List<string>();

	public List<int> squadCounts = new List<int>();

	public List<string> enemyIDs = new List<string>();

	public float interval;

	public float addRandomInterval;

	public float waveTimeout;

	public int waveCount = 1;

	private int _leftWaves = 1;

	public float waveInterval = 10f;

	public bool randomDistribution = true;

	public static string GetName()
	{
		return "Spawner Human";
	}

	public static string GetIcon()
	{
		return "soldiers_75";
	}

	public override void Init()
	{
		base.Init();
		AddExternalIfNotExist("squadIDs");
		AddExternalIfNotExist("squadCounts");
		AddExternalIfNotExist("enemyIDs");
		AddExternalIfNotExist("intervals");
		AddExternalIfNotExist("addRandomIntervals");
		AddExternalIfNotExist("waveCount");
		AddExternalIfNotExist("waveInterval");
	}

	protected override void SetExternalValue(string key, string value)
	{
		base.SetExternalValue(key, value);
		string[] values = Util.Split(value, ", ", ",");
		if (key == "squadIDs")
		{
			squadIDs = new List<string>(values);
		}
		if (key == "squadCounts")
		{
			squadCounts.Clear();
			foreach (string v in values)
			{
				int count;
				squadCounts.Add(int.TryParse(v, out count) ? count : 1);
			}
		}
		if (key == "enemyIDs")
		{
			enemyIDs = new List<string>(values);
		}
		if (key == "intervals")
		{
			float.TryParse(value, out interval);
		}
		if (key == "addRandomIntervals")
		{
			float.TryParse(value, out addRandomInterval);
		}
		if (key == "waveCount")
		{
			int parsedCount;
			if (int.TryParse(value, out parsedCount))
			{
				waveCount = parsedCount;
			}
		}
		if (key == "waveInterval")
		{
			float parsedInterval;
			if (float.TryParse(value, out parsedInterval))
			{
				waveInterval = parsedInterval;
			}
		}
	}

	public override void CheckExternalValue(string key, string value)
	{
		if (key == "squadIDs")
		{
			foreach (string squadID in Util.Split(value, ", ", ","))
			{
				if (Singleton<AIConfiguration>.Instance.GetSquad(squadID).Count == 0)
				{
					Debug.LogWarning("No squad with ID=" + squadID);
				}
			}
		}
		if (key == "enemyIDs")
		{
			foreach (string enemyID in Util.Split(value, ", ", ","))
			{
				if (Singleton<AIConfiguration>.Instance.GetHumanParameters(enemyID) == null)
				{
					Debug.LogWarning("No human with ID=" + enemyID);
				}
			}
		}
	}

	// The node's enemies: each squad's count (one if none is given), then the enemies named one by one.
	private List<EnemySetting> CollectPool()
	{
		AIConfiguration.EnemiesPoolData enemiesPoolData = new AIConfiguration.EnemiesPoolData();
		for (int i = 0; i < squadIDs.Count; i++)
		{
			enemiesPoolData.AddPool(squadIDs[i], (i < squadCounts.Count) ? squadCounts[i] : 1);
		}
		enemiesPoolData.AddEnemies(enemyIDs);
		foreach (EnemySetting setting in enemiesPoolData.EnemySettings)
		{
			setting.SpawnTimeout = interval;
			setting.AddSpawnTimeout = addRandomInterval;
		}
		enemiesPoolData.ApplySpecialParams(specialParams);
		return enemiesPoolData.EnemySettings;
	}

	public override List<List<EnemySetting>> GetEnemySettings()
	{
		List<EnemySetting> pool = CollectPool();
		BlockingSpawnersController.FixDisposableSpawnsShortage(GetSpawnObjects(), pool);
		return BlockingSpawnersController.DistributionUnitsInSpawners(GetSpawnObjects(), pool, randomDistribution, true);
	}

	/// <summary>
	/// An officer calls reinforcements: the node's enemies, but for officers like him, come again from its spawners.
	/// </summary>
	public void AddEnemiesExceptOfficerAndRestartSpawners(AIBehaviour officer)
	{
		string officerID = officer != null ? officer.GetId() : string.Empty;
		List<EnemySetting> pool = CollectPool();
		pool.RemoveAll((EnemySetting s) => s.EnemyID == officerID);
		List<List<EnemySetting>> distribution = BlockingSpawnersController.DistributionUnitsInSpawners(GetSpawnObjects(), pool, randomDistribution, false);
		for (int i = 0; i < GetSpawnObjects().Count && i < distribution.Count; i++)
		{
			if (distribution[i].Count > 0 && GetSpawnObjects()[i].EnemySettingsToSpawn != null)
			{
				GetSpawnObjects()[i].AddEnemiesAndRestart(distribution[i]);
			}
		}
	}

	public override void Activate()
	{
		_leftWaves = waveCount;
		base.Activate();
		_leftWaves = waveCount - 1;
	}

	private bool WaveInProgress()
	{
		return spawns.FindIndex((AIHumanSpawner spawn) => spawn != null && spawn.EnemySettingsToSpawn != null && (spawn.AlreadySpawnedCount != spawn.EnemySettingsToSpawn.Count || spawn.ForceStoped)) >= 0;
	}

	public override bool NeedSpawnEnemies()
	{
		if (_leftWaves <= 0 || WaveInProgress())
		{
			return false;
		}
		return waveTimeout + TimeManager.DeltaTimeScaled >= waveInterval;
	}

	public override void Process()
	{
		if (_leftWaves <= 0 || WaveInProgress())
		{
			return;
		}
		waveTimeout += TimeManager.DeltaTimeScaled;
		if (!(waveTimeout < waveInterval))
		{
			waveTimeout = 0f;
			GameMessenger.Send(GameMessenger.Messages.NodeWaveStarted);
			RestartSpawners(LevelRoot.CurrentBlocking, true, false);
			_leftWaves--;
		}
	}
}
