/*
 * Passes once killed targets summed over the spawner reach n.
 */
using System;

[Serializable]
public class Cond_KillN : Cond_BaseSpawnerCounter
{
	public static string GetName()
	{
		return "Kill N";
	}
	
	public override bool Check ()
	{
		return Check(s => s.KilledTargetsCount);
	}
}
