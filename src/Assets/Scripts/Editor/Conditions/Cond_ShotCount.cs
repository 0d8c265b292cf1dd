/*
 * Passes once the global shot count statistic reaches n; a missing statistic reads as 0.
 */
using System;

[Serializable]
public class Cond_ShotCount : Cond_BaseCounter
{	
	public static string GetName()
	{
		return "Shot Count";
	}
	
	public override bool Check ()
	{
		return Check (GameStatistic.GetValueInt(GameStatistic.SHOT_COUNT), true);
	}
}
