/*
 * State with empty hooks: a tank here does nothing each tick until one of the state's conditions
 * moves it on.
 */
using Normandy.AITank;

namespace Normandy.AITank
{
    //no logick
    public class AIState_Prespawn : AIState_Base
    {

        public AIState_Prespawn()
        { }

        #region IAIState

        public override void Enter()
        {
           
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
            return "Prespawn";
        }
    }
}
