/*
 * Declares a transition test for states: Processed takes a state and returns a bool along with an
 * out newState, and a target state can be stored and read back.
 */
using UnityEngine;

namespace Normandy.AITank
{
    public interface IAICondition
    {
		string GetDebugName();
		int GetID();
		bool Processed(IAIState state, out IAIState newState);
		void SetTargetState(IAIState newState);
        IAIState GetTargetState();
		IViewer GetViewer();
    }
}
