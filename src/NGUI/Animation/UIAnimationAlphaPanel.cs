using UnityEngine;

// Fades the panels of the object (its own and those under it).
[AddComponentMenu("NGUI/Animation/Alpha (Panel)")]
public class UIAnimationAlphaPanel : UIAnimation
{
	public float from = 0f;
	public float to = 1f;

	UIPanel[] _panels;

	public UIAnimationAlphaPanel Setup(float from, float to, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.from = from;
		this.to = to;
		return Setup(delay, duration, easingType) as UIAnimationAlphaPanel;
	}

	protected override void OnPlay()
	{
		_panels = GetComponentsInChildren<UIPanel>(true);
	}

	protected override void OnUpdate(float factor)
	{
		if (_panels == null)
			return;
		float a = from * (1f - factor) + to * factor;
		foreach (UIPanel p in _panels)
		{
			if (p != null)
				p.alpha = a;
		}
	}
}
