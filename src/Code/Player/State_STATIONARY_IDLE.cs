/*
 * Mounts the player on the vantage point's stationary gun and idles there. Touch input turns the
 * gun until a check moves the player to death, another vantage point, reload or firing.
 */
namespace Normandy.Player
{
    class State_STATIONARY_IDLE : PlayerState_StationaryCommon
    {
        /// <summary>
        /// Player position before moving onto the gun, restored in Exit.
        /// </summary>
        UnityEngine.Vector3 _lastPosition;
        /// <summary>
        /// Makes only the first entry record a position, so re-entering from reload or shooting
        /// does not overwrite _lastPosition with the gun's position.
        /// </summary>
        bool _start;

        public State_STATIONARY_IDLE()
        {

        }

        public override void Enter()
        {
            // With no vantage point or no placed gun, Enter does nothing.
            if (Beh.CurrentVP == null || Beh.CurrentVP.PlacedStationaryGun == null)
            {
                return;
            }

            GameStatistic.AddValue("tut_enter_stationary", 1);
            // The gun is installed only if it is not already current, so returning from reload or
            // shooting skips hiding the model, rebinding the camera and refilling the clip.
            if (PlayerWeaponRoot.CurrentWeaponBehaviour != Beh.CurrentVP.PlacedStationaryGun)
            {
                Utils.SetVisibilityForGameObject(Beh._theModel.gameObject, false);

                SingletonMonoBehaviour<PlayerWeaponRoot>.Instance.InstallWeapon(Beh.CurrentVP.PlacedStationaryGun);
                GameMessenger.Send(GameMessenger.Messages.PlayerEnterStationary);

                Beh.BindCamera(Beh.CurrentVP.PlacedStationaryGun.BindingCamera);

                if (PlayerWeaponRoot.CurrentWeaponBehaviour != null)
                {
                    // The clip is refilled on each fresh mount.
                    PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.WeaponClip.Reload();
                }
            }

            if (_start == false)
            {
                _lastPosition = Beh.transform.position;
                Beh.transform.position = Beh.CurrentVP.PlacedStationaryGun.transform.position;
                _start = true;
            }
        }

        public override void Tick()
        {
            Beh.CurrentVP.PlacedStationaryGun.MoveGun(GameInput.TouchDelta);
            Beh.FriendlyFire = Beh.IsAimingFriend();

            if (CommonCheck_Death()) return;
            if (StationaryCheck_ChangeVantagePoint()) return;
            if (CommonCheck_ReloadAndAmmo()) return;
            if (CommonCheck_OpenFire()) return;

        }

        public override void Exit()
        {
            // When set, the player moves back to the saved position and _start is cleared, so the
            // next mount records a fresh position.
            if (_endStationary)
            {
                Beh.transform.position = _lastPosition;
                _lastPosition = UnityEngine.Vector3.zero;
                _start = false;
            }
        }

        public override bool ReadyToChanngeCover
        {
            get { return false; }
        }
    }
}
