/*
 * Plays the weapon's distort animation after a shot, leaving scope while it runs. Enter pushes the
 * scope, binds the normal-pose camera if the player was scoped, and starts the animation, whose
 * callback sets _reloadSequenceFinished. Tick returns to idle once that flag is set. Exit pops the
 * scope, rebinds the scope camera when needed and reports whether the animation completed.
 */
namespace Normandy.Player
{
    class State_DISTORT : PlayerState_ShootingCommon
    {
        bool _reloadSequenceFinished;
        bool _wasScope;

        public State_DISTORT()
        {
        }

        public override void Enter()
        {
            _reloadSequenceFinished = false;
            // Recorded here so that Exit restores the scope camera only if the state began scoped.
            _wasScope = Pose == EPose.SCOPE;
            if (_wasScope)
            {
                CameraBinding binding = Beh.Params.CameraBindForCurrentPoseAndCoverType(EPose.NORMAL, Beh.CurrentVP.CoverType);
                Beh.BindCamera(binding);
            }
            PushScope();

            Beh.FriendlyFire = false;
            Beh._theModel.DoDistort(_wasScope, delegate
            {
                _reloadSequenceFinished = true;
            },
                CoverTypeForCurrentPose, PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType,
                PlayerWeaponRoot.CurrentWeaponBehaviour.DistortTime);

            GameMessenger.Send(GameMessenger.Messages.PlayerStartDistortWeapon);
        }

        public override void Tick()
        {
            bool isLevelFinishedNow = CommonCheck_LevelFinished();
            if (isLevelFinishedNow == false) ProcessAimingWithTouch();

            UpdateModelLookByAiming();

            // Completion is checked before the level-end and death checks.
            if (_reloadSequenceFinished)
            {
                ChangeStateToIdle(Pose);
                return;
            }

            if (isLevelFinishedNow)
            {
                DoPreLevelFinished();
                return;
            }

            if (CommonCheck_Death()) return;
            if (CommonCheck_Move()) return;
            if (CommonCheck_Cover()) return;
        }

        public override void Exit()
        {
            PopScope();
            if (_wasScope)
            {
                CameraBinding binding = Beh.Params.CameraBindForCurrentPoseAndCoverType(EPose.SCOPE, Beh.CurrentVP.CoverType);
                Beh.BindCamera(binding);
            }
            // Sends false when the state is left before the animation's callback has run.
            GameMessenger.Send(GameMessenger.Messages.PlayerCompleteDistortWeapon, _reloadSequenceFinished);
        }

        public override bool ReadyToChanngeCover
        {
            get { return true; }
        }
    }
}
