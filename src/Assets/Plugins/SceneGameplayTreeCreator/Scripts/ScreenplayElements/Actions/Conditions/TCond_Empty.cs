/*
 * A condition that never blocks: Check always returns true.
 */
using UnityEngine;

public class TCond_Empty : Cond_Base
{
	public static string GetName()
	{
		return "Tutorial Empty Condition";
	}

	public override bool Check()
	{
		return true;
	}
}
