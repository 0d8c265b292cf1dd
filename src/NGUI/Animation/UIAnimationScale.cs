using UnityEngine;

/// <summary>
/// Base for scaling animations. Subclasses set scaleFrom and scaleTo on play, and each update
/// writes their linear blend to localScale.
/// </summary>
public abstract class UIAnimationScale : UIAnimation
{
	protected Vector3 scaleFrom = Vector3.one;
	protected Vector3 scaleTo = Vector3.one;

	Transform _transform;
	public Transform cachedTransform
	{ get { if (_transform == null) _transform = transform; return _transform; } }
	
	protected override void OnUpdate(float factor)
	{
		// At factor 0.5 between (1,1,1) and (3,3,3), the scale is (2,2,2).
		cachedTransform.localScale = scaleFrom * (1f - factor) + scaleTo * factor;
	}
}
