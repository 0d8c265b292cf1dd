/*
 * Marks a waypoint with a type and a speed factor, and reports its position both as placed and as
 * snapped to the nearest navigation mesh point.
 */
using UnityEngine;

public class TrajectoryPoint : GizmoMonoBehaviour
{

	public enum TrajectoryPointType
    {
		None,
		Fire,
		CameraTrajectory,
		Escape
	}
	
	public TrajectoryPointType PointType = TrajectoryPointType.None;
	
	[SerializeField]	
	private float SpeedKoef = 1.0f;
	
	public float GetKoefSpeed ()
	{
		return SpeedKoef;
	}

	public Vector3 NavMeshPoint {
		get
		{
			Vector3 point = Vector3.zero;
			ProjectPointOnNavMesh(transform.position, out point);
			return point;
		}
	}

	public Vector3 Position {
		get { return transform.position; }
	}
    private void Awake()
    {
    }

	private static bool ProjectPointOnNavMesh(Vector3 sourcePosition, out Vector3 navMeshPoint)
	{
		navMeshPoint = Vector3.zero;
		
		NavMeshHit hit;
		
		// Searches up to 1000 units around the point on every area (mask -1); when nothing is
		// found the output stays Vector3.zero.
		bool isFound = NavMesh.SamplePosition(sourcePosition, out hit, 1000f, -1);
		
		if (isFound)
		{
			navMeshPoint = hit.position;
		}
		
		return isFound;
	}
}
