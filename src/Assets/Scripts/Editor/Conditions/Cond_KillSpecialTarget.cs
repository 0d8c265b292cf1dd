/*
 * Passes when nothing remains to spawn and every spawn object has destroyed all its special
 * targets; an empty list of spawn objects also passes.
 */
using System;
using UnityEngine;

[Serializable]
public class Cond_KillSpecialTarget : Cond_BaseSpawnerChecker
{
	public static string GetName()
	{
		return "Kill Special Target";
	}
	
	public override bool Check ()
	{
		if(!base.Check())
			return false;
		
		ANode_BaseSpawner spawner = _nodeSpawner as ANode_BaseSpawner;
		if(spawner.NeedSpawnEnemies())
			return false;
		
		foreach(AISpawnObject s in spawner.GetSpawnObjects())
		    if (!s.DestroyedAllSpecialTarget)
				return false;
		
		return true;
	}
}
