/*
 * A stop-spawner node whose spawners come from a list of tank spawners returned by
 * GetInputDummyList.
 */
using System.Collections.Generic;
using UnityEngine;


public class ANode_AITankStopSpawner : ANode_BaseStopSpawner
{
	public List<AITankSpawner> spawns = new List<AITankSpawner>();
	
	public static string GetName ()
	{
		return "Tank Stop Spawner";
	}
	
		
	public override object GetInputDummyList ()
	{
		// Null entries are removed from the stored list itself, not from a copy.
		spawns.RemoveAll(x => x == null);
		return spawns;
	}
}
