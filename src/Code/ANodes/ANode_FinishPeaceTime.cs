/*
 * On activation, runs the base activation and then sends the FinishPeaceTime message through
 * GameMessenger.
 */
using UnityEngine;


public class ANode_FinishPeaceTime : ANode_Base
{
	public static string GetName ()
	{
		return "Peace Time Finish";
	}
	
	public override void Activate ()
	{
		base.Activate ();
		GameMessenger.Send(GameMessenger.Messages.FinishPeaceTime);
	}
}
