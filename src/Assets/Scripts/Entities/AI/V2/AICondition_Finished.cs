/*
 * Serializable info and viewer types plus a condition that fires once the tank behaviour has
 * flagged its current state as finished while the tank is still alive.
 */
using System;
using UnityEngine;

namespace Normandy.AITank
{
    [Serializable]
    public class AICondition_FinishedInfo
    {
        public ConstructionTankType constructionTankType;
    }

    public class AICondition_FinishedViewer : IViewer
    {
        public AICondition_FinishedInfo Info;
    }

    public class AICondition_Finished : AICondition_Base
    {
        public AICondition_Finished()
        { }

        public override bool Processed(IAIState state, out IAIState newState)
        {
            newState = null;
            IContext context = state.GetContext();
            if (context == null)
                return false;

            AITankBehaviour behaviour = context.GetAITankBehaviour();
            if (behaviour == null)
                return false;

            // States such as AIState_Idle set the flag through StateFinished and
            // AIStateMachine.ChangeState clears it, so this fires only after the state entered has
            // itself finished.
            if (!behaviour.IsStateFinished() || !behaviour.IsAlive)
                return false;

            newState = _targetState;
            return true;
        }

        public override string GetDebugName()
        {
            return "Finished";
        }
    }
}
