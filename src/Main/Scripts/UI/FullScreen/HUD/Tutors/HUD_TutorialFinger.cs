using UnityEngine;

// The tutorial's finger, pointing at an element: it stands on the element's position moved by offset, and bobs.
public class HUD_TutorialFinger : HUD_TutorialJumping
{
	private Transform _target;
	private Vector3 _offset;

	public void SetParams(Transform target, Vector3 offset)
	{
		_target = target;
		_offset = offset;
		Place();
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		Place();
	}

	void Place()
	{
		if (_target == null)
			return;
		Vector3 p = _target.position;
		transform.position = new Vector3(p.x, p.y, transform.position.z);
		transform.localPosition += _offset + Vector3.down * GetJumpingValue();
	}
}
