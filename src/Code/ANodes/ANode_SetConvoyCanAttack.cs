/*
 * On activation, runs the base activation and then sends SetConvoyCanAttack through GameMessenger.
 */
using UnityEngine;


public class ANode_SetConvoyCanAttack : ANode_Base
{
	public static string GetName ()
	{
		return "Convoy Attack Authorize";
	}
	
	public override void Activate ()
	{
		base.Activate ();
		GameMessenger.Send(GameMessenger.Messages.SetConvoyCanAttack);
	}
}
