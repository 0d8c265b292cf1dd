/*
 * Plays a revive animation chosen from the death type passed as the state parameter and from the
 * player's pose and cover, then returns to idle when it finishes. Beh.NeedFreezeEndlessMultiplier
 * is held true from Enter until Exit, which clears it and sends PlayerFinishedRevive.
 */
namespace Normandy.Player
{
    class State_REVIVE : PlayerState_ShootingCommon
    {
        bool _reviveFinished = false;

        public State_REVIVE()
        {

        }

        public override void Enter()
        {
            _reviveFinished = false;
            // Param must be a boxed value that unboxes to int; a null Param makes this cast throw.
            PlayerAnimatedModel.EDeathType deathType = (PlayerAnimatedModel.EDeathType)(int)Param;
            Beh._theModel.DoRevive(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.GripType, deathType, GetReviveType(), delegate()
            {
                _reviveFinished = true;
                // PlayerFallen is sent when the animation ends, before Tick moves to idle.
                GameMessenger.Send(GameMessenger.Messages.PlayerFallen);
            });
            Beh.NeedFreezeEndlessMultiplier = true;
        }

        public override void Tick()
        {
            if (_reviveFinished)
            {
                ChangeStateToIdle(Pose);
            }
        }

        public override void Exit()
        {
            GameMessenger.Send(GameMessenger.Messages.PlayerFinishedRevive);
            Beh.NeedFreezeEndlessMultiplier = false;
        }

        /// <summary>
        /// Non-cover poses and any unlisted cover type use the standing revive; sitting, left and
        /// right cover each map to their own variant.
        /// </summary>
        PlayerAnimatedModel.EReviveType GetReviveType()
        {
            if (Pose != EPose.COVER)
            {
                return PlayerAnimatedModel.EReviveType.STAY_REVIVE;
            }

            switch (Beh.CurrentVP.CoverType)
            {
                case VantagePoint.CoverTypeEnum.CoverSitting:
                    return PlayerAnimatedModel.EReviveType.SIT_REVIVE;
                case VantagePoint.CoverTypeEnum.CoverStandingLeft:
                    return PlayerAnimatedModel.EReviveType.LEFT_REVIVE;
                case VantagePoint.CoverTypeEnum.CoverStandingRight:
                    return PlayerAnimatedModel.EReviveType.RIGHT_REVIVE;
            }
            return PlayerAnimatedModel.EReviveType.STAY_REVIVE;
        }

        public override bool ReadyToChanngeCover
        {
            get { return false; }
        }
    }
}
