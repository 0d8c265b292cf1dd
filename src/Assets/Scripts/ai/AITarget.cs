/*
 * Aim target whose point comes from a delegate, offset by a dispersion vector.
 */
using System;
using UnityEngine;

public class AITarget
{
	public Func<TargetInfo> pointToAimDelegate;
	public Vector3 PointToAim { get { return pointToAimDelegate.Invoke().point + dispersion; } }
	public Vector3 dispersion;

	public bool player;
}
