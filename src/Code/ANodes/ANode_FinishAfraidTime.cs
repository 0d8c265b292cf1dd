/*
 * On activation, runs the base activation and then sends the FinishAfraidTime message through
 * GameMessenger.
 */
using UnityEngine;


public class ANode_FinishAfraidTime : ANode_Base
{
	public static string GetName ()
	{
		return "Afraid Time Finish";
	}
	
	public override void Activate ()
	{
		base.Activate ();
		GameMessenger.Send(GameMessenger.Messages.FinishAfraidTime);
	}
	
}
