/*
 * Passes once killed special targets summed over the spawner's spawn objects reach n.
 */
using System;

[Serializable]
public class Cond_KillNSpecialTarget : Cond_BaseSpawnerCounter
{
	public static string GetName()
	{
		return "Kill N Special Target";
	}

	public override bool Check ()
	{
		return Check(s => s.KilledSpecialTargetsCount);
	}
}
