using UnityEngine;

// Turns the object about its z axis from one angle to another (degrees).
[AddComponentMenu("NGUI/Animation/Rotation")]
public class UIAnimationRotation : UIAnimation
{
	public float from = 0f;
	public float to = 360f;

	protected override void OnUpdate(float factor)
	{
		Vector3 e = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(e.x, e.y, from * (1f - factor) + to * factor);
	}
}
