using UnityEngine;

// The tutorial's fade: darkens the screen around an element, leaving a hole ("Hole", of the fade type's shape) over it.
public class HUD_TutorialFade : HUD_Element
{
	private Transform _target;
	private EFadeType _fadeType = EFadeType.NONE;
	private Vector3 _offset;
	private Vector3 _scale = Vector3.one;
	private Transform _hole;

	public EFadeType fadeType
	{
		get { return _fadeType; }
	}

	protected override void Create()
	{
		_hole = transform.Find("Hole");
		base.Create();
	}

	public void SetParams(Transform target, EFadeType fadeType, Vector3 offset, Vector3 scale)
	{
		_target = target;
		_fadeType = fadeType;
		_offset = offset;
		_scale = scale;
		Place();
	}

	void LateUpdate()
	{
		Place();
	}

	void Place()
	{
		if (_hole == null || _target == null)
			return;
		Vector3 p = _target.position;
		_hole.position = new Vector3(p.x, p.y, _hole.position.z);
		_hole.localPosition += _offset;
		_hole.localScale = _scale;
	}
}
