/*
 * Holds the player after death at a stationary gun. Enter sends PlayerFallen, while Tick and Exit
 * do nothing.
 */
namespace Normandy.Player
{
    class State_STATIONARY_DEATH : PlayerState_StationaryCommon
    {
        public State_STATIONARY_DEATH()
        {

        }

        public override void Enter()
        {
            GameMessenger.Send(GameMessenger.Messages.PlayerFallen);
        }

        public override void Tick()
        {
            
        }

        public override void Exit()
        {
            
        }

        public override bool ReadyToChanngeCover
        {
            get { return false; }
        }
    }
}
