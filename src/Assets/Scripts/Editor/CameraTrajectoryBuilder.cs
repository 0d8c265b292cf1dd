using UnityEngine;

/// <summary>
/// Builds the trajectory that the camera flies along from one blocking's vantage point to the next one's.
/// </summary>
public class CameraTrajectoryBuilder : MonoBehaviour
{
    public Transform Source;
    public Transform Destination;
    public bool ShowDebugInfo;

    public Trajectory CreateTrajectory(Vector3 startPosition, Quaternion startRotation, Vector3 endPosition, Quaternion endRotation)
    {
        Trajectory trajectory = new GameObject("CameraTrajectory").AddComponent<Trajectory>();
        AddPoint(trajectory, "Start", startPosition, startRotation);
        AddPoint(trajectory, "End", endPosition, endRotation);
        trajectory.SetVisible(ShowDebugInfo);
        return trajectory;
    }

    private static void AddPoint(Trajectory trajectory, string name, Vector3 position, Quaternion rotation)
    {
        Transform point = new GameObject(name).transform;
        point.parent = trajectory.transform;
        point.position = position;
        point.rotation = rotation;
    }
}
