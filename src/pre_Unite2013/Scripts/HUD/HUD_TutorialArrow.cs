/*
 * Places a tutorial arrow on a target transform each frame. The target is either a UI element used
 * directly or a world object projected through the main camera into UI space. In offscreen mode, a
 * world target outside the view hides the arrow, and a target inside it turns the arrow to point
 * from screen centre toward the target. SetParams sets the target and runs Update once so the
 * arrow is placed immediately.
 */
using UnityEngine;

public class HUD_TutorialArrow : HUD_TutorialJumping
{
	private Transform	_baseTransform				= null;
	private BoxCollider	_baseBoxCollider			= null;
	private bool		_targetInWorld				= false;
	private float		_offset						= 0f;
	private bool		_offscreen					= false;
	private UIWidget	_arrowWidget				= null;

	protected	override	void	Create()
	{
		base.Create();
		
		_arrowWidget	=	GetComponent<UIWidget>();
	}

	private		void	Update()
	{
		if(_baseTransform == null || !_baseTransform.gameObject.activeSelf || !_baseTransform.gameObject.activeInHierarchy)
			return;

		Vector3		targetPosition	= _baseTransform.position;
		
		// A target at the world origin counts as inactive, and the arrow goes fully transparent.
		bool		isActive		= (_baseTransform.position != Vector3.zero);
		
		if(_baseBoxCollider != null)
			targetPosition = _baseBoxCollider.transform.TransformPoint(_baseBoxCollider.center);

		if(_targetInWorld)
		{
			if(Camera.main != null)
			{
				Vector3		viewport	= Camera.main.WorldToViewportPoint(targetPosition);

				float		radius		= 0f;

				if(HUDRoot.CheckViewportCoord(ref viewport, radius, radius))
				{
					HUDRoot.ClampByViewport(ref viewport, radius);

					// The angle runs from screen centre to the viewport point; a point at (0.75,
					// 0.5) gives Atan2(0.25, 0), which is 90 degrees.
					if(_offscreen)
						transform.localRotation = Quaternion.AngleAxis(Mathf.Rad2Deg * Mathf.Atan2(viewport.x - 0.5f, -viewport.y + 0.5f), Vector3.forward);
				}
				else
				{
					if(_offscreen)
						isActive = false;
				}

				targetPosition = UICamera.mainCamera.ViewportToWorldPoint(viewport);
			}
		}

		// The offset runs along the arrow's up direction; the jumping value is left out for world
		// targets without offscreen mode whose transform has no NUIElement.
		targetPosition			+= transform.up * (_offset + ((_targetInWorld && !_offscreen && (_baseTransform == null || _baseTransform.GetComponent<NUIElement>() == null)) ? 0f : GetJumpingValue()));
		targetPosition.z		= transform.position.z;

		transform.position		= targetPosition;

		_arrowWidget.alpha		= isActive ? 1 : 0;
	}

	public	void	SetParams(Transform tr, float angle, float offset, bool offscreen)
	{
		_offset				= offset;
		_offscreen			= offscreen;
		transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
		_baseTransform		= tr;
		_baseBoxCollider	= (_baseTransform != null) ? _baseTransform.GetComponent<BoxCollider>() : null;
		// A target outside any NUIRoot is treated as a world object that needs camera projection.
		_targetInWorld		= (_baseTransform != null) ? (_baseTransform.gameObject.GetComponentInParent<NUIRoot>() == null) : false;

		Update();
	}

	public	Transform	GetTargetTransform()
	{
		return _baseTransform;
	}
}
