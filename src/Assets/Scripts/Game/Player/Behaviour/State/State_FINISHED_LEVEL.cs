/*
 * Player state for the end of a level. Enter plays the mission-complete or mission-fail announcer
 * and starts the matching model animation. It moves the camera onto an animated dummy whose clip
 * is picked by weapon, and pins the field of view at 45. The model's win and lose calls take a
 * callback that starts a looping animation, and _isActive (set in Enter, cleared in Exit) turns
 * those callbacks into no-ops once the state has been left. For machine-gun weapons, Tick fakes
 * shots at the times listed in Params.WinAnimationMuzzleFlashes.
 */
using UnityEngine;

namespace Normandy.Player
{
    class State_FINISHED_LEVEL : PlayerState_ShootingCommon
    {
        /// <summary>
        /// True only between Enter and Exit; checked by the delayed animation callbacks.
        /// </summary>
        bool _isActive = false;
        /// <summary>
        /// Index into SeconsAfterStart of the last muzzle flash fired; -1 means none yet.
        /// </summary>
        int _lastFiredMuzzleFlashIdx;
        /// <summary>
        /// Seconds accumulated by Tick, compared against the muzzle flash schedule.
        /// </summary>
        float _winAnimationTimeline;

        public State_FINISHED_LEVEL()
            : base()
        {
        }

        public override void Enter()
        {
            _isActive = true;
            MainSingleton.SoundManager.PauseMusic(2.0f);
            if (WinLoseConditionChecker.IsLevelWin)
            {
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ANNOUNCER_MISSION_COMPLETE);

                // Flamethrower and tesla use dedicated win animations with empty callbacks, so no
                // win loop follows them; every other weapon passes its grip type and
                // DoWinAnimation.
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.FLAMETHROWER)
                {
                    Beh._theModel.DoFlamethrowerWin(delegate { });
                }else if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.TESLA)
                {
                    Beh._theModel.DoTeslaWin(delegate { });
                }
                else
                {
                    Beh._theModel.DoWin(
                        PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType,
                        DoWinAnimation);
                }
            }
            else
            {
                MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ANNOUNCER_MISSION_FAIL);
                Beh._theModel.DoLose(DoLoseAnimation);
            }

            GameObject animationByWeapon = SingletonMonoBehaviour<PlayerRoot>.Instance.StartWinCameraDummy();
            Animation anim = animationByWeapon.GetComponentInChildren<Animation>();
            // Flamethrower reuses the rifle camera clip and tank has its own; the rest go by grip
            // type, and a grip type not listed in the switch plays no clip.
            if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.FLAMETHROWER)
            {
                anim.Play("rifle_win");
            }
			else if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.TANK)
            {
                anim.Play("tank_win");
            }
            else
            {
                switch (PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType)
                {
                    case GripWeaponType.MACHINE_GUN:
                        anim.Play("smg_win");
                        break;
                    case GripWeaponType.RIFLE:
                        anim.Play("rifle_win");
                        break;
                    case GripWeaponType.ROCKET_LAUNCHER:
                        anim.Play("bazooka_win");
                        break;
                }
            }

            CameraRoot.CameraParameters cameraParameters = new CameraRoot.CameraParameters();
            // The camera moves linearly over 0.5 s onto the CameraDummy child of the animated
            // object, so it follows the chosen clip.
            cameraParameters.InitForTransition(anim.transform.FindChild("CameraDummy").gameObject, 0.5f, InterpolateType.LineMove);
            CameraRoot.BindCamera(cameraParameters, true);

            CameraRoot.CameraFovParameters cameraFovParameter = new CameraRoot.CameraFovParameters();
            // Phone, tablet and zoomed fields of view are all set to 45, with zoom numbers 0, so
            // every view reaches the same 45-degree field over 0.5 s.
            cameraFovParameter.PhoneFOV = 45f;
            cameraFovParameter.TabletFOV = 45f;
            cameraFovParameter.PhoneZoomedFOV = 45f;
            cameraFovParameter.TabletZoomedFOV = 45f;
            cameraFovParameter.TimeInterpolate = 0.5f;
            cameraFovParameter.MinZoomNumber = 0f;
            cameraFovParameter.MaxZoomNumber = 0f;
            CameraRoot.BindCameraFOV(cameraFovParameter, true);

            // Makes the first entry of SeconsAfterStart the next flash to fire.
            _lastFiredMuzzleFlashIdx = -1;
        }

        public override void Tick()
        {
            if (PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.MACHINE_GUN)
            {
                _winAnimationTimeline += Time.deltaTime;
                // At most one flash fires per frame: the next index must be inside the array and
                // the timeline must be past its time. With times [0.2, 0.5], the index becomes 0
                // once the timeline passes 0.2 and 1 after 0.5; then the length check stops
                // further shots.
                if (_lastFiredMuzzleFlashIdx + 1 < Beh.Params.WinAnimationMuzzleFlashes.SeconsAfterStart.Length &&
                    _winAnimationTimeline > Beh.Params.WinAnimationMuzzleFlashes.SeconsAfterStart[_lastFiredMuzzleFlashIdx + 1])
                {
                    _lastFiredMuzzleFlashIdx++;
                    PlayerWeaponRoot.CurrentWeaponBehaviour.FakeShoot();
                }
            }
        }

        public override void Exit()
        {
            // Any win/lose callback that arrives after this point does nothing.
            _isActive = false;
        }



        void DoWinAnimation()
        {
            // The model may call back after the state has already been exited.
            if (!_isActive) return;

            Beh._theModel.DoWinLoop(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType);
        }

        void DoLoseAnimation()
        {
            if (!_isActive) return;

            Beh._theModel.DoLoseLoop();
        }


        public override bool ReadyToChanngeCover
        {
            get { return true; }
        }
    }
}
