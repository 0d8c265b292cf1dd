/*
 * Scales the object relative to the localScale it has at play time. The x and y are multiplied by
 * `from` and `to`, and z stays as it was. Because the start is measured on each play, a second
 * play starts from wherever the first one left the scale.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Scale (Relative)")]
public class UIAnimationScaleRelative : UIAnimationScale
{
	public Vector2 from = Vector2.one;
	public Vector2 to = Vector2.one;

	public UIAnimationScaleRelative Setup(float to, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(1f, to, delay, duration, easingType);
	}
	
	public UIAnimationScaleRelative Setup(float from, float to, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(new Vector2(from, from), new Vector2(to, to), delay, duration, easingType);
	}
	
	public UIAnimationScaleRelative Setup(Vector2 to, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(Vector2.one, to, delay, duration, easingType);
	}
	
	public UIAnimationScaleRelative Setup(Vector2 from, Vector2 to, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.from = from;
		this.to = to;
		return Setup(delay, duration, easingType) as UIAnimationScaleRelative;
	}
	
	protected override void OnPlay()
	{
		Vector3 scale = cachedTransform.localScale;
		// For example, localScale (2,2,1) with from (1,1) and to (1.5,1.5) animates from (2,2,1)
		// to (3,3,1).
		scaleFrom = new Vector3(scale.x * from.x, scale.y * from.y, scale.z);
		scaleTo = new Vector3(scale.x * to.x, scale.y * to.y, scale.z);
	}
}
