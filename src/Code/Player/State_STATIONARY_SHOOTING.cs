/*
 * Keeps the stationary gun firing while Fire is held and no friend is targeted, turning it with
 * touch input. Enter and Exit send PlayerStartShooting and PlayerEndShooting around the burst.
 */
namespace Normandy.Player
{
    class State_STATIONARY_SHOOTING : PlayerState_StationaryCommon
    {
        public State_STATIONARY_SHOOTING()
        {
            
        }

        public override void Enter()
        {
            GameMessenger.Send(GameMessenger.Messages.PlayerStartShooting, 0);
        }

        public override void Tick()
        {
            Beh.CurrentVP.PlacedStationaryGun.MoveGun(GameInput.TouchDelta);
            Beh.FriendlyFire = Beh.IsAimingFriend();

            if (CommonCheck_Death()) return;
            // The reload check runs first, so an empty clip leads to reload rather than to idle.
            if (CommonCheck_ReloadAndAmmo()) return;
            if (Beh.FriendlyFire || !GameInput.GetButtonPressed(GameInput.Buttons.Fire))
            {
                Beh.ChangeState<State_STATIONARY_IDLE>(Pose);
            }
        }

        public override void Exit()
        {
            GameMessenger.Send(GameMessenger.Messages.PlayerEndShooting);
        }
        public override bool ReadyToChanngeCover
        {
            get { return false; }
        }
    }
}
