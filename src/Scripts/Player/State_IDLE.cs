namespace Normandy.Player
{
    /// <summary>
    /// The player at a vantage point, standing (NORMAL), in cover or in the scope, aiming: from here the buttons start
    /// the other states (move, cover, scope, reload, grenade, fire), a stationary gun at the point is manned, death and
    /// the level's end take over. Entering it changes the pose: taking cover or standing up plays first.
    /// </summary>
    class State_IDLE : PlayerState_ShootingCommon
    {
        bool _poseReached;
        bool _isActive;

        public State_IDLE()
        {
        }

        public override void Enter()
        {
            _isActive = true;
            _poseReached = false;

            EPose previousPose = Beh.LastPose;
            Beh.BindCamera(Beh.Params.CameraBindForCurrentPoseAndCoverType(Pose, Beh.CurrentVP != null ? Beh.CurrentVP.CoverType : VantagePoint.CoverTypeEnum.CoverNone));

            bool toCover = Pose == EPose.COVER && previousPose != EPose.COVER;
            bool fromCover = Pose != EPose.COVER && previousPose == EPose.COVER;
            if (toCover)
            {
                GameMessenger.Send(GameMessenger.Messages.PlayerStartEnterCover);
            }

            Beh.PerformPoseTransitionNotsafely(previousPose, Pose, false, OnPoseReached);

            if (fromCover)
            {
                GameMessenger.Send(GameMessenger.Messages.PlayerExitCover);
            }
        }

        void OnPoseReached()
        {
            if (!_isActive)
            {
                return;
            }

            _poseReached = true;

            if (Pose == EPose.COVER)
            {
                GameMessenger.Send(GameMessenger.Messages.PlayerEnterCover);
            }

            if (Beh._theModel == null || PlayerWeaponRoot.CurrentWeaponBehaviour == null)
            {
                return;
            }

            if (Pose == EPose.SCOPE)
            {
                Beh._theModel.StartScopeIdle(PlayerWeaponRoot.GripType);
            }
            else
            {
                Beh._theModel.StartIdle(PlayerWeaponRoot.GripType, CoverTypeForCurrentPose);
            }
        }

        public override void Tick()
        {
            bool isLevelFinishedNow = CommonCheck_LevelFinished();
            if (!isLevelFinishedNow)
            {
                ProcessAimingWithTouch();
            }

            if (Pose == EPose.COVER)
            {
                UpdateModelLookByVP();
                Beh.FriendlyFire = false;
            }
            else
            {
                UpdateModelLookByAiming();
                Beh.FriendlyFire = Beh.IsAimingFriend();
            }

            if (isLevelFinishedNow)
            {
                if (Pose != EPose.NORMAL)
                {
                    DoPreLevelFinished();
                }
                else if (_poseReached)
                {
                    Beh.ChangeState<State_FINISHED_LEVEL>(EPose.NORMAL);
                }
                return;
            }

            if (CommonCheck_Death()) return;
            if (!_poseReached) return;
            if (CommonCheck_Stationary()) return;
            if (CommonCheck_Move()) return;
            if (CommonCheck_Cover()) return;
            if (CommonCheck_Scope<State_IDLE>(null)) return;
            if (CommonCheck_ReloadAndAmmo()) return;
            if (CommonCheck_Grenade()) return;
            if (CommonCheck_OpenFire()) return;
        }

        public override void Exit()
        {
            _isActive = false;
        }

        public override bool ReadyToChanngeCover
        {
            get { return true; }
        }
    }
}
