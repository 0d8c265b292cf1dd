/*
 * Terminal state for a dead tank: on entry it sets both track speeds to zero, then does nothing
 * each tick and stays unless one of its conditions fires.
 */
using Normandy.AITank;
using UnityEngine;

namespace Normandy.AITank
{
    //states have only logick
    public class AIState_Death : AIState_Base
    {
        public AIState_Death()
        { }

        #region IAIState

        public override void Enter()
        {
            if (Beh == null) return;
            Beh.Model.SetTrackSpeed(0f, 0f);
        }

        public override void Tick()
        {
        }

        public override void Exit()
        {
            
        }

        #endregion

        public override string GetDebugName()
        {
            return "Death";
        }
    }
}
