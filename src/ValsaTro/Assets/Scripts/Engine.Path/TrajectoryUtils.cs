using UnityEngine;

/// <summary>
/// Distances between points, segments and polylines (curves).
/// </summary>
public static class TrajectoryUtils
{
    // the squared distance from p to the segment a-b, and the segment's point closest to p
    public static float Point2SegmentSqrDistance(Vector3 p, Vector3 a, Vector3 b, ref Vector3 closest)
    {
        Vector3 ab = b - a;
        float lengthSqr = ab.sqrMagnitude;
        float t = lengthSqr > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSqr) : 0f;
        closest = a + ab * t;
        return (p - closest).sqrMagnitude;
    }

    // the squared distance from p to the curve, and the curve's point closest to p
    public static float Point2CurveSqrDistance(Vector3 p, Vector3[] curve, ref Vector3 closest)
    {
        if (curve == null || curve.Length == 0)
        {
            closest = p;
            return float.PositiveInfinity;
        }

        if (curve.Length == 1)
        {
            closest = curve[0];
            return (p - closest).sqrMagnitude;
        }

        float best = float.PositiveInfinity;
        Vector3 point = Vector3.zero;
        for (int i = 0; i + 1 < curve.Length; i++)
        {
            float d = Point2SegmentSqrDistance(p, curve[i], curve[i + 1], ref point);
            if (d < best)
            {
                best = d;
                closest = point;
            }
        }
        return best;
    }

    // the least squared distance from any of the points to the curve, and the curve's point where it is reached
    public static float PointsSet2CurveSqrDistance(Vector3[] points, Vector3[] curve, ref Vector3 closestOnCurve)
    {
        float best = float.PositiveInfinity;
        Vector3 point = Vector3.zero;
        foreach (Vector3 p in points)
        {
            float d = Point2CurveSqrDistance(p, curve, ref point);
            if (d < best)
            {
                best = d;
                closestOnCurve = point;
            }
        }
        return best;
    }
}
