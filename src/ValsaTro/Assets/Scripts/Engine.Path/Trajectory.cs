using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path in the level: its children (TrajectoryPoint markers, or plain transforms) in order. A tank drives along
/// it (fire points, speeds); the camera flies along it between blockings (the points' rotations).
/// </summary>
public class Trajectory : MonoBehaviour
{
    public Vector3[] Points
    {
        get
        {
            Vector3[] points = new Vector3[transform.childCount];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = transform.GetChild(i).position;
            }
            return points;
        }
    }

    public Quaternion[] Rotations
    {
        get
        {
            Quaternion[] rotations = new Quaternion[transform.childCount];
            for (int i = 0; i < rotations.Length; i++)
            {
                rotations[i] = transform.GetChild(i).rotation;
            }
            return rotations;
        }
    }

    public float Length
    {
        get { return Utils.CurveLength(Points); }
    }

    public static Trajectory FindTrajectoryByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        foreach (Trajectory trajectory in FindObjectsOfType<Trajectory>())
        {
            if (trajectory.name == name)
            {
                return trajectory;
            }
        }
        return null;
    }

    public ITrajectoryMover GetTrajectoryMovier()
    {
        return new TrajectoryMover(this);
    }

    public Vector3 GetStartDirection()
    {
        if (transform.childCount == 0)
        {
            return transform.forward;
        }
        return transform.GetChild(0).forward;
    }

    public void MoveFirstPoint(Vector3 position, Quaternion rotation)
    {
        MovePoint(0, position, rotation);
    }

    public void MoveLastPoint(Vector3 position, Quaternion rotation)
    {
        MovePoint(transform.childCount - 1, position, rotation);
    }

    private void MovePoint(int index, Vector3 position, Quaternion rotation)
    {
        if (index < 0 || index >= transform.childCount)
        {
            return;
        }
        Transform point = transform.GetChild(index);
        point.position = position;
        point.rotation = rotation;
    }

    public void SetVisible(bool visible)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = visible;
        }
    }

    // the point's data: position, rotation, its marker's speed and kind
    public TransformData GetPointData(int index)
    {
        return new TransformData(transform.GetChild(index));
    }

    public List<TransformData> GetFirePoints()
    {
        List<TransformData> result = new List<TransformData>();
        for (int i = 0; i < transform.childCount; i++)
        {
            TrajectoryPoint marker = transform.GetChild(i).GetComponent<TrajectoryPoint>();
            if (marker != null && marker.PointType == TrajectoryPoint.TrajectoryPointType.Fire)
            {
                result.Add(GetPointData(i));
            }
        }
        return result;
    }

    // the index of the segment nearest to position (its start point)
    public int GetNearestSegmentIndex(Vector3 position)
    {
        Vector3[] points = Points;
        int nearest = 0;
        float best = float.PositiveInfinity;
        Vector3 closest = Vector3.zero;
        for (int i = 0; i + 1 < points.Length; i++)
        {
            float d = TrajectoryUtils.Point2SegmentSqrDistance(position, points[i], points[i + 1], ref closest);
            if (d < best)
            {
                best = d;
                nearest = i;
            }
        }
        return nearest;
    }

    public void GetNearestSegment(Vector3 position, out TransformData start, out TransformData end)
    {
        int count = transform.childCount;
        if (count == 0)
        {
            start = null;
            end = null;
            return;
        }

        int index = GetNearestSegmentIndex(position);
        start = GetPointData(index);
        end = GetPointData(Mathf.Min(index + 1, count - 1));
    }

    // the position is on a segment that starts at a fire point
    public bool GetPositionInFireSegment(Vector3 position)
    {
        if (transform.childCount == 0)
        {
            return false;
        }

        TrajectoryPoint marker = transform.GetChild(GetNearestSegmentIndex(position)).GetComponent<TrajectoryPoint>();
        return marker != null && marker.PointType == TrajectoryPoint.TrajectoryPointType.Fire;
    }
}
