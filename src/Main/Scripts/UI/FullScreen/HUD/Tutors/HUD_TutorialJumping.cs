using UnityEngine;

// A tutorial pointer that bobs: GetJumpingValue is its offset now, going between 0 and amplitude period by period.
public class HUD_TutorialJumping : HUD_Element
{
	public float amplitude = 20f;
	public float period = 0.8f;

	private float _time;

	protected virtual void LateUpdate()
	{
		_time += TimeManager.GetUIAnimationDeltaTime(true);
	}

	public float GetJumpingValue()
	{
		if (period <= 0f)
			return 0f;
		return amplitude * 0.5f * (1f - Mathf.Cos(_time / period * 2f * Mathf.PI));
	}
}
