/*
 * Scales the object between two fixed localScale values. Every Setup overload funnels into the
 * two-vector form, and the overloads without a start value use a start of one.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Scale (Absolute)")]
public class UIAnimationScaleAbsolute : UIAnimationScale
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	/// <summary>
	/// For example, Setup(2, 0, 0.3, e) scales from (1,1,1) to (2,2,2).
	/// </summary>
	public UIAnimationScaleAbsolute Setup(float to, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(1f, to, delay, duration, easingType);
	}
	
	public UIAnimationScaleAbsolute Setup(float from, float to, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(new Vector3(from, from, from), new Vector3(to, to, to), delay, duration, easingType);
	}
	
	public UIAnimationScaleAbsolute Setup(Vector3 to, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(Vector3.one, to, delay, duration, easingType);
	}

	public UIAnimationScaleAbsolute Setup(Vector3 from, Vector3 to, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.from = from;
		this.to = to;
		return Setup(delay, duration, easingType) as UIAnimationScaleAbsolute;
	}
	
	protected override void OnPlay()
	{
		// The values are copied at play time, so changes to `to` made before Play are used,
		// including the RewardFx scaling or inspector edits.
		scaleFrom = new Vector3(from.x, from.y, from.z);
		scaleTo = new Vector3(to.x, to.y, to.z);
	}
}
