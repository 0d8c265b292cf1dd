/*
 * Park state: on entry it moves the tank far above the level and hides it; on exit it shows it
 * again without restoring its position.
 */
using Normandy.AITank;
using UnityEngine;


namespace Normandy.AITank
{   
    public class AIState_Park : AIState_Base
    {

        public AIState_Park()
        { }

        #region IAIState

        public override void Enter()
        {
            if (Beh == null) return;

            // The x offset is (hash % 100) * 0.5, so between -49.5 and 49.5 units; a hash of 1234
            // gives 17 units right of a point 1000 units up.
            Vector3 position = 1000 * Vector3.up +( GetHashCode()%100) * 0.5f * Vector3.right;

            Beh.transform.position = position;
            Beh.SetVisible(false);
        }

        public override void Tick()
        {
        }

        public override void Exit()
        {
            if (Beh == null) return;
            Beh.SetVisible(true);
        }

        #endregion

        public override string GetDebugName()
        {
            return "Park";
        }
    }
}
