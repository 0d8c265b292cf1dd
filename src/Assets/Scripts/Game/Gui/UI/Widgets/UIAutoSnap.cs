using UnityEngine;

// Keeps its object at a target's position (in the space of its own parent) moved by SnapOffset; without a target, at
// SnapOffset.
public class UIAutoSnap : MonoBehaviour
{
	public Transform target;
	public Vector3 SnapOffset;

	void LateUpdate()
	{
		Transform parent = transform.parent;
		Vector3 basePos = Vector3.zero;
		if (target != null)
			basePos = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
		Vector3 wanted = basePos + SnapOffset;
		if (transform.localPosition != wanted)
			transform.localPosition = wanted;
	}
}
