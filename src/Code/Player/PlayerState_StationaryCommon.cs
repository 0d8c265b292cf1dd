/*
 * Shared base for the player's stationary-gun states. It holds touch aiming and the checks that
 * move between death, reload, firing and neighbouring vantage points. Each check returns true
 * after requesting a state change so that the calling Tick can stop. Leaving the gun goes through
 * EndStationary, which shows the player model again, restores the current weapon and announces the
 * exit.
 */
using UnityEngine;

namespace Normandy.Player
{
    abstract class PlayerState_StationaryCommon : PlayerState_Common
    {
        /// <summary>
        /// Read by State_STATIONARY_IDLE.Exit to decide whether to move the player back off the
        /// gun. It is set to true whenever a vantage-point change leaves the gun.
        /// </summary>
        protected bool _endStationary = true;

        protected PlayerState_StationaryCommon()
        { }

        protected void ProcessAimingWithTouch()
        {
            Vector3 look = GameInput.TouchDelta;
            if (look != Vector3.zero)
            {
                // Touch movement is scaled by sensitivity and 0.005, and vertical is negated. For
                // example, a 20-unit horizontal drag at sensitivity 1 turns by 0.1, or by 0.05 in
                // scope because the halving below applies.
                float horizontal = look.x * Beh.Params.AimingParameters.SensivityHorizontal * 0.005f;
                float vertical = -look.y * Beh.Params.AimingParameters.SensivityVertical * 0.005f;

                if (Pose == EPose.SCOPE)
                {
                    horizontal /= 2.0f;
                    vertical /= 2.0f;
                }

                Beh.ChangeLookingTransformRotation(horizontal, vertical);
            }
        }

        protected bool CommonCheck_Death()
        {
            if (PlayerRoot.IsAlive == false)
            {
                Beh.ChangeState<State_STATIONARY_DEATH>(Pose, null, true);
                return true;
            }

            return false;
        }

        protected bool CommonCheck_ReloadAndAmmo()
        {
            // A weapon without a clip has no ammo to manage, so this check never triggers a reload
            // for it.
            if (PlayerWeaponRoot.CurrentWeaponBehaviour == null || PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponData.WeaponClip == null)
                return false;

            // Reloads when the player asks and the clip is not full, or automatically once the
            // clip is empty.
            if (((GameInput.GetButtonDown(GameInput.Buttons.Reload) && !PlayerWeaponRoot.IsClipFullCurWeapon()) || PlayerWeaponRoot.IsClipEmptyCurWeapon()))
            {
                Beh.ChangeState<State_STATIONARY_RELOAD>(Pose);
                return true;
            }

            return false;
        }

        protected bool CommonCheck_OpenFire()
        {
            // Starts firing only while Fire is held and the aim is not on a friend.
            if (!Beh.FriendlyFire && GameInput.GetButtonPressed(GameInput.Buttons.Fire))
            {
                Beh.ChangeState<State_STATIONARY_SHOOTING>(Pose);
                return true;
            }
            return false;
        }

        protected bool StationaryCheck_ChangeVantagePoint()
        {
            // Left is checked before Right, so Left wins when both are pressed on one frame. The
            // bool in ChangeVPParam is true for left and false for right, and a scoped pose is
            // dropped to normal for the move.
            if (GameInput.GetButtonDown(GameInput.Buttons.Left) && Beh.CurrentVP.LeftVantagePoint != null)
            {
                _endStationary = true;
                EndStationary();
                if (Pose == EPose.SCOPE)
                {
                    Beh.ChangeState<State_CHANGE_VP>(EPose.NORMAL, new ChangeVPParam(EChangeVPExitType.IDLE, true));
                }
                else
                {
                    Beh.ChangeState<State_CHANGE_VP>(Pose, new ChangeVPParam(EChangeVPExitType.IDLE, true));
                }

                return true;
            }
            if (GameInput.GetButtonDown(GameInput.Buttons.Right) && Beh.CurrentVP.RightVantagePoint != null)
            {
                _endStationary = true;
                EndStationary();
                if (Pose == EPose.SCOPE)
                {
                    Beh.ChangeState<State_CHANGE_VP>(EPose.NORMAL, new ChangeVPParam(EChangeVPExitType.IDLE, false));
                }
                else
                {
                    Beh.ChangeState<State_CHANGE_VP>(Pose, new ChangeVPParam(EChangeVPExitType.IDLE, false));
                }
                return true;
            }

            return false;
        }

        protected void EndStationary()
        {
            if (Beh._theModel != null)
            {
                Utils.SetVisibilityForGameObject(Beh._theModel.gameObject, true);
            }
            SingletonMonoBehaviour<PlayerWeaponRoot>.Instance.SetCurrentWeapon();

            GameMessenger.Send(GameMessenger.Messages.PlayerLeaveStationary);
        }

        public override bool IsPlayerAvoidingFight
        {
            get { return true; }
        }
    }
}
