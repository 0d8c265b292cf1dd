using UnityEngine;

/// <summary>
/// A position kept on a trajectory: its length from the start, its point, the data of its segment's start point.
/// </summary>
public class TrajectoryIteratorMover : IIteratorMover
{
    private float _length;
    private Vector3 _point;
    private TransformData _pointInfo;

    public TrajectoryIteratorMover(float length, Vector3 point, TransformData pointInfo)
    {
        Set(length, point, pointInfo);
    }

    internal void Set(float length, Vector3 point, TransformData pointInfo)
    {
        _length = length;
        _point = point;
        _pointInfo = pointInfo;
    }

    public float GetPosition()
    {
        return _length;
    }

    public Vector3 GetPoint()
    {
        return _point;
    }

    public TransformData GetPointInfo()
    {
        return _pointInfo;
    }
}
