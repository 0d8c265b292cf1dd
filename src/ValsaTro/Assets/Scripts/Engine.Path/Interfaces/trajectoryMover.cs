/*
 * Contract for moving along a path and querying it. MoveTo advances toward a point by a distance,
 * and its overloads can also return a tangent, a rotation and point data. Other members map
 * between points and lengths along the path, test which side a point lies on, and intersect the
 * path with planes and segments. MoveTo also accepts an iterator mover obtained from a position.
 */
using UnityEngine;

public interface ITrajectoryMover
{
	/// <summary>
	/// Sets the delegate that is tied to the end of movement.
	/// </summary>
	void SetFinishMovingDelegate(FinishMovingDelegate finishMovingDelegate);
	Vector3 MoveTo(Vector3 point, float deltaDist);
	Vector3 MoveTo(Vector3 point, float deltaDist, out Vector3 tangent);
	Vector3 MoveTo(Vector3 point, float deltaDist, out Quaternion rotation);
	Vector3 MoveTo(Vector3 point, float deltaDist, out Vector3 tangent, out Quaternion rotation);
	Vector3 MoveTo(Vector3 point, float deltaDist, out Vector3 tangent, out Quaternion rotation, out TransformData pointInfo);
	Vector3 GetNearestPoint(Vector3 point);
	bool InstersectSegmentYProjection(Vector3 segmentStartPoint, Vector3 segmentEndPoint, ref Vector3 chosenPoint);
	bool PointLeftward(Vector3 point);
	bool PointRightward(Vector3 point);
	Vector3 Tangent(Vector3 point);
	Vector3 Start { get; }
	Vector3 End { get; }
	float Length { get; }
	Vector3 PointAtLength(float length, out Vector3 tangent);
	Vector3 PointAtLength(float length, out Quaternion rotation);
	float LengthAtPoint(Vector3 point);
	float LengthPointToPoint(Vector3 start, Vector3 end);
	bool Intersect(Plane plane, out Vector3 point);
	void MoveTo(IIteratorMover iteratorMover, float deltaDist);
	IIteratorMover GetIteratorMover(Vector3 position);
}
