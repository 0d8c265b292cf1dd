using UnityEngine;

[AddComponentMenu("NGUI/Animation/Color")]
public class UIAnimationColor : UIAnimation
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget _widget;

	public UIAnimationColor Setup(Color from, Color to, float delay, float duration)
	{
		return Setup(from, to, delay, duration, Interpolators.EasingType.Linear);
	}

	public UIAnimationColor Setup(Color from, Color to, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.from = from;
		this.to = to;
		return Setup(delay, duration, easingType) as UIAnimationColor;
	}

	protected override void OnPlay()
	{
		_widget = GetComponent<UIWidget>();
	}

	protected override void OnUpdate(float factor)
	{
		if (_widget != null)
			_widget.color = Color.Lerp(from, to, factor);
	}
}
