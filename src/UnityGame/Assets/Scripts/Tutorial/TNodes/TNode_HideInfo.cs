/*
 * Tutorial step that only hides the info panel on the tutorial HUD.
 */
using UnityEngine;

public class TNode_HideInfo : TNode_Base
{
	public new static string GetName()
	{
		return "Tutorial Hide Info";
	}

	public override void Activate()
	{
		base.Activate();
		MainSingleton.TutorialRoot.HUD.HideInfo();
	}
}
