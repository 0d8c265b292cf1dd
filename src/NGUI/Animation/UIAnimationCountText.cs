using System;
using UnityEngine;

// Counts the number shown by the label of the object from one value to another.
[AddComponentMenu("NGUI/Animation/Count Text")]
public class UIAnimationCountText : UIAnimation
{
	public float from;
	public float to;
	public bool round = true;
	public Func<float, string> formatter;

	UILabel _label;

	public UIAnimationCountText Setup(float from, float to, float delay, float duration, Interpolators.EasingType easingType, Func<float, string> formatter)
	{
		this.from = from;
		this.to = to;
		this.formatter = formatter;
		return Setup(delay, duration, easingType) as UIAnimationCountText;
	}

	protected override void OnPlay()
	{
		_label = GetComponent<UILabel>();
	}

	protected override void OnUpdate(float factor)
	{
		if (_label == null)
			return;
		float value = from * (1f - factor) + to * factor;
		if (round)
			value = Mathf.RoundToInt(value);
		_label.text = formatter != null ? formatter(value) : value.ToString();
	}
}
