/*
 * FieldModification holds three serializable strings. PathHelper finds the nearest point on a
 * polyline and adds up the corner-to-corner lengths of a NavMeshPath.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class FieldModification
{
	public string field;
	public string component;
	public string value;
}

public static class PathHelper
{
	/// <summary>
	/// Checks each segment and keeps the one with the smallest squared distance; index is that
	/// segment's first point. A path with fewer than two points returns Vector3.zero and index 0.
	/// </summary>
	public static Vector3 FindNearestPointOnPath(List<Vector3> path, Vector3 point, out int index)
	{
		Vector3 nearestPoint	= Vector3.zero;
		
		float minSquareDistance	= float.MaxValue;
		index					= 0;

		for (int i = 0; i < path.Count - 1; i++)
		{
			bool isInside;
			var cur		= Util.DistanceToSegment(point, path[i], path[i + 1], out isInside);
			
			if (cur.sqrMagnitude < minSquareDistance)
			{
            	// cur is subtracted from point, so it is taken as the offset from the nearest
            	// point on the segment to point.
            	nearestPoint	= point - cur;
            	index			= i;
				minSquareDistance = cur.sqrMagnitude;
			}
		}

		return nearestPoint;
	}
	
	public static float GetPathLength(UnityEngine.NavMeshPath path)
	{
		return GetPathLength(path, 0);
	}
	
	/// <summary>
	/// For corners (0,0,0), (3,0,0), (3,4,0) this returns 3 + 4 = 7, or 4 when startIndex is 1.
	/// </summary>
	public static float GetPathLength(UnityEngine.NavMeshPath path, int startIndex)
	{
		float ret = 0;
		
		for (int i = startIndex; i < path.corners.Length - 1; i++)
		{
			ret += (path.corners[i + 1] - path.corners[i]).magnitude;
		}
		
		return ret;
	}
}
