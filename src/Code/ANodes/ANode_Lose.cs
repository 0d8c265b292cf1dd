/*
 * A losing outcome node that exposes an icon name and, on activation, sends BlockingFinished and
 * then BlockingFailed.
 */
using UnityEngine;


public class ANode_Lose : ANode_Base
{
	public static string GetName ()
	{
		return "Lose";
	}
	
	public static string GetIcon ()
	{
		return "resentful_75";
	}

	public override void Activate ()
	{
		base.Activate ();
		// Finished is sent before Failed, so handlers see the end of the blocking first.
		GameMessenger.Send(GameMessenger.Messages.BlockingFinished);
		GameMessenger.Send(GameMessenger.Messages.BlockingFailed);
	}
}
