/*
 * Tutorial step that pauses gameplay, or resumes it when pause is false.
 */
using UnityEngine;

public class TNode_PauseGameplay : TNode_Base
{
	public bool pause = true;

	public new static string GetName()
	{
		return "Tutorial Pause Gameplay";
	}

	public override void Activate()
	{
		base.Activate();
		GameplayTimeManager.SetPauseGame(this.pause);
	}
}
