/*
 * Test component that starts the AIHumanBehaviour on this object in a patrol loop. It follows the
 * trajectory's points when one is set, otherwise pathLength points chosen as most free from a
 * Blocking found in the scene.
 */
using Normandy.AIHuman;
using System.Collections.Generic;
using UnityEngine;

public class AIHumanStateTest : MonoBehaviour
{
	private AIHumanState_PatrolLoop patrolState;

	public Trajectory trajectory;

	public int pathLength = 3;

	private void Start()
	{
		GetComponent<AIHumanBehaviour>().OnTest();
		// A Blocking must exist in the scene even when a trajectory is assigned.
		BlockingPointsController patrolController = Object.FindObjectOfType<Blocking>().PointsController;
		patrolState = new AIHumanState_PatrolLoop((!(trajectory != null)) ? BlockingPointsController.CalculateMostFreePatrolPoints(pathLength, patrolController.PatrolPoints.ToArray()) : new List<Vector3>(trajectory.Points));
		GetComponent<AIHumanBehaviour>().StateMachine.ChangeState(patrolState);
	}

	protected virtual void OnDrawGizmos()
	{
		Gizmos.DrawSphere(base.transform.position, 0.3f);
	}
}
