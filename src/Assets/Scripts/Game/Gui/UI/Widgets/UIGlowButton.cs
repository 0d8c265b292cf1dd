using UnityEngine;

// A button with a glow sprite ("Glow") behind its label ("Label") that shows while it is pressed.
public class UIGlowButton : UIBaseButton
{
	public UISprite glowSprite;
	public UILabel textLabel;

	protected override void Awake()
	{
		base.Awake();
		TryGetComponent<UISprite>(ref glowSprite, "Glow");
		TryGetComponent<UILabel>(ref textLabel, "Label");
		if (glowSprite != null)
			glowSprite.alpha = 0f;
	}

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		if (glowSprite != null)
			glowSprite.alpha = isPressed && !isDisabled ? 1f : 0f;
	}
}
