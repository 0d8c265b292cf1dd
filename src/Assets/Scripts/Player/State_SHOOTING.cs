/*
 * Runs the player's firing state for hand-held weapons and picks one of three firing paths from
 * the current weapon. Automatic weapons either play one animation per shot, timed by a delay
 * countdown, or play a single looped shoot animation. Rocket launchers fire one rocket after a
 * delay, and other weapons fire one shot. Enter fires the first shot where the path allows it.
 * Tick runs the shared checks (level end, death, move, cover, reload, scope) before handing off to
 * the method for that path. The shot rhythm lives in _shotDelayTimer and _shotCounter, which can
 * arrive in a ShootingParam, and _isActive makes animation callbacks that arrive after Exit do
 * nothing.
 */
using UnityEngine;

namespace Normandy.Player
{
    class State_SHOOTING : PlayerState_ShootingCommon
    {
        /// <summary>
        /// Set by the completion callback of a single shot. The non-automatic and rocket paths wait
        /// for it before leaving the state or allowing the reload and scope checks.
        /// </summary>
        bool _singleShotFinished;
        /// <summary>
        /// Seconds left before the next shot may fire. The automatic and rocket paths reduce it by
        /// Time.deltaTime and reset it to ShotDelay() after each shot.
        /// </summary>
        float _shotDelayTimer;
        /// <summary>
        /// Counts shots fired in this state. For looped automatic weapons it instead holds the clip
        /// count taken at Enter, so a different live clip count means bullets have been spent.
        /// </summary>
        int _shotCounter;
        /// <summary>
        /// True between Enter and Exit. DoIdleAnimation checks it so that a late shot callback does
        /// not restart the idle animation after the state has been left.
        /// </summary>
        bool _isActive;
        /// <summary>
        /// Pose captured at Enter, which OnBulletCameraStarted forces to NORMAL. It is the pose
        /// handed on when changing to the idle, distort or bullet-camera states.
        /// </summary>
        EPose _curPose;

        public State_SHOOTING()
        {
        }

        public override void Enter()
        {
            GameMessenger.Subscribe(GameMessenger.Messages.BlockingComplete, this);
            GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraStarted, this);
            GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraDidntStart, this);

            // A ShootingParam carries the timer and counter across a re-entry. Without one, both
            // fields keep whatever values they held when this instance was last used.
            ShootingParam param = Param as ShootingParam;
            if (param != null)
            {
                _shotDelayTimer = param._shotDelayTimer;
                _shotCounter = param._shotCounter;
            }

            _curPose = Pose;

            GameMessenger.Send(GameMessenger.Messages.PlayerStartShooting, _shotDelayTimer);
            GameMessenger.Send(GameMessenger.Messages.FinishPeaceTime);

            if (PlayerWeaponRoot.CurrentWeaponBehaviour.IsAutomatic)
            {
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.IsLoopedAnimation == false)
                {
                    // Fires at once only if the carried delay has run out. For example,
                    // re-entering with 0.1 s left lets ShottingFromAutomaticWeapon count down the
                    // remainder first.
                    if (_shotDelayTimer <= 0.0f)
                    {
                        Beh._theModel.DoSingleShot(_curPose == EPose.SCOPE, PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType,
                            PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType,
                            PlayerWeaponRoot.CurrentWeaponBehaviour.RecoilAnimationType,
                            PlayerWeaponRoot.CurrentWeaponBehaviour.ShotDelay(), DoIdleAnimation);
                        _shotDelayTimer = PlayerWeaponRoot.CurrentWeaponBehaviour.ShotDelay();
                        _shotCounter++;
                    }
                }
                else
                {
                    // The counter is seeded with the bullets in the clip.
                    // ShottingFromAutomaticWeapon compares it with the live clip count to tell
                    // whether anything has been fired yet.
                    _shotCounter = (int)PlayerWeaponRoot.GetBulletsInClipCurWeapon();
                    Beh._theModel.StartShootLoop(PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType, _curPose == EPose.SCOPE,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.RecoilAnimationType);
                }
            }
            else
            {
                // No rocket is fired here; ShottingFromRocketLauncher fires it once the delay
                // counts down below zero.
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.ROCKET_LAUNCHER)
                {
                    GameMessenger.Send(GameMessenger.Messages.PlayerStartShooting, _shotDelayTimer);
                }
                else
                {
                    // The flag is cleared before the shot so that Tick waits for this shot's
                    // callback.
                    _singleShotFinished = false;
                    Beh._theModel.DoSingleShot(_curPose == EPose.SCOPE, PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.RecoilAnimationType,
                        delegate()
                        {
                            _singleShotFinished = true;
                        });
                    // Holds the shot animation almost still. OnBulletCameraDidntStart and Exit
                    // restore the normal speed.
                    Beh._theModel.SetCurrentAnimationSpeed(0.01f);
                }
            }

            _isActive = true;
        }

        public override void Tick()
        {
            // Touch aiming stops once the level has finished, but the model still turns to follow
            // the current aim.
            bool isLevelFinishedNow = CommonCheck_LevelFinished();
            if (isLevelFinishedNow == false) ProcessAimingWithTouch();
            UpdateModelLookByAiming();

            // Refreshed every tick; both automatic paths stop firing while it is set.
            Beh.FriendlyFire = Beh.IsAimingFriend();

            if (isLevelFinishedNow)
            {
                ChangeStateToIdle(EPose.NORMAL);
                return;
            }
            else
            {
                if (CommonCheck_Death()) return;
            }

            // Each check returns true after it has requested a state change, and Tick returns at
            // once so later checks do not act on a state that is being left.
            if (CommonCheck_Move()) return;
            if (CommonCheck_Cover()) return;

            // Switches to the bullet-camera state whenever the camera root carries an
            // SMGBulletCamera component.
            if (SingletonMonoBehaviour<CameraRoot>.Exists && SingletonMonoBehaviour<CameraRoot>.Instance.gameObject.GetComponent<SMGBulletCamera>() != null)
            {
                Beh.ChangeState<State_SMGBulletCamera>(_curPose);
            }

            if (PlayerWeaponRoot.CurrentWeaponBehaviour.IsAutomatic)
            {
                if (CommonCheck_ReloadAndAmmo()) return;
                // The current timer and counter are passed to the scope check so that, if it
                // re-enters this state, Enter can restore them.
                if (this.CommonCheck_Scope<State_SHOOTING>(new ShootingParam(_shotDelayTimer, _shotCounter))) return;
            }
            else
            {
                // Non-automatic weapons cannot reload or toggle scope in the middle of a shot;
                // both checks wait until the shot animation reports completion.
                if (_singleShotFinished && CommonCheck_ReloadAndAmmo()) return;
                if (_singleShotFinished && this.CommonCheck_Scope<State_SHOOTING>(new ShootingParam(_shotDelayTimer, _shotCounter))) return;
            }

            if (PlayerWeaponRoot.CurrentWeaponBehaviour.IsAutomatic)
            {
                ShottingFromAutomaticWeapon();
            }
            else
            {
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.ROCKET_LAUNCHER)
                {
                    ShottingFromRocketLauncher();
                }
                else
                {
                    ShottingFromNotAutomaticWeapon();
                }
            }
        }

        /// <summary>
        /// Fires the rocket once the delay countdown passes zero, then waits for the shot animation
        /// to finish before returning to idle.
        /// </summary>
        void ShottingFromRocketLauncher()
        {
            if (_singleShotFinished)
            {
                ChangeStateToIdle(_curPose);
            }
            else
            {
                // Keeps the value from before this tick's decrement. For example, 0.01 s minus a
                // 0.016 s frame gives -0.006, so the zero-delay PlayerStartShooting is sent, while
                // a timer that was already negative skips it.
                float shotDelay = _shotDelayTimer;
                _shotDelayTimer -= Time.deltaTime;
                // The counter condition allows only one rocket while nothing has been counted yet.
                if (_shotDelayTimer < 0.0f && _shotCounter <= 0)
                {
                    if (shotDelay >= 0)
                    {
                        GameMessenger.Send(GameMessenger.Messages.PlayerStartShooting, 0);
                    }
                    _shotDelayTimer = PlayerWeaponRoot.CurrentWeaponBehaviour.ShotDelay();
                    Beh._theModel.DoSingleShot(false, PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType,
                        PlayerWeaponRoot.CurrentWeaponBehaviour.RecoilAnimationType, _shotDelayTimer,
                        delegate()
                        {
                            _singleShotFinished = true;
                        });
                    _shotCounter++;

                    // PlayerEndShooting is sent right after the launch; Exit skips this message
                    // for rocket launchers.
                    GameMessenger.Send(GameMessenger.Messages.PlayerEndShooting);
                }
            }
        }

        /// <summary>
        /// Once the shot animation completes, weapons with HasDistort move on to State_DISTORT and
        /// all others return to idle in the captured pose.
        /// </summary>
        void ShottingFromNotAutomaticWeapon()
        {
            if (_singleShotFinished)
            {
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.HasDistort)
                {
                    Beh.ChangeState<State_DISTORT>(_curPose);
                }
                else
                {
                    ChangeStateToIdle(_curPose);
                }
            }
        }

        void ShottingFromAutomaticWeapon()
        {
            // A looped weapon stops when aiming at a friend, or when bullets have been spent and
            // the fire button is no longer held.
            if (PlayerWeaponRoot.CurrentWeaponBehaviour.IsLoopedAnimation)
            {
                if (Beh.FriendlyFire || (_shotCounter != (int)PlayerWeaponRoot.GetBulletsInClipCurWeapon()) && !GameInput.GetButtonPressed(GameInput.Buttons.Fire))
                {
                    ChangeStateToIdle(_curPose);
                }

                // When NeedFinishSooting is set, the model is switched back to the idle animation
                // for the grip.
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.NeedFinishSooting)
                {
                    Beh._theModel.StartIdle(PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType);
                }
            }
            else
            {
                // Per-shot weapons fire once the delay has run out; Tesla weapons skip the delay
                // and are evaluated every tick.
                if (_shotDelayTimer <= 0.0f || PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.TESLA)
                {
                    // Stops on friendly fire, or on button release once a shot has been counted.
                    // The counter term lets the first shot land even from a brief tap, while Tesla
                    // stops as soon as the button is not held.
                    if (Beh.FriendlyFire || ((_shotCounter > 0 || PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.TESLA) && !GameInput.GetButtonPressed(GameInput.Buttons.Fire)))
                    {
                        ChangeStateToIdle(_curPose);
                    }
                    else
                    {
                        Beh._theModel.DoSingleShot(_curPose == EPose.SCOPE, PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType,
                            PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType,
                            PlayerWeaponRoot.CurrentWeaponBehaviour.RecoilAnimationType,
                            PlayerWeaponRoot.CurrentWeaponBehaviour.ShotDelay(), DoIdleAnimation);
                        _shotCounter++;
                        _shotDelayTimer = PlayerWeaponRoot.CurrentWeaponBehaviour.ShotDelay();
                    }
                }
                // Counts down every tick, including the tick of a shot. For example, a 0.1 s delay
                // at 0.02 s frames is used up after about five ticks.
                _shotDelayTimer -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Completion callback for automatic per-shot animations. It returns the model to idle for
        /// the grip unless the state has already been exited.
        /// </summary>
        void DoIdleAnimation()
        {
            if (_isActive == false) return;
            Beh._theModel.StartIdle(PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType);
        }

        /// <summary>
        /// A completed block ends shooting and returns to idle in the normal pose.
        /// </summary>
        public void OnBlockingComplete()
        {
            ChangeStateToIdle(EPose.NORMAL);
        }

        /// <summary>
        /// Forces the pose to normal and turns off the scope. Except for rocket launchers, it also
        /// holds the shot animation at near-zero speed.
        /// </summary>
        public void OnBulletCameraStarted()
        {
            _curPose = EPose.NORMAL;
            if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType != WeaponType.ROCKET_LAUNCHER)
            {
                Beh._theModel.SetCurrentAnimationSpeed(0.01f);
            }
            Beh.EnableScope(false);
        }

        /// <summary>
        /// Restores the animation speed so that a shot frozen in Enter can finish and fire its
        /// callback.
        /// </summary>
        public void OnBulletCameraDidntStart()
        {
            Beh._theModel.ResetCurrentAnimationSpeed();
        }
        
        /// <summary>
        /// Leaves the model idle for the pose (scope idle when scoped) unless the weapon is a tank.
        /// It also sends PlayerEndShooting for every weapon except the rocket launcher, which
        /// already sent it when firing.
        /// </summary>
        public override void Exit()
        {
            Beh._theModel.ResetCurrentAnimationSpeed();
            if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType != WeaponType.TANK)
            {
                if (_curPose != EPose.SCOPE)
                {
                    Beh._theModel.StartIdle(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, CoverTypeForCurrentPose);
                }
                else
                {
                    Beh._theModel.StartScopeIdle(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType);
                }
            }

            if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType != WeaponType.ROCKET_LAUNCHER)
            {
                GameMessenger.Send(GameMessenger.Messages.PlayerEndShooting);
            }

            GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraDidntStart, this);
            GameMessenger.Unsubscribe(GameMessenger.Messages.BlockingComplete, this);
            GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraStarted, this);

            // From here on, DoIdleAnimation ignores any pending shot callbacks.
            _isActive = false;
        }

        public override bool ReadyToChanngeCover
        {
            get { return true; }
        }
    }
}
