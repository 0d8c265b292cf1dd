/*
 * Tutorial step that simulates input. For InputButtonDown, when a PlayerRoot exists, it sends
 * button down and then button up one frame later. Any other message is sent once, without the
 * button.
 */
using System.Collections;
using UnityEngine;

public class TNode_PlayerPressButton : TNode_Base
{
	public GameInput.Buttons button;

	public GameMessenger.Messages message = GameMessenger.Messages.InputButtonDown;

	public new static string GetName()
	{
		return "Tutorial Player Press Button";
	}

	public override void Activate()
	{
		base.Activate();
		if (SingletonMonoBehaviour<PlayerRoot>.Exists && this.message == GameMessenger.Messages.InputButtonDown)
		{
			base.StartCoroutine(this.PressButtonAndWaitState());
		}
		if (this.message != GameMessenger.Messages.InputButtonDown)
		{
			GameMessenger.Send(this.message);
		}
	}

	private IEnumerator PressButtonAndWaitState()
	{
		GameMessenger.Send(GameMessenger.Messages.InputButtonDown, this.button);
		// The one-frame gap lets receivers see the button held for a frame before release.
		yield return null;
		GameMessenger.Send(GameMessenger.Messages.InputButtonUp, this.button);
		yield break;
	}
}
