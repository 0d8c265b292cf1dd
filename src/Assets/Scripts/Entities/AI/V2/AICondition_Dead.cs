/*
 * Transition condition that fires as soon as the state's tank behaviour reports it is no longer
 * alive; with no context or behaviour it returns false and no transition.
 */
using UnityEngine;

namespace Normandy.AITank
{
    public class AICondition_Dead : AICondition_Base
    {
        public AICondition_Dead()
        { }

        public override bool Processed(IAIState state, out IAIState newState)
        {
            newState = null;
            IContext context = state.GetContext();
            if (context == null)
                return false;

            AIBehaviour behaviour = context.GetAITankBehaviour();
            if (behaviour == null)
                return false;

            // Checked from AIStateMachine.Process before the current state ticks, so a dead tank
            // leaves its state on that same call.
            if (!behaviour.IsAlive)
            {
                newState = _targetState;
                return true;
            }
            return false;
        }

        public override string GetDebugName()
        {
            return "Dead";
        }
    }
}
