/*
 * Once the shared spawner checks succeed, passes as soon as any spawn object reports a dead enemy
 * that wasn't a special target.
 */
using System;
using UnityEngine;

[Serializable]
public class Cond_KillNotSpecialTarget : Cond_BaseSpawnerChecker
{
	public static string GetName()
	{
		return "Kill Not Special Target";
	}
	
	public override bool Check ()
	{
		if(!base.Check())
			return false;
	
		ANode_BaseSpawner spawner = _nodeSpawner as ANode_BaseSpawner;
		foreach(AISpawnObject s in spawner.GetSpawnObjects())
		    if (s.DeadNotSpecialTarget)
				return true;
		
		return false;
	}
}
