using UnityEngine;

public class TransformData
{
	public Vector3 Position;
	public Quaternion Rotation = Quaternion.identity;
	public float SpeedKoef = 1f;
	public TrajectoryPoint.TrajectoryPointType PointType = TrajectoryPoint.TrajectoryPointType.None;

	public TransformData()
	{
	}

	public TransformData(Vector3 position, Quaternion rotation)
	{
		Position = position;
		Rotation = rotation;
	}

	public TransformData(Transform transform)
	{
		Position = transform.position;
		Rotation = transform.rotation;
		TrajectoryPoint point = transform.GetComponent<TrajectoryPoint>();
		if (point != null)
		{
			SpeedKoef = point.GetKoefSpeed();
			PointType = point.PointType;
		}
	}
}
