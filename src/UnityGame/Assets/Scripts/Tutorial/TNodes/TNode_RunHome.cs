/*
 * Tutorial step that opens the home screen through the NUI.
 */
using UnityEngine;

public class TNode_RunHome : TNode_Base
{
	public new static string GetName()
	{
		return "Tutorial Run Home";
	}

	public override void Activate()
	{
		base.Activate();
		MainSingleton.NUI.OpenHomeScreen();
	}
}
