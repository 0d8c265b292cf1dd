/*
 * Lazily fetches and caches the spawn objects fed into this node; an empty cache is refetched on
 * each call, not only a null one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ANode_BaseSpawnsOwner : ANode_Base
{
	protected List <AISpawnObject> _spawnObjects;
	
	public List <AISpawnObject> GetSpawnObjects()
	{
		if (_spawnObjects == null || _spawnObjects.Count == 0)
			_spawnObjects = this.GetInputMonobehs<AISpawnObject>();
		return _spawnObjects;
	}
	
	protected virtual void OnSpawnObjectsChanged()
	{
	}
}
