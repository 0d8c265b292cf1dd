/*
 * Transition condition that fires once any spawned tank in the current blocking's hivemind is no
 * longer among its living tanks, checked only while the state has a context with a tank behaviour.
 */
using System;
using UnityEngine;

namespace Normandy.AITank
{
    public class AICondition_AnyTankDead : AICondition_Base
    {
        public AICondition_AnyTankDead()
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

            // Example: 3 tanks spawned and 2 living gives 2 < 3, so the transition to _targetState
            // is taken.
            if (LevelRoot.CurrentBlocking.Hivemind.AllLivingTanks.Count < LevelRoot.CurrentBlocking.Hivemind.AllSpawnedTanksCount)
            {
                newState = _targetState;
                return true;
            }
            return false;
        }

        public override string GetDebugName()
        {
            return "Other Tank\n Dead";
        }
    }
}
