/*
 * Pass-through stationary state: its first Tick switches to stationary idle in the same pose, and
 * leaving it sends PlayerFinishedRevive through GameMessenger.
 */
using UnityEngine;

namespace Normandy.Player
{
    class State_STATIONARY_REVIVE : PlayerState_StationaryCommon
    {
        public State_STATIONARY_REVIVE()
            : base()
        {
        }

        public override void Enter()
        {

        }

        public override void Tick()
        {
            Beh.ChangeState<State_STATIONARY_IDLE>(Pose);
        }

        public override void Exit()
        {
            GameMessenger.Send(GameMessenger.Messages.PlayerFinishedRevive);
        }

        public override bool ReadyToChanngeCover
        {
            get { return false; }
        }
    }
}
