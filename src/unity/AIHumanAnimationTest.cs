/*
 * Puts the AIHumanBehaviour on this object into a test animation state at start, then each frame
 * copies inspector changes into that state and calls Stop so its next tick starts the clip again.
 */
using Normandy.AIHuman;
using UnityEngine;

public class AIHumanAnimationTest : MonoBehaviour
{
	private AIHumanState_TestAnimation animationState;

	public string[] animationNames = new string[1]
	{
		"fly3"
	};

	public float fadeLength = 0.3f;

	private void Start()
	{
		animationState = new AIHumanState_TestAnimation();
		GetComponent<AIHumanBehaviour>().StateMachine.ChangeState(animationState);
		GetComponent<AIHumanBehaviour>().OnTest();
	}

	private void Update()
	{
		// Arrays compare by reference, so only assigning a new array counts as a change; edits
		// inside the same array do not.
		if (animationState.animationNames != animationNames)
		{
			animationState.animationNames = animationNames;
			animationState.Stop();
		}
		if (animationState.fadeLength != fadeLength)
		{
			animationState.fadeLength = fadeLength;
			animationState.Stop();
		}
	}

	protected virtual void OnDrawGizmos()
	{
		Gizmos.DrawSphere(base.transform.position, 0.3f);
	}
}
