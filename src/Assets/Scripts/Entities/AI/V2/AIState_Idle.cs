/*
 * Idle state: on entry it stops the tracks and calls DoIdle, then reports the state finished after
 * a configurable TimeOut, 3 seconds by default, which lets AICondition_Finished move on.
 */
using Normandy.AITank;
using System;
using UnityEngine;

namespace Normandy.AITank
{
    [Serializable]
    public class AIState_IdleInfo
    {
        public float TimeOut=3f;
    }

    [Serializable]
    public class AIState_IdleViewer : IViewer
    {
        public  AIState_IdleInfo Info;
    }

    //states have only logick
    public class AIState_Idle : AIState_Base
    {
        public AIState_IdleInfo _info = new AIState_IdleInfo();

        public AIState_Idle()
        { }


        public override IViewer GetViewer()
        {
            AIState_IdleViewer viewer = ScriptableObject.CreateInstance(typeof(AIState_IdleViewer)) as AIState_IdleViewer;
            viewer.Info = _info;
            return viewer;
        }

        #region IAIState

        public override void Enter()
        {
            Beh.Model.SetTrackSpeed(0, 0);
            Beh.Model.DoIdle();
            // Restarting the timer here gives each entry the full wait.
            timeOut = 0;
        }

        private float timeOut = 0f;
        public override void Tick()
        {
            // Time does not advance while the tank is dead or has no behaviour.
            if (Beh == null || !Beh.IsAlive)
                return;
            timeOut += Time.deltaTime;
            if (_info.TimeOut > timeOut)
            {
                return;
            }
            // Called on every tick after the delay; the flag stays set until
            // AIStateMachine.ChangeState clears it, so with TimeOut 3 the Finished condition can
            // fire about 3 seconds after entry.
            Beh.StateFinished();
        }

        public override void Exit()
        {
           
        }

        #endregion

        public override string GetDebugName()
        {
            return "Idle";
        }
    }
}
