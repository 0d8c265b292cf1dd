/*
 * Slides the object into the local position it holds when played, starting from that position
 * offset by `delta`.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Move (Here)")]
public class UIAnimationMoveHere : UIAnimationMove
{
	public Vector2	delta;

	/// <summary>
	/// 로컬 포지션을 이동 시킬 뿐이다.
	/// </summary>
	public UIAnimationMoveHere Setup(float dx, float dy, float delay, float duration, Interpolators.EasingType easingType)
	{
		return Setup(new Vector2(dx, dy), delay, duration, easingType);
	}
	
	public UIAnimationMoveHere Setup(Vector2 delta, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.delta = delta;
		return Setup(delay, duration, easingType) as UIAnimationMoveHere;
	}

	protected override void OnPlay()
	{
		// The end point is read on each play. With the object at (0,0) and delta (0,-50), it
		// starts at (0,-50) and ends at (0,0).
		positionTo		= cachedTransform.localPosition;
		positionFrom 	= positionTo + delta;
	}
}
