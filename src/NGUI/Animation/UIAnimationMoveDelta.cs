/*
 * Moves the object by `delta` away from the base position captured in Awake or on reset, so
 * repeated plays restart from the same origin instead of drifting further.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Move (Delta)")]
public class UIAnimationMoveDelta : UIAnimationMove
{
	public Vector2 delta;

	/// <summary>
	/// 로컬 포지션을 이동 시킬 뿐이다.
	/// </summary>
	public UIAnimationMoveDelta Setup(float dx, float dy, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(new Vector2(dx, dy), delay, duration, easingType);
	}
	public UIAnimationMoveDelta Setup(Vector2 delta, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.delta = delta;
		return Setup(delay, duration, easingType) as UIAnimationMoveDelta;
	}
	
	protected override void OnPlay()
	{
		// The base's z is dropped here. For example, base (10,20,5) with delta (30,0) moves from
		// (10,20) to (40,20).
		positionFrom 	= positionBase;
		positionTo		= positionFrom + delta;
	}
}
