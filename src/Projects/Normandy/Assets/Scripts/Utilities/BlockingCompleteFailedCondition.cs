/*
 * Component base that reports whether a blocking is complete or has failed.
 */
using UnityEngine;

public abstract class BlockingCompleteFailedCondition : MonoBehaviour
{
	public abstract bool CompleteCondition { get; }

	public abstract bool FailedCondition { get; }
}
