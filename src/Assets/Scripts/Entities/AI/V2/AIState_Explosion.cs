/*
 * Explosion state with a serializable TimeOut setting: on entry it halts the tank and calls
 * DoIdle, then after TimeOut seconds it hits the tank for its full current health, credited to the
 * player.
 */
using Normandy.AITank;
using System;
using UnityEngine;

namespace Normandy.AITank
{
    [Serializable]
    public class AIState_ExplosionInfo
    {
        public float TimeOut;
    }

    public class AIState_ExplosionViewer : IViewer
    {
        public AIState_ExplosionInfo Info;
    }
    public class AIState_Explosion:AIState_Base
    {
        /// <summary>
        /// Shared by reference with any viewer from GetViewer, so changes made there apply here.
        /// </summary>
        public AIState_ExplosionInfo _info = new AIState_ExplosionInfo() ;

        public AIState_Explosion()
        { }

        public override IViewer GetViewer()
        {
            AIState_ExplosionViewer viewer = ScriptableObject.CreateInstance(typeof(AIState_ExplosionViewer)) as AIState_ExplosionViewer;
            viewer.Info = _info;
            return viewer;
        }

        #region IAIState

        public override void Enter()
        {
            if (Beh == null) return;
            Beh.Model.SetTrackSpeed(0f, 0f);
            Beh.Model.DoIdle();
            // Restarting the timer on Enter gives every entry into the state the full delay.
            timeOut = 0;
        }
        private float timeOut = 0f;
        public override void Tick()
        {
            if (Beh == null) return;
            timeOut += Time.deltaTime;
            // Example: TimeOut 2 at 60 frames per second waits about 120 ticks; TimeOut 0 hits on
            // the first tick.
            if (_info.TimeOut > timeOut)
            {
                return;
            }

            HitDescriptor hitDescriptor = new HitDescriptor();
            hitDescriptor.damage = Beh.Health;
            hitDescriptor.projectileOwner = WeaponOwner.Player;
            // Runs on every tick after the delay until a condition, such as Dead, moves the tank
            // out of this state.
            Beh.OnHit(hitDescriptor);
            
        }

        public override void Exit()
        {
            
        }

        #endregion

        public override string GetDebugName()
        {
            return "Explosion";
        }
    }
}
