using UnityEngine;

public interface IIteratorMover
{
	// Distance along the trajectory from its start.
	float GetPosition();

	// The point of the trajectory at that distance.
	Vector3 GetPoint();

	// The trajectory point last passed (speed factor, kind of point); null if the trajectory has none.
	TransformData GetPointInfo();
}
