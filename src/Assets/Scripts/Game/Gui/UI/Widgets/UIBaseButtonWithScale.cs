using UnityEngine;

// A button that grows back to its original scale through a TweenScale when released.
public class UIBaseButtonWithScale : UIBaseButton
{
	public float tappedScale = 0.9f;

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		TweenScale tween = GetComponent<TweenScale>();
		if (tween == null)
			return;
		tween.from = _originalScale * (isPressed ? 1f : tappedScale);
		tween.to = isPressed ? _originalScale * tappedScale : _originalScale;
		tween.Reset();
		tween.Play(true);
	}
}
