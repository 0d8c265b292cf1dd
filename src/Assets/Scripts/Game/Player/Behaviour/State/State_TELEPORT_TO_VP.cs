/*
 * Moves the player at once to the current blocking's general vantage point on the first Tick after
 * Enter, then switches to idle. Exit sends PlayerArrivedVantagePoint, and hits taken meanwhile are
 * ignored.
 */
namespace Normandy.Player
{
    class State_TELEPORT_TO_VP : PlayerState
    {
        /// <summary>
        /// Set in Enter so the move runs once per entry.
        /// </summary>
        bool _moveOnTick;
        public State_TELEPORT_TO_VP()
            : base()
        {
        }

        public override void Enter()
        {
            _moveOnTick = true;
        }

        public override void Tick()
        {
            if (_moveOnTick)
            {
                VantagePoint vp = LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint;
                Beh.OccupyVantagePoint(vp, Pose == EPose.COVER);
                Beh.transform.position = vp.transform.position;
                Beh.transform.rotation = vp.transform.rotation;
                Beh.TeleportCamera();
                _moveOnTick = false;
                // The player enters cover pose only when the vantage point has a cover type and
                // the weapon is not a tank; otherwise the pose is normal.
                if (Beh.CurrentVP.CoverType != VantagePoint.CoverTypeEnum.CoverNone && PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType != WeaponType.TANK)
                    Beh.ChangeState<State_IDLE>(EPose.COVER);
                else
                    Beh.ChangeState<State_IDLE>(EPose.NORMAL);
            }
        }

        public override void Exit()
        {
            GameMessenger.Send(GameMessenger.Messages.PlayerArrivedVantagePoint);
        }

        public override void OnHit(HitDescriptor hd)
        {
            /* no op */
        }

        public override bool IsPlayerAvoidingFight
        {
            get { return false; }
        }

        public override bool ReadyToChanngeCover
        {
            get { return false; }
        }
    }
}
