/*
 * Holds a target identifier string, "Player" by default, and reports the display name
 * "Depricated".
 */
using UnityEngine;

public class ANode_SetTarget : ANode_Base
{
	public string TargetID = "Player";
		 
	public static string GetName ()
	{
		return "Depricated";
	}
}
