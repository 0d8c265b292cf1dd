/*
 * Holds a warning's kind and world position, with an expiry set once to Time.time plus the given
 * duration.
 */
using UnityEngine;

public class EnemyWarningPointInfo
{
	public EEnemyWarningPointKind kind;

	public Vector3 worldPos;

	public float untilTime;

	public EnemyWarningPointInfo(EEnemyWarningPointKind kind, Vector3 worldPos, float duration)
	{
		this.kind = kind;
		this.worldPos = worldPos;
		this.untilTime = Time.time + duration;
	}
}
