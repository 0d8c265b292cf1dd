/*
 * Value struct for a target: a not-ready flag, a point and health.
 */
using UnityEngine;

public struct TargetInfo
{
	public bool notReady;
	public Vector3 point;
	public float health;
}
