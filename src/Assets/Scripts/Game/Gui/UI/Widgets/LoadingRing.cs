using UnityEngine;

// A ring that turns while something loads.
public class LoadingRing : MonoBehaviour
{
	public float degreesPerSecond = 360f;

	void Update()
	{
		transform.Rotate(0f, 0f, -degreesPerSecond * TimeManager.GetUIAnimationDeltaTime(true));
	}
}
