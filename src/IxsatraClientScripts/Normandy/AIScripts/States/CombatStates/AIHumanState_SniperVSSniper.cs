/*
 * Runs a sniper's cycle of hiding and revealing. The sniper lies down out of sight and moves to a
 * new sniper firepoint while hidden. It then stands up and either only shows itself, while it is
 * still seeking, or shoots at the player. The loop lives in BehaviourCoroutine on the state
 * machine. Tick handles looking, counts down the seeking time and reacts to the flag that the
 * player-shooting handlers set. When the player shoots, seeking ends at once, and a sniper that is
 * visible restarts the cycle, which hides it again.
 */
using System.Collections;
using UnityEngine;

namespace Normandy.AIHuman
{
	internal class AIHumanState_SniperVSSniper : AIHumanState_Base
	{
		public const float HUD_WARNING_POINT_DTIME = 2f;

		public delegate void FinishRevealDelegate();

		private AIHuman_ShootPoseType _pose;

		/// <summary>
		/// Looking is updated only on even ticks.
		/// </summary>
		private int _tickCount;

		private float _decisionTimer;

		private float _testProtectionTimer;

		/// <summary>
		/// Seconds left during which a reveal ends without a shot; player fire sets it to 0.
		/// </summary>
		private float _seekTime;

		private VantagePoint.WarningMarker _warningMarker;

		/// <summary>
		/// True from the start of hiding until the sniper has moved and is about to stand up.
		/// </summary>
		private bool _hiding;

		private VantagePoint _playerVP;

		private bool _startCoverSitIdleFinished;

		private bool _playerShooting;

		public AIHumanState_SniperVSSniper()
		{
		}

		public override void Enter()
		{
			this._startCoverSitIdleFinished = false;
			this.Beh.Model.StartCoverSitIdle(delegate
			{
				this._startCoverSitIdleFinished = true;
			});
			this._pose = AIHuman_ShootPoseType.PoseSit;
			this._seekTime = this.Beh.Params.sniperParameters.SeekingTargetTime;

			this.Beh.StateMachine.StartCoroutine(this.BehaviourCoroutine());
			this._hiding = false;
			this._playerVP = null;
			this._warningMarker = null;
			GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartShooting, this);
			GameMessenger.Subscribe(GameMessenger.Messages.PlayerEndShooting, this);
		}

		private void NextFP()
		{
			if (this.Beh.CurrentFP != null)
			{
				this.Beh.Hivemind.ReleaseFirepoint(this.Beh.CurrentFP);
			}
			AIHumanFirePoint_Base aIHumanFirePoint_Base = this.Beh.Hivemind.RetrieveSniperFirepoint(this.Beh);
			this.Beh.CurrentFP = aIHumanFirePoint_Base;
			this.Beh._transform.position = aIHumanFirePoint_Base.transform.position;
		}

		public override void Tick()
		{
			this._tickCount++;
			if (this._tickCount % 2 == 0)
			{
				if (!this.Beh.Ally)
				{
					this.Beh.Model.LookAt(PlayerRoot.Position, 0.2f);
				}
				else
				{
					this.Beh.Model.LookAt(this.Beh.CurrentFP.transform.position + this.Beh.CurrentFP.transform.forward, 0.05f);
				}
			}


			if (this._seekTime > 0f)
			{
				this._seekTime -= UnityEngine.Time.deltaTime;
			}
			
			// While the player keeps shooting, any moment the sniper is not hiding restarts the
			// cycle, so each reveal is cut short on the next tick.
			if (this._playerShooting)
			{
				this._seekTime = 0f;
				if ( !this._hiding )
				{
					Beh.StateMachine.StopAllCoroutines();
					Beh.StateMachine.StartCoroutine(BehaviourCoroutine());
				}
			}
			
			// Applies the cover idle once the starting animation reports that it has finished.
			if (this._startCoverSitIdleFinished)
			{
				this._startCoverSitIdleFinished = false;
				this.Beh.Model.DoCoverSitIdle();
			}
		}

		protected override bool CanBeImpact()
		{
			return false;
		}

		public override AIHuman_DeathPoseType CurrentDeathPose
		{
			get { return AIHuman_DeathPoseType.PoseSitShoot; }
		}

		public override AIHuman_ImpactPoseType CurrentImpactPose
		{
			get { return AIHuman_ImpactPoseType.Back; }
		}

		/// <summary>
		/// The sniper hides only after the lay-down animation ends: the model is made invisible and
		/// its default collider turned off, and then the callback runs.
		/// </summary>
		private void Hide(FinishMovingDelegate del, float hideSpeedMultiplier)
		{
			Beh.Model.DoSniperLayDown(delegate
			{
				this.Beh.SetVisible(false);
				this.Beh.SetActiveDefaultCollider(false);
				del();		
			}, hideSpeedMultiplier);
		}

		/// <summary>
		/// Visibility and the collider come back before the stand-up animation starts, so the
		/// sniper can be hit while standing up.
		/// </summary>
		private void Unhide(FinishRevealDelegate del, float unhideSpeedMultiplier)
		{
			this.Beh.SetVisible(true);
			this.Beh.SetActiveDefaultCollider(true);
			Beh.Model.DoSniperStandUp(delegate
			{
				del();
			}, unhideSpeedMultiplier);
		}

		private void StartSeekAnimation()
		{
			this.Beh.Model.StartIdle(this._pose, 0f);
		}

		private void Unhide(float unhideSpeedMultiplier)
		{
			this.Beh.SetVisible(true);
			this.Beh.SetActiveDefaultCollider(true);
			Beh.Model.DoSniperStandUp(delegate
			{
			}, unhideSpeedMultiplier);
		}

		/// <summary>
		/// Aims at the point returned for the player and fires a single shot, starting and ending
		/// the weapon's shooting within this one call.
		/// </summary>
		private void PerformShot()
		{
			Vector3 direction = PlayerRoot.PointThatEnemyWillAim().point - Beh.Weapon.FireDummy.position;
			Ray shootRay = new Ray(Beh.Weapon.FireDummy.position, direction);
			Beh.Weapon.OnAIStartShooting();
			Beh.Model.DoSingleShot(_pose, delegate
			{
				Beh.Model.StartIdle(_pose, 0f);
			});
			Beh.PerformSingleShot(shootRay);
			
			if ( ! this.Beh.Ally )
			{
				GameMessenger.Send( GameMessenger.Messages.EnemyShot, true );
			}
			
			this.Beh.Weapon.OnShootingEnd();
		}

		/// <summary>
		/// Each pass hides, relocates, reveals and then either waits or shoots. The loop never ends
		/// on its own, only through StopAllCoroutines.
		/// </summary>
		private IEnumerator BehaviourCoroutine()
		{
			bool _veryFirstTime = true;
			while (true)
			{
				_hiding = true;
				// The sniper cannot be tagged while it is hidden.
				this.Beh.SetCanBeTagged(false);
				Hide(delegate
				{
				}, this.Beh.Params.sniperParameters.HideSpeed);
				// Random.value lies in [0, 1], so the hidden time falls between MinHidingTime and
				// MaxHidingTime. With 2 and 6 and a value of 0.25 it is 3 s, plus the lay-down
				// animation time. The first pass uses TheVeryFirstWait instead.
				float yieldTime = UnityEngine.Random.value * (this.Beh.Params.sniperParameters.MaxHidingTime - this.Beh.Params.sniperParameters.MinHidingTime) + this.Beh.Params.sniperParameters.MinHidingTime;
				if ( _veryFirstTime )
				{
					yieldTime = this.Beh.Params.sniperParameters.TheVeryFirstWait;
				}
				yieldTime += Beh.Model.SniperLayDownAnimationTime;
				yield return new WaitForSeconds(yieldTime);
				// The firepoint changes while the sniper is out of sight.
				NextFP();
				Beh.SetCanBeTagged(true);
				_hiding = false;
				// While still seeking, the reveal lasts a random reveal time plus the stand-up
				// animation, and no shot follows.
				if (_seekTime > 0f)
				{
					Unhide(Beh.Params.sniperParameters.RevealSpeed);
					yieldTime = (UnityEngine.Random.value * ( this.Beh.Params.sniperParameters.MaxRevealTime - this.Beh.Params.sniperParameters.MinRevealTime) + this.Beh.Params.sniperParameters.MinRevealTime);
					yieldTime += Beh.Model.SniperStandUpAnimationTime;
					yield return new WaitForSeconds(yieldTime);
				}
				else
				{
					Unhide(Beh.Params.sniperParameters.RevealSpeed);
					yieldTime = UnityEngine.Random.value * (this.Beh.Params.sniperParameters.MaxShotDelay - this.Beh.Params.sniperParameters.MinShotDelay) + this.Beh.Params.sniperParameters.MinShotDelay;
					yield return new WaitForSeconds(yieldTime);

					Vector3 localOffset = Vector3.forward * 0.08f + Vector3.up * 0.7f;
					float waitTime =
						 UnityEngine.Random.Range(
							Beh.ShootingParameters
								.ShootingPausesParameters.PreShootPauseMinSeconds,
							Beh.ShootingParameters
								.ShootingPausesParameters.PreShootPauseMaxSeconds);

					// Allies only wait out the pause before the shot. Other snipers show an early
					// halo and HUD warning and wait, then show a late halo and warning at the
					// recomputed position and fire one second later.
					if ( Beh.Ally )
					{
						yield return PauseWrapper( new WaitForSeconds(waitTime)	);
					}
					else
					{
						// The Vector3 turns into a Vector4 with w = 0, so the matrix applies only
						// rotation and scale. The position is added afterwards to get a point 0.08
						// forward and 0.7 up from the effect dummy.
						Vector3 warningHelPos = Beh.Weapon.ShootingEffectDummy.localToWorldMatrix *
											localOffset;
						warningHelPos += Beh.Weapon.ShootingEffectDummy.position;
						Beh.Halo.ShowHalo(warningHelPos);
						GameMessenger.Send(GameMessenger.Messages.EnemyWarning, new EnemyWarningPointInfo(EEnemyWarningPointKind.SNIPER, warningHelPos, AIHumanState_SniperVSSniper.HUD_WARNING_POINT_DTIME));
					
						yield return PauseWrapper( new WaitForSeconds(waitTime)	);
						
						warningHelPos = Beh.Weapon.ShootingEffectDummy.localToWorldMatrix *
											localOffset;
						warningHelPos += Beh.Weapon.ShootingEffectDummy.position;
						Beh.Halo.ShowHaloLate(warningHelPos);
						GameMessenger.Send(GameMessenger.Messages.EnemyWarning, new EnemyWarningPointInfo(EEnemyWarningPointKind.SNIPER_LATE, warningHelPos, AIHumanState_SniperVSSniper.HUD_WARNING_POINT_DTIME));
					
						yield return PauseWrapper( new WaitForSeconds(1.0f)	);
					}
					PerformShot();
					yield return PauseWrapper(new WaitForSeconds(1f / Beh.Weapon.WeaponData.FireRate));
					Beh.Model.StartIdle(_pose, 0f);
					yield return PauseWrapper( new WaitForSeconds(UnityEngine.Random.Range(this.Beh.Params.sniperParameters.PostWaitSecondsMin, this.Beh.Params.sniperParameters.PostWaitSecondsMax)) );
					Beh.Model.EndApplyAimAngle();
				}
				_veryFirstTime = false;
			}
		}
		
		private void OnPlayerStartShooting( object delayObj )
		{
			_playerShooting = true;
		}
		
		private void OnPlayerEndShooting()
		{
			_playerShooting = false;
		}


		/// <summary>
		/// Stops the cycle and unsubscribes from both player-shooting messages.
		/// </summary>
		public override void Exit()
		{
			Beh.StateMachine.StopAllCoroutines();
			GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartShooting, this);
			GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEndShooting, this);
			if (this._playerVP != null)
			{
				this._playerVP.RemoveWarningMarker(this._warningMarker);
			}
		}
	}
}
