/*
 * Counts, per spawn object, the larger of escaped special targets and unspecified dead target
 * enemies, and passes when the sum reaches n. Example: 1 and 2 count as 2.
 */
using System.Linq;
using UnityEngine;

public class Cond_EscapedNSpecialTarget : Cond_BaseSpawnerCounter
{
	public static string GetName ()
	{
		return "Escaped N Special Target";
	}
	
	public override void UseExternals()
	{
		bool noName = string.IsNullOrEmpty (CounterName);
		base.UseExternals();
		
		if (noName || string.IsNullOrEmpty (CounterName))
			CounterName = Zenmetor.Localization.Strings.GetString ("Escaped");
	}

	public override bool Check ()
	{
		return Check(s => Mathf.Max(s.EscapedSpecialTargetsCount, s.UnspecifiedDeadTargetEnemiesCount));
	}
}
