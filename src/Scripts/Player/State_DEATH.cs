/*
 * Plays the player's death and waits for revival. Enter picks an animation, announces the end of
 * shooting, freezes the endless multiplier and switches to the finished-level camera. The
 * animation's end callback marks the death finished and sends PlayerFallen. Tick moves to REVIVE
 * only after that callback has run and the player is alive again.
 */
using System;
using UnityEngine;
namespace Normandy.Player
{
	class State_DEATH : PlayerState_ShootingCommon
	{
		private bool _deathFinished;
		private PlayerAnimatedModel.EDeathType _deathType;
		public override void Enter()
		{
			_deathFinished = false;
			MainSingleton.SoundManager.PauseMusic(2);
			// Dying in a sitting cover uses the sitting animation. An explosion overrides either
			// choice with a ragdoll.
			_deathType = (Pose == EPose.COVER && Beh.CurrentVP.CoverType == VantagePoint.CoverTypeEnum.CoverSitting)
				? PlayerAnimatedModel.EDeathType.SitDeath
				: PlayerAnimatedModel.EDeathType.SimpleDeath;
            if (PlayerRoot.DeathReason != null && PlayerRoot.DeathReason.explosion)
                _deathType = PlayerAnimatedModel.EDeathType.RagdollDeath;
            Beh._theModel.DoDeath(PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.Type, 
				_deathType, 
				() =>
				{
					_deathFinished = true;
					GameMessenger.Send(GameMessenger.Messages.PlayerFallen);
				});
			GameMessenger.Send(GameMessenger.Messages.PlayerEndShooting);
			Beh.NeedFreezeEndlessMultiplier = true;
			Beh.BindCamera(Beh.Params.CameraBindForFinishedLevel());
			Quaternion viewRotation = Beh.CurrentVP.transform.rotation;
			Beh.UpdateModelLookDirection(Beh.transform.forward, Beh.Params.AimingParameters);
			Beh.SetLookingTransformRotation(viewRotation);
		}
		public override void Tick()
		{
			if (PlayerRoot.IsAlive && _deathFinished)
			{
				// The death type is passed on as the revive state's param.
				Beh.ChangeState<State_REVIVE>(Pose, _deathType);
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
