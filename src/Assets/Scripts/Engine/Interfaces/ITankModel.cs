/*
 * Tank model contract giving its destroyed variant, its pose and a way to turn off its colliders.
 */
using UnityEngine;

public interface ITankModel
{
	GameObject GetDestroyedModel();
	Vector3 GetPosition();
	Quaternion GetRotation();
	void DisableColliders();
}
