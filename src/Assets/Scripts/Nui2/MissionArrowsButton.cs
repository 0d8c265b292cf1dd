/*
 * A battle-style button that fades its label to 0.3 alpha while disabled and swaps the background
 * sprite between idle and pushed states while pressed.
 */
using UnityEngine;

public class MissionArrowsButton : UIBaseButton
{
	public UILabel textLabel;

	private UISprite _background;

	public float animDelay;

	public float animDuration = 1f;

	public float animAlphaFrom = 0.5f;

	public float animAlphaFromPressed = 0.75f;

	public float animAlphaTo = 1f;

	public float animBlobSize = 100f;

	public float animBlobDistance = 200f;

	protected override void Awake()
	{
		base.Awake();
		GetComponent(ref textLabel, "Label");
		GetComponent(ref _background, "Background");
	}

	protected override void OnDisabled(bool disabled)
	{
		// Set before the base call so any base handling sees the updated alpha.
		textLabel.alpha = ((!disabled) ? 1f : 0.3f);
		base.OnDisabled(disabled);
	}

	protected override void OnPress(bool isPressed)
	{
		if (_background != null)
		{
			_background.spriteName = ((!isPressed) ? "btn_battle_idle" : "btn_battle_push");
		}
		base.OnPress(isPressed);
	}

	private void Update()
	{
	}
}
