/*
 * On activation, calls StopSpawner(false, true) on each spawn object returned by the inherited
 * GetSpawnObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public class ANode_BaseStopSpawner : ANode_BaseSpawnsOwner
{
	public override void Activate ()
	{
		// An empty list simply stops nothing.
		List<AISpawnObject> spawnObjects = GetSpawnObjects();
		for (int i = 0; i < spawnObjects.Count; i++){
			spawnObjects[i].StopSpawner(false, true);			
		}
		
	}
}
