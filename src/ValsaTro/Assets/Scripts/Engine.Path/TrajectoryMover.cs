using UnityEngine;

/// <summary>
/// Moving along a trajectory's polyline, measured by the length from its start: points and tangents at a length,
/// the length at a point, steps along it, rotations between the points' rotations, and iterators that keep a
/// position on it (a tank's).
/// </summary>
public class TrajectoryMover : ITrajectoryMover
{
    private readonly Trajectory _trajectory;
    private readonly Vector3[] _points;
    private readonly Quaternion[] _rotations;
    private readonly float[] _lengths;
    private FinishMovingDelegate _finishMovingDelegate;

    public TrajectoryMover(Trajectory trajectory)
    {
        _trajectory = trajectory;
        _points = trajectory.Points;
        _rotations = trajectory.Rotations;
        _lengths = new float[_points.Length];
        for (int i = 1; i < _points.Length; i++)
        {
            _lengths[i] = _lengths[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
        }
    }

    public Vector3 Start
    {
        get { return _points.Length > 0 ? _points[0] : _trajectory.transform.position; }
    }

    public Vector3 End
    {
        get { return _points.Length > 0 ? _points[_points.Length - 1] : _trajectory.transform.position; }
    }

    public float Length
    {
        get { return _lengths.Length > 0 ? _lengths[_lengths.Length - 1] : 0f; }
    }

    public void SetFinishMovingDelegate(FinishMovingDelegate finishMovingDelegate)
    {
        _finishMovingDelegate = finishMovingDelegate;
    }

    // the segment holding the length, and the part of it done
    private int Segment(float length, out float part)
    {
        part = 0f;
        if (_points.Length < 2)
        {
            return 0;
        }

        length = Mathf.Clamp(length, 0f, Length);
        for (int i = 0; i + 1 < _points.Length; i++)
        {
            float segment = _lengths[i + 1] - _lengths[i];
            if (length <= _lengths[i + 1] || i + 2 == _points.Length)
            {
                part = segment > 0f ? Mathf.Clamp01((length - _lengths[i]) / segment) : 0f;
                return i;
            }
        }
        return _points.Length - 2;
    }

    private Vector3 PointAt(float length, out Vector3 tangent, out Quaternion rotation, out int segment)
    {
        float part;
        segment = Segment(length, out part);
        if (_points.Length == 0)
        {
            tangent = _trajectory.transform.forward;
            rotation = _trajectory.transform.rotation;
            return _trajectory.transform.position;
        }
        if (_points.Length == 1)
        {
            tangent = _rotations[0] * Vector3.forward;
            rotation = _rotations[0];
            return _points[0];
        }

        tangent = (_points[segment + 1] - _points[segment]).normalized;
        rotation = Quaternion.Slerp(_rotations[segment], _rotations[segment + 1], part);
        return Vector3.Lerp(_points[segment], _points[segment + 1], part);
    }

    public Vector3 PointAtLength(float length, out Vector3 tangent)
    {
        Quaternion rotation;
        int segment;
        return PointAt(length, out tangent, out rotation, out segment);
    }

    public Vector3 PointAtLength(float length, out Quaternion rotation)
    {
        Vector3 tangent;
        int segment;
        return PointAt(length, out tangent, out rotation, out segment);
    }

    public float LengthAtPoint(Vector3 point)
    {
        if (_points.Length < 2)
        {
            return 0f;
        }

        float best = float.PositiveInfinity;
        float result = 0f;
        Vector3 closest = Vector3.zero;
        for (int i = 0; i + 1 < _points.Length; i++)
        {
            float d = TrajectoryUtils.Point2SegmentSqrDistance(point, _points[i], _points[i + 1], ref closest);
            if (d < best)
            {
                best = d;
                result = _lengths[i] + Vector3.Distance(_points[i], closest);
            }
        }
        return result;
    }

    public float LengthPointToPoint(Vector3 start, Vector3 end)
    {
        return LengthAtPoint(end) - LengthAtPoint(start);
    }

    public Vector3 GetNearestPoint(Vector3 point)
    {
        Vector3 closest = point;
        TrajectoryUtils.Point2CurveSqrDistance(point, _points, ref closest);
        return closest;
    }

    public Vector3 Tangent(Vector3 point)
    {
        Vector3 tangent;
        PointAtLength(LengthAtPoint(point), out tangent);
        return tangent;
    }

    public Vector3 MoveTo(Vector3 point, float deltaDist)
    {
        Vector3 tangent;
        Quaternion rotation;
        TransformData pointInfo;
        return MoveTo(point, deltaDist, out tangent, out rotation, out pointInfo);
    }

    public Vector3 MoveTo(Vector3 point, float deltaDist, out Vector3 tangent)
    {
        Quaternion rotation;
        TransformData pointInfo;
        return MoveTo(point, deltaDist, out tangent, out rotation, out pointInfo);
    }

    public Vector3 MoveTo(Vector3 point, float deltaDist, out Quaternion rotation)
    {
        Vector3 tangent;
        TransformData pointInfo;
        return MoveTo(point, deltaDist, out tangent, out rotation, out pointInfo);
    }

    public Vector3 MoveTo(Vector3 point, float deltaDist, out Vector3 tangent, out Quaternion rotation)
    {
        TransformData pointInfo;
        return MoveTo(point, deltaDist, out tangent, out rotation, out pointInfo);
    }

    // from the trajectory's point nearest to point, deltaDist further along it (back if negative)
    public Vector3 MoveTo(Vector3 point, float deltaDist, out Vector3 tangent, out Quaternion rotation, out TransformData pointInfo)
    {
        float length = LengthAtPoint(point) + deltaDist;
        int segment;
        Vector3 result = PointAt(length, out tangent, out rotation, out segment);
        pointInfo = _points.Length > 0 ? _trajectory.GetPointData(segment) : null;
        CheckFinish(length);
        return result;
    }

    public void MoveTo(IIteratorMover iteratorMover, float deltaDist)
    {
        TrajectoryIteratorMover iterator = iteratorMover as TrajectoryIteratorMover;
        if (iterator == null)
        {
            return;
        }

        float length = Mathf.Clamp(iterator.GetPosition() + deltaDist, 0f, Length);
        Vector3 tangent;
        Quaternion rotation;
        int segment;
        Vector3 point = PointAt(length, out tangent, out rotation, out segment);
        iterator.Set(length, point, _points.Length > 0 ? _trajectory.GetPointData(segment) : null);
        CheckFinish(length);
    }

    public IIteratorMover GetIteratorMover(Vector3 position)
    {
        if (_points.Length == 0)
        {
            return null;
        }

        float length = LengthAtPoint(position);
        Vector3 tangent;
        Quaternion rotation;
        int segment;
        Vector3 point = PointAt(length, out tangent, out rotation, out segment);
        return new TrajectoryIteratorMover(length, point, _trajectory.GetPointData(segment));
    }

    private void CheckFinish(float length)
    {
        if (length >= Length && _finishMovingDelegate != null)
        {
            _finishMovingDelegate();
        }
    }

    // the point is left (right) of the trajectory, looking along it
    public bool PointLeftward(Vector3 point)
    {
        return RightwardDistance(point) < 0f;
    }

    public bool PointRightward(Vector3 point)
    {
        return RightwardDistance(point) > 0f;
    }

    // how far the point is to the right of the trajectory's nearest point (seen from above)
    private float RightwardDistance(Vector3 point)
    {
        Vector3 tangent = Tangent(point);
        Vector3 toPoint = point - GetNearestPoint(point);
        return toPoint.x * tangent.z - toPoint.z * tangent.x;
    }

    // where the segment crosses the trajectory, both seen from above (the trajectory's point is chosen)
    public bool InstersectSegmentYProjection(Vector3 segmentStartPoint, Vector3 segmentEndPoint, ref Vector3 chosenPoint)
    {
        for (int i = 0; i + 1 < _points.Length; i++)
        {
            Vector3 a = _points[i];
            Vector3 b = _points[i + 1];
            float d = (b.x - a.x) * (segmentEndPoint.z - segmentStartPoint.z) - (b.z - a.z) * (segmentEndPoint.x - segmentStartPoint.x);
            if (Mathf.Abs(d) < 1e-6f)
            {
                continue;
            }

            float t = ((segmentStartPoint.x - a.x) * (segmentEndPoint.z - segmentStartPoint.z) - (segmentStartPoint.z - a.z) * (segmentEndPoint.x - segmentStartPoint.x)) / d;
            float u = ((segmentStartPoint.x - a.x) * (b.z - a.z) - (segmentStartPoint.z - a.z) * (b.x - a.x)) / d;
            if (t >= 0f && t <= 1f && u >= 0f && u <= 1f)
            {
                chosenPoint = Vector3.Lerp(a, b, t);
                return true;
            }
        }
        return false;
    }

    public bool Intersect(Plane plane, out Vector3 point)
    {
        for (int i = 0; i + 1 < _points.Length; i++)
        {
            float da = Vector3.Dot(plane.normal, _points[i]) + plane.distance;
            float db = Vector3.Dot(plane.normal, _points[i + 1]) + plane.distance;
            if ((da <= 0f && db >= 0f) || (da >= 0f && db <= 0f))
            {
                float t = Mathf.Approximately(da, db) ? 0f : da / (da - db);
                point = Vector3.Lerp(_points[i], _points[i + 1], t);
                return true;
            }
        }
        point = Vector3.zero;
        return false;
    }
}
