/*
 * Viewer type carrying a move state's settings object.
 */
using UnityEngine;

namespace Normandy.AITank
{
	public class AIState_MoveViewer : IViewer
	{
		public AIState_MoveInfo Info;
	}
}
