/*
 * Base for movements that blend local x and y between positionFrom and positionTo. Subclasses fill
 * those two fields in OnPlay, and this class writes the blend on each update while leaving z
 * untouched. positionBase records the local position seen in Awake and again on every reset, which
 * gives delta moves a fixed origin.
 */
using UnityEngine;

public abstract class UIAnimationMove : UIAnimation
{
	protected Vector2 		positionFrom;
	protected Vector2 		positionTo;
	public Vector3			positionBase;

	private Transform _transform;
	public Transform cachedTransform
	{
		get { if (_transform == null) _transform = transform; return _transform; }
	}
	
	void Awake()
	{
		positionBase = cachedTransform.localPosition;
	}
	
	protected override void OnReset()
	{
		// Recaptures the current local position as the base before the base reset runs.
		Awake();
		
		base.OnReset();
	}

	protected override void OnUpdate(float factor)
	{
		// For example, from (0,0) to (100,0) at factor 0.25 puts the object at (25,0) with its old
		// z.
		Vector2 pos = positionFrom * (1f - factor) + positionTo * factor;
		cachedTransform.localPosition = new Vector3(pos.x, pos.y, cachedTransform.localPosition.z);
	}
}
