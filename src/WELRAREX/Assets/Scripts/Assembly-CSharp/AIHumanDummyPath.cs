/*
 * Serializable record that pairs a design dummy with a navmesh path and the distance, length and
 * depth values measured for it.
 */
using System;
using UnityEngine;

[Serializable]
public class AIHumanDummyPath
{
	public DesignDummy dummy;

	public NavMeshPath Path;

	public float Distance;

	public float PathLength;

	public float MinDepthFromVP;

	public float StartDepthFromVP;

	public float EndDepthFromVP;

	public Vector3 PointClosestToVP;
}
