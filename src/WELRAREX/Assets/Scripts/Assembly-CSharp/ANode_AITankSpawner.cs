/*
 * Tank spawner node. String settings (tankIDs, tankAIs, intervals, sitters) are parsed into
 * TankInfo entries, and those entries become enemy settings for the spawners. After Activate runs
 * the first wave, Process starts each further wave. A wave starts only once every spawner has
 * finished its list and waveInterval seconds of scaled time have accumulated.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class ANode_AITankSpawner : ANode_BaseSpawner
{
	public List<AITankSpawner> spawns = new List<AITankSpawner>();

	public List<TankInfo> TankInfos = new List<TankInfo>();

	/// <summary>
	/// Scaled time gathered since the previous wave. It only grows while all spawners are idle.
	/// </summary>
	public float waveTimeout;

	public int waveCount = 1;

	/// <summary>
	/// Waves still to run after the current one. Activate sets it, and Process decrements it.
	/// </summary>
	private int _leftWaves = 1;

	public float waveInterval = 10f;

	public bool randomDistribution;

	/// <summary>
	/// How many times GetEnemySettings repeats the distribution.
	/// </summary>
	protected float _prefetchingCountMultiplier = 1f;

	public static string GetName()
	{
		return "Spawner Tank";
	}

	public static string GetIcon()
	{
		return "Tank_75";
	}

	public override void Init()
	{
		// Guarantees at least one entry, so the resize and per-index setters always have a last
		// entry to copy.
		if (TankInfos.Count == 0)
		{
			TankInfos.Add(new TankInfo
			{
				TankAI = "default",
				TankID = "EnemyHeavyVehicle2"
			});
		}
		base.Init();
		AddExternalIfNotExist("tankIDs");
		AddExternalIfNotExist("speedMultiplier");
		AddExternalIfNotExist("tankAIs");
		AddExternalIfNotExist("intervals");
		AddExternalIfNotExist("addRandomIntervals");
		AddExternalIfNotExist("waveCount");
		AddExternalIfNotExist("waveInterval");
		AddExternalIfNotExist("sitterIDs");
		AddExternalIfNotExist("prefetchingCountMultiplier");
	}

	/// <summary>
	/// A strict resize also trims the list down to newSize. Growth clones the last entry, or adds a
	/// default when the list is empty. For example, 2 entries grown to 4 gives two clones of entry
	/// 1.
	/// </summary>
	private void ResizeTankInfos(int newSize, bool strict)
	{
		while (strict && TankInfos.Count > newSize)
		{
			TankInfos.RemoveAt(TankInfos.Count - 1);
		}
		while (TankInfos.Count < newSize)
		{
			TankInfos.Add((TankInfos.Count <= 0) ? new TankInfo
			{
				TankAI = "default",
				TankID = "EnemyHeavyVehicle2"
			} : TankInfos[TankInfos.Count - 1].Clone());
		}
	}

	protected override void SetExternalValue(string key, string value)
	{
		base.SetExternalValue(key, value);
		// Split once for every key. Each list setting maps values[i] to tank i and repeats the
		// last value for extra tanks, so "a, b" over 3 tanks gives a, b, b.
		string[] values = Util.Split(value, ", ", ",");
		if (key == "speedMultiplier")
		{
			for (int i = 0; i < spawns.Count; i++)
			{
				// float.Parse throws on text that is not a number, and the same value goes to
				// every spawner.
				spawns[i].speedMultiplier = float.Parse(value);
			}
		}
		if (key == "tankIDs")
		{
			// tankIDs alone resize strictly, so the tank count always equals the ID count. The
			// other list keys can only grow it.
			ResizeTankInfos(values.Length, true);
			for (int i = 0; i < TankInfos.Count; i++)
			{
				TankInfos[i].TankID = values[(i < values.Length) ? i : (values.Length - 1)];
			}
		}
		if (key == "tankAIs")
		{
			ResizeTankInfos(values.Length, false);
			for (int i = 0; i < TankInfos.Count; i++)
			{
				TankInfos[i].TankAI = values[(i < values.Length) ? i : (values.Length - 1)];
			}
		}
		if (key == "waveCount")
		{
			int parsedCount = 1;
			// On a parse failure the previous waveCount is kept.
			if (int.TryParse(value, out parsedCount))
			{
				waveCount = parsedCount;
			}
		}
		if (key == "waveInterval")
		{
			float parsedInterval = 1f;
			if (float.TryParse(value, out parsedInterval))
			{
				waveInterval = parsedInterval;
			}
		}
		if (key == "intervals")
		{
			ResizeTankInfos(values.Length, false);
			for (int i = 0; i < TankInfos.Count; i++)
			{
				float timeout = 0f;
				// An unparsable entry leaves that tank's old SpawnTimeout in place.
				if (float.TryParse(values[(i < values.Length) ? i : (values.Length - 1)], out timeout))
				{
					TankInfos[i].SpawnTimeout = timeout;
				}
			}
		}
		if (key == "addRandomIntervals")
		{
			ResizeTankInfos(values.Length, false);
			for (int i = 0; i < TankInfos.Count; i++)
			{
				float addTimeout = 0f;
				if (float.TryParse(values[(i < values.Length) ? i : (values.Length - 1)], out addTimeout))
				{
					TankInfos[i].AddSpawnTimeout = addTimeout;
				}
			}
		}
		if (key == "sitterIDs")
		{
			// Trailing separators are removed first, so "a,b;c;" does not give an empty last
			// group.
			value = Util.WithoutPostfix(value, "; ");
			value = Util.WithoutPostfix(value, ";");
			string[] sitterGroups = Util.Split(value, "; ", ";");
			ResizeTankInfos(sitterGroups.Length, false);
			if (sitterGroups.Length == 0)
			{
				return;
			}
			for (int i = 0; i < TankInfos.Count; i++)
			{
				TankInfos[i].VehicleSlotIDs.Clear();
				// Groups are split on ';' and sitters within a group on ','. "a,b;c" over 3 tanks
				// gives [a,b], [c], [c].
				string[] sitters = Util.Split((i < sitterGroups.Length) ? sitterGroups[i] : sitterGroups[sitterGroups.Length - 1], ", ", ",");
				// The lookup uses the tank's current TankID, so tankIDs must be applied before
				// sitterIDs to get the right vehicle.
				VehicleParameters vehicleParameters = Singleton<AIConfiguration>.Instance.VehiclesConfig.items.Find((VehicleParameters v) => v.VehicleID.Equals(TankInfos[i].TankID));
				if (vehicleParameters == null || vehicleParameters.DummyNames == null)
				{
					continue;
				}
				// Sitters are capped at the vehicle's dummy count. If the vehicle is not found,
				// the slots stay cleared.
				for (int j = 0; j < vehicleParameters.DummyNames.Length && j < sitters.Length; j++)
				{
					TankInfos[i].VehicleSlotIDs.Add(sitters[j]);
				}
			}
		}
		if (key == "prefetchingCountMultiplier")
		{
			_prefetchingCountMultiplier = float.Parse(value);
		}
	}

	public override void CheckExternalValue(string key, string value)
	{
		if (key == "tankIDs")
		{
			string[] ids = Util.Split(value, ", ", ",");
			foreach (string val in ids)
			{
				if (Singleton<AIConfiguration>.Instance.VehiclesConfig.items.Find((VehicleParameters v) => v.VehicleID.Equals(val)) == null)
				{
					Debug.LogWarning("No tank with ID=" + val);
				}
			}
		}
	}

	public override List<List<EnemySetting>> GetEnemySettings()
	{
		AIConfiguration.EnemiesPoolData enemiesPoolData = new AIConfiguration.EnemiesPoolData();
		enemiesPoolData.AddPoolByTankInfo(TankInfos);
		BlockingSpawnersController.FixDisposableSpawnsShortage(GetSpawnObjects(), enemiesPoolData.EnemySettings);
		enemiesPoolData.ApplySpecialParams(specialParams);
		List<List<EnemySetting>> distribution = BlockingSpawnersController.DistributionUnitsInSpawners(GetSpawnObjects(), enemiesPoolData.EnemySettings, randomDistribution, true);
		List<List<EnemySetting>> result = new List<List<EnemySetting>>();
		// Repeats the distribution ceil(multiplier) times: 1.5 gives 2 copies, and 0 gives an
		// empty result. The copies are the same list references.
		for (int i = 0; (float)i < _prefetchingCountMultiplier; i++)
		{
			result.AddRange(distribution);
		}
		return result;
	}

	protected override void OnSpawnObjectsChanged()
	{
		for (int i = 0; i < _spawnObjects.Count; i++)
		{
			if (spawns[i] != _spawnObjects[i])
			{
				spawns[i] = (AITankSpawner)(object)_spawnObjects[i];
			}
		}
	}

	public override object GetInputDummyList()
	{
		spawns.RemoveAll((AITankSpawner x) => x == null);
		return spawns;
	}

	public override void Activate()
	{
		// base.Activate runs the first wave and sees the full wave count. That wave then counts as
		// used, so waveCount 1 leaves no further waves.
		_leftWaves = waveCount;
		base.Activate();
		_leftWaves = waveCount - 1;
	}

	/// <summary>
	/// Uses the same tests as Process, and also counts this frame's time. It returns true exactly
	/// when Process would start a wave this frame.
	/// </summary>
	public override bool NeedSpawnEnemies()
	{
		if (_leftWaves == 0)
		{
			return false;
		}
		// A spawner that still has settings left to spawn, or that was force-stopped, blocks the
		// next wave.
		if (spawns.FindIndex((AITankSpawner spawn) => spawn.EnemySettingsToSpawn != null && (spawn.AlreadySpawnedCount != spawn.EnemySettingsToSpawn.Count || spawn.ForceStoped)) >= 0)
		{
			return false;
		}
		if (waveTimeout + TimeManager.DeltaTimeScaled < waveInterval)
		{
			return false;
		}
		return true;
	}

	public override void Process()
	{
		if (_leftWaves == 0 || spawns.FindIndex((AITankSpawner spawn) => spawn.EnemySettingsToSpawn != null && (spawn.AlreadySpawnedCount != spawn.EnemySettingsToSpawn.Count || spawn.ForceStoped)) >= 0)
		{
			return;
		}
		waveTimeout += TimeManager.DeltaTimeScaled;
		// The interval counts from the moment all spawners finished. With waveInterval 10 and
		// waveCount 3, the two extra waves each follow 10 scaled seconds after the previous wave
		// completes.
		if (!(waveTimeout < waveInterval))
		{
			waveTimeout = 0f;
			GameMessenger.Send(GameMessenger.Messages.NodeWaveStarted);
			RestartSpawners(LevelRoot.CurrentBlocking, true, false);
			_leftWaves--;
		}
	}
}
