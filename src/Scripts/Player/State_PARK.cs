namespace Normandy.Player
{
    /// <summary>
    /// The player parked: the behaviour is off (between missions, after a reset); nothing happens, no hit counts.
    /// </summary>
    class State_PARK : PlayerState
    {
        public State_PARK()
        {
        }

        public override void Enter()
        {
            Beh.ResetModelLookDirection();
            Beh.FriendlyFire = false;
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
