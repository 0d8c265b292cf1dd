/*
 * Player state while a bullet camera runs. Enter starts the model's shoot loop and Tick keeps
 * touch aiming going. Tick leaves for the finished-level state when the level has ended, or for
 * idle once BulletCamera no longer exists, and otherwise fakes a weapon shot every 0.08 seconds.
 */
namespace Normandy.Player
{
    class State_SMGBulletCamera : PlayerState_ShootingCommon
    {

        float _fakeShootDelay;
        public State_SMGBulletCamera()
            : base()
        {
        }

        public override void Enter()
        {
            Beh._theModel.StartShootLoop(PlayerWeaponRoot.CurrentWeaponBehaviour.GripWeaponType, Pose == EPose.SCOPE, PlayerWeaponRoot.CurrentWeaponBehaviour.RecoilAnimationType);
            _fakeShootDelay = 0.08f;
        }

        public override void Tick()
        {
            // The level-end check runs first, and aiming is skipped on the frame the state is
            // about to switch.
            bool toNextState = CommonCheck_LevelFinished();
            if (!toNextState)
            {
                ProcessAimingWithTouch();
            }

            if (toNextState)
            {
                Beh.ChangeState<State_FINISHED_LEVEL>(EPose.NORMAL);
                return;
            }

            if (!BulletCamera.Exists)
            {
                Beh.ChangeState<State_IDLE>(EPose.NORMAL);
                return;
            }

            // Countdown timer: each time it drops below zero, one fake shot fires and the timer
            // resets to 0.08, so at most one shot fires per frame.
            _fakeShootDelay -= UnityEngine.Time.deltaTime;
            if (_fakeShootDelay < 0)
            {
                PlayerWeaponRoot.CurrentWeaponBehaviour.FakeShoot();
                _fakeShootDelay = 0.08f;
            }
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
