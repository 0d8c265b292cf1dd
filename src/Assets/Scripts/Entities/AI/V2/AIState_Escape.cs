/*
 * Escape state: on entry it stops the tracks, and on its first tick it marks the behaviour as
 * escaped and calls OnPark.
 */
using Normandy.AITank;
using UnityEngine;

namespace Normandy.AITank
{
    public class AIState_Escape:AIState_Base
    {
        public AIState_Escape()
        { }

        private bool _sendedEscaped;

        #region IAIState

        public override void Enter()
        {
            if (Beh == null) return;
            Beh.Model.SetTrackSpeed(0f, 0f);
            _sendedEscaped = false;
        }

        public override void Tick()
        {
            if (Beh == null) return;
            if (_sendedEscaped)
                return;
            
            // The flag makes the escape report happen once per entry; Enter clears it so
            // re-entering the state reports again.
            _sendedEscaped = true;    
            Beh.Escaped = true;
            Beh.OnPark();
            
        }

        public override void Exit()
        {
            
        }

        #endregion

        public override string GetDebugName()
        {
            return "Escape";
        }
    }
}
