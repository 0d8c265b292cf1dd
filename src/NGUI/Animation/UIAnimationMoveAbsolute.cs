/*
 * Moves the object between two fixed local x/y positions given by `from` and `to`.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Animation/Move (Absolute)")]
public class UIAnimationMoveAbsolute : UIAnimationMove
{
	public Vector2 from;
	public Vector2 to;
	Vector3 _initialPosition;

	/// <summary>
	/// 로컬 포지션을 이동 시킬 뿐이다.
	/// </summary>
	public UIAnimationMoveAbsolute Setup(Vector2 from, Vector2 to, float delay, float duration, Interpolators.EasingType easingType)
	{
		this.from = from;
		this.to = to;
		return Setup(delay, duration, easingType) as UIAnimationMoveAbsolute;
	}
	
	protected override void OnPlay()
	{
		// The values are copied at play time, so edits to `from` or `to` made before Play take
		// effect.
		positionFrom 	= from;
		positionTo		= to;
	}
}
