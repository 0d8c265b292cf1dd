/*
 * Tutorial step that writes value under key into the game statistics and then saves that key for
 * the tutorial.
 */
using UnityEngine;

public class TNode_SetFlag : TNode_Base
{
	public string key = "flag";

	public int value = 1;

	public new static string GetName()
	{
		return "Tutorial Set Flag";
	}

	public override void Activate()
	{
		base.Activate();
		GameStatistic.SetValue(this.key, this.value);
		TutorialRoot.Save(this.key);
	}
}
