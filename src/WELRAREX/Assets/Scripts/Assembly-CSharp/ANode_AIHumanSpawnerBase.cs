/*
 * Base node for human spawners, which also keeps a list of escape points to pick from.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class ANode_AIHumanSpawnerBase : ANode_BaseSpawner
{
	public List<AIHumanSpawner> spawns = new List<AIHumanSpawner>();

	public List<AIHumanEscapePoint> escapePoints = new List<AIHumanEscapePoint>();

	public override object GetInputDummyList()
	{
		spawns.RemoveAll((AIHumanSpawner x) => x == null);
		return spawns;
	}

	/// <summary>
	/// Copies _spawnObjects into spawns by index. spawns must have at least as many entries as
	/// _spawnObjects, or the indexing throws.
	/// </summary>
	protected override void OnSpawnObjectsChanged()
	{
		for (int i = 0; i < _spawnObjects.Count; i++)
		{
			if (spawns[i] != _spawnObjects[i])
			{
				spawns[i] = (AIHumanSpawner)(object)_spawnObjects[i];
			}
		}
	}

	public override object GetInputDummyList3()
	{
		escapePoints.RemoveAll((AIHumanEscapePoint x) => x == null);
		return escapePoints;
	}

	public AIHumanEscapePoint GetEscapePoint()
	{
		if (escapePoints.Count == 0)
		{
			return null;
		}
		// The integer max is exclusive, so every escape point has an equal chance.
		return escapePoints[Random.Range(0, escapePoints.Count)];
	}
}
