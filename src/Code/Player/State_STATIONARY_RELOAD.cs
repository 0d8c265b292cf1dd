/*
 * Reloads the stationary gun over the weapon's ReloadTime while the player can still turn it, then
 * returns to State_STATIONARY_IDLE.
 */
namespace Normandy.Player
{
    class State_STATIONARY_RELOAD : PlayerState_StationaryCommon
    {
        private float _reloadtime;

        public State_STATIONARY_RELOAD()
        {
            
        }

        public override void Enter()
        {
            Beh.CurrentVP.PlacedStationaryGun.StartReload();
            GameMessenger.Send(GameMessenger.Messages.PlayerStartReloadWeapon);

            _reloadtime = PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime;
        }

        public override void Tick()
        {
            Beh.CurrentVP.PlacedStationaryGun.MoveGun(GameInput.TouchDelta);

            // For example, a 2 s reload at 0.02 s frames reaches zero after about 100 ticks.
            _reloadtime -= UnityEngine.Time.deltaTime;

            if (_reloadtime <= 0.0f)
            {
                Beh.ChangeState<State_STATIONARY_IDLE>(Pose);
            }

            if (StationaryCheck_ChangeVantagePoint()) return;
        }

        public override void Exit()
        {
            // Completion is always reported as true, even when a vantage-point change ends the
            // reload early.
            GameMessenger.Send(GameMessenger.Messages.PlayerCompleteReloadWeapon, true);
        }

        public override bool ReadyToChanngeCover
        {
            get { return false; }
        }
    }
}
