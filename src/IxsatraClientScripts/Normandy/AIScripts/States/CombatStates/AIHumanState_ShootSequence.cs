/*
 * Runs one shooting sequence for an AI soldier against a list of targets. It picks a shooting
 * pose, slides from cover to that pose's position and fires one shot per target from a coroutine.
 * Then it slides back and switches to the firepoint loop state. Enter sets things up and starts
 * the animation into the pose; animation callbacks only raise flags, and Tick acts on them the
 * next frame by starting ShootingLoop or changing state. ShootingLoop and Tick share the look-at
 * point, the target list and the transition fields. The death and impact poses reported to the
 * rest of the AI change as the soldier moves between cover and pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Normandy.AIHuman
{
    internal class AIHumanState_ShootSequence : AIHumanState_Base
    {
        /// <summary>
        /// Bazooka warning added to the player's vantage point; Exit removes it through _playerVP.
        /// </summary>
        private VantagePoint.WarningMarker _warningMarker;

        /// <summary>
        /// Consumed from the front, one entry per shot. Enter reads the first entry, so the list
        /// must not be empty.
        /// </summary>
        private List<AITarget> _targets;
		                                                            
		/// <summary>
		/// Raised by the callback of the animation back to cover; Tick then leaves for the
		/// firepoint loop.
		/// </summary>
		private bool _coverSitting;

        private Vector3 _lookAtPoint;

        private AIHuman_ShootPoseType _pose;

        /// <summary>
        /// This flag and the next are set from animation callbacks and cleared by Tick when it acts
        /// on them.
        /// </summary>
        private bool _needStartShooting;

        private bool _needIdelState;

        private VantagePoint _playerVP;

        /// <summary>
        /// Duration reported by the pose animation, used as the length of the position slide.
        /// </summary>
        private float _transitionTime;

        private Vector3 _initialPosition;

        private Vector3 _transitionStartPosition;

        private Vector3 _transitionEndPosition;

        private float _transitionTimer;

        private string _debugString = "?";

		private AIHuman_DeathPoseType _currentDeathPose;
        private AIHuman_ImpactPoseType _currentImpactPose;
		
		/// <summary>
		/// True while animating out of cover; CanBeImpact refuses hit reactions during that time.
		/// </summary>
		private bool _goToShootingPosition;

        public AIHumanState_ShootSequence(List<AITarget> pointToAimDelegates)
        {
            this._targets = pointToAimDelegates;
        }

        public override void Enter()
        {
            this._initialPosition = this.Beh._transform.position;

            // The first target's point also decides below which side-sit pose is dropped.
            this._lookAtPoint = this._targets[0].PointToAim;

            this.Beh.ShootingParameters.ShootingSequencesCounter++;


			this._currentDeathPose = AIHuman_DeathPoseType.PoseSitShoot;
			this._currentImpactPose = AIHuman_ImpactPoseType.Back;
        	
			List<AIHuman_ShootPoseType> supportedPoses;
            if ((Object)this.Beh.CurrentFP != null)
            {
                supportedPoses = this.Beh.CurrentFP.ShootPosesSupported;
            }
            else
            {
                // Without a firepoint only the standing pose is offered.
                supportedPoses = new List<AIHuman_ShootPoseType>();
                supportedPoses.Add(AIHuman_ShootPoseType.PoseStanding);
            }
			// A positive dot product with the soldier's right vector puts the target on the right,
			// so the left side pose is dropped, and the reverse on the other side. A lone pose is
			// never removed.
			if (Vector3.Dot(_lookAtPoint - Beh._transform.position, Beh._transform.right) > 0)
            {
                if (supportedPoses.Count > 1)
                {
                    supportedPoses.Remove(AIHuman_ShootPoseType.PoseSitLeft);
                }
            }
            else
            {
                if (supportedPoses.Count > 1)
                {
                    supportedPoses.Remove(AIHuman_ShootPoseType.PoseSitRight);
                }
            }
            // A plain sit pose wins over the side poses and the standing pose.
            if (supportedPoses.Contains(AIHuman_ShootPoseType.PoseSit))
            {
                supportedPoses.Remove(AIHuman_ShootPoseType.PoseSitLeft);
                supportedPoses.Remove(AIHuman_ShootPoseType.PoseSitRight);
                supportedPoses.Remove(AIHuman_ShootPoseType.PoseStanding);
            }
            // A side pose that survives is added a second time to double its odds. For example,
            // [Standing, SitLeft, SitRight] with the target on the right becomes [Standing,
            // SitRight, SitRight], so SitRight is picked with chance 2/3.
            if (supportedPoses.Contains(AIHuman_ShootPoseType.PoseSitLeft))
            {
                supportedPoses.Add(AIHuman_ShootPoseType.PoseSitLeft);
            }
            if (supportedPoses.Contains(AIHuman_ShootPoseType.PoseSitRight))
            {
                supportedPoses.Add(AIHuman_ShootPoseType.PoseSitRight);
            }
            if (supportedPoses.Count > 0)
            {
                // Integer Random.Range excludes its upper bound, so each index in the list can be
                // picked.
                this._pose = supportedPoses[UnityEngine.Random.Range(0, supportedPoses.Count)];
            }
            else
            {
                this._pose = AIHuman_ShootPoseType.PoseStanding;
            }
            // With a firepoint the soldier slides from where it stands to the firepoint's position
            // for the chosen pose. Without one, start and end are the same point and it stays put.
            if ((Object)this.Beh.CurrentFP != null)
            {
                this._transitionEndPosition = this.Beh.CurrentFP.ShootingPosePosition(this._pose);
                this._transitionStartPosition = this._initialPosition;
                this._transitionTimer = 0f;
            }
            else
            {
                this._transitionEndPosition = this._initialPosition;
                this._transitionStartPosition = this._initialPosition;
                this._transitionTimer = 0f;
            }

            switch (this._pose)
            {
                case AIHuman_ShootPoseType.PoseSit:
                    this._currentImpactPose = AIHuman_ImpactPoseType.Chest;
                    break;
                case AIHuman_ShootPoseType.PoseSitLeft:
                    this._currentImpactPose = AIHuman_ImpactPoseType.Chest;
                    break;
                case AIHuman_ShootPoseType.PoseSitRight:
                    this._currentImpactPose = AIHuman_ImpactPoseType.Chest;
                    break;
                case AIHuman_ShootPoseType.PoseStanding:
                    this._currentImpactPose = AIHuman_ImpactPoseType.Front;
                    break;
            }

            this.Beh.Model.StartApplyAimAngle();
			
			_coverSitting = false;
			_needStartShooting = false;
			_needIdelState = false;
			_goToShootingPosition = true;
			// The out parameter gives the slide duration, and the callback fires once the pose is
			// reached.
			Beh.Model.DoCoverSitToShootingPose(_pose, delegate
			{
				_needStartShooting = true;
				_needIdelState = true;
				_goToShootingPosition = false;
			}, out _transitionTime);
			
            this._playerVP = null;
            this._warningMarker = null;
        }

        protected override bool CanBeImpact()
        {
            return !this._goToShootingPosition;
        }

        public override AIHuman_DeathPoseType CurrentDeathPose
        {
            get { return this._currentDeathPose; }
        }
        
        public override AIHuman_ImpactPoseType CurrentImpactPose
	    {
            get { return this._currentImpactPose; }
	    }

        /// <summary>
        /// Walks backwards so RemoveAt does not skip entries. It drops targets that have no
        /// delegate or whose health is at or below zero.
        /// </summary>
        private void RemoveBadTargets()
        {
            for (int i = this._targets.Count - 1; i >= 0; i--)
            {
                if (this._targets[i].pointToAimDelegate != null)
                {
                    if (this._targets[i].pointToAimDelegate().health > 0f)
                    {
                        continue;
                    }
                }
                this._targets.RemoveAt(i);
            }
        }

        public override void Tick()
        {
            // Starting the loop on the state machine lets Exit's StopAllCoroutines end it.
            if (this._needStartShooting)
            {
                this._needStartShooting = false;
                this.Beh.StateMachine.StartCoroutine(this.ShootingLoop());
            }
			
			// Set once the return animation finishes: the state is replaced and nothing else runs
			// this tick.
			if (_coverSitting)
			{
				_coverSitting = false;
				this.Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
				return;
			}
			
            // The check comes before the timer advances, and Vector3.Lerp clamps t to 1, so the
            // last step lands exactly on the end position. A zero duration skips both the slide
            // and the division.
            bool flag = this._transitionTimer < this._transitionTime;
            this._transitionTimer += Time.deltaTime;
            if (flag)
            {
                this.Beh._transform.position = Vector3.Lerp(this._transitionStartPosition, this._transitionEndPosition, this._transitionTimer / this._transitionTime);
            }
            // Other weapons follow the first living target every tick, while a rocket launcher
            // keeps the point it was last given.
            if (this.Beh.Weapon.WeaponData.Type != WeaponType.AIHUMAN_ROCKET_LAUNCHER && this._targets.Count > 0)
            {
                if (this._targets[0].pointToAimDelegate().health > 0f)
                {
                    this._lookAtPoint = this._targets[0].PointToAim;
                }
            }			
			if (this._needIdelState)
			{
				this._needIdelState = false;
				this.Beh.Model.StartIdle(this._pose, 0f);
			}
            this.Beh.Model.LookAt(this._lookAtPoint, 0.5f);
			
			if (!this.Beh.Ally)
            {
                this.Beh.SpeechTiming.UpdateSpeechTiming();
            }
		}

        /// <summary>
        /// Returns the bazooka warning time. It returns 0 when there is no player vantage point or
        /// no target, when the first target has no player, or when the weapon is not a rocket
        /// launcher.
        /// </summary>
        protected float CheckAndCreateWarningMarkerForPlayer()
        {
            if ((Object)PlayerRoot.CurrentVP == null || this._targets.Count == 0 || this._targets[0].player == null)
            {
                return 0f;
            }
            float result = 0f;
            WeaponType type = this.Beh.Weapon.WeaponData.Type;
            if (type == WeaponType.AIHUMAN_ROCKET_LAUNCHER)
            {
                result = PlayerHelper.Config.WarningBazookaTime;
                this._warningMarker = new VantagePoint.WarningMarker(WarningMarkerType.BAZOOKA, PlayerHelper.Config.WarningBazookaTime, PlayerHelper.Config.WarningBazookaGlowTime);
                if (this._targets.Count > 0)
                {
                    this._lookAtPoint = this._targets[0].PointToAim;
                }
            }
            else
            {
                return 0f;
            }
            // The vantage point is kept so that Exit can take the marker off again.
            this._playerVP = PlayerRoot.CurrentVP;
            this._playerVP.AddWarningMarker(this._warningMarker);
            return result;
        }

        /// <summary>
        /// Fires at the targets in order, pausing while a friend is in the line of fire or at
        /// random, and ends by sending the soldier back to cover.
        /// </summary>
        private IEnumerator ShootingLoop()
        {
            int friendsOnSightCounter = 0;
			
            if (this._pose == AIHuman_ShootPoseType.PoseSit || this._pose == AIHuman_ShootPoseType.PoseSitLeft || this._pose == AIHuman_ShootPoseType.PoseSitRight)
            {
                this._currentDeathPose = AIHuman_DeathPoseType.PoseSitShoot;
                switch (this._pose)
                {
                    case AIHuman_ShootPoseType.PoseSit:
                        this._currentImpactPose = AIHuman_ImpactPoseType.Chest;
                        break;
                    case AIHuman_ShootPoseType.PoseSitLeft:
                        this._currentImpactPose = AIHuman_ImpactPoseType.Chest;
                        break;
                    case AIHuman_ShootPoseType.PoseSitRight:
                        this._currentImpactPose = AIHuman_ImpactPoseType.Chest;
                        break;
                }
            }
            else
            {
                this._currentDeathPose = AIHuman_DeathPoseType.PoseStanding;
                this._currentImpactPose = AIHuman_ImpactPoseType.Front;
            }

            // The Vector3 turns into a Vector4 with w = 0, so the matrix applies only rotation and
            // scale. Adding the position afterwards puts the halo 0.08 forward and 0.7 up in the
            // fire dummy's local frame.
            Vector3 localOffset = Vector3.forward * 0.08f + Vector3.up * 0.7f;
            Vector3 hidePos = this.Beh.Weapon.FireDummy.localToWorldMatrix * localOffset;
            hidePos += this.Beh.Weapon.FireDummy.position;
            if (!string.IsNullOrEmpty(this.Beh.Weapon.WeaponData.ScopeModelPath))
            {
                this.Beh.Halo.ShowHalo(hidePos);
            }

            float waitTime = UnityEngine.Random.Range(this.Beh.ShootingParameters.ShootingPausesParameters.PreShootPauseMinSeconds, this.Beh.ShootingParameters.ShootingPausesParameters.PreShootPauseMaxSeconds);

            float newWaitTime = this.CheckAndCreateWarningMarkerForPlayer();
            // A positive bazooka warning time replaces the random pause before the first shot, so
            // the shot comes when the warning runs out.
            waitTime = ((newWaitTime <= 0f) ? waitTime : newWaitTime);
            yield return this.PauseWrapper(new WaitForSeconds(waitTime));
            this.Beh.Weapon.OnAIStartShooting();
            do
            {
                Vector3 shootDirection = this._lookAtPoint - this.Beh.Weapon.FireDummy.position;
                Ray shootRay = new Ray(this.Beh.Weapon.FireDummy.position, shootDirection);
				bool isHittingFriend = false;
			    RaycastHit info;
			    // The ray starts 0.5 units along the aim direction and reaches 100 units. A hit on
			    // the layer of the shooter's own side counts as a friend in the line of fire.
			    if (Physics.Raycast(shootRay.origin + 0.5f * shootRay.direction, shootRay.direction, out info, 100f))
			    {
			        if (this.Beh.Ally)
			        {
			            isHittingFriend = info.collider.gameObject.layer == Const.AllyLayer;
			        }
			        else
			        {
			            isHittingFriend = info.collider.gameObject.layer == Const.EnemyLayer;
			        }
			    }
				
				// Random intermediate pauses apply only to soldiers that are not allies.
				bool intermediatePause = !this.Beh.Ally && UnityEngine.Random.value < this.Beh.ShootingParameters.ShootingPausesParameters.IntermediateShootProbability;
                if (isHittingFriend || intermediatePause)
                {
                    if (isHittingFriend)
                    {
                        friendsOnSightCounter++;
                    }
                    this.Beh.Model.StartIdle(this._pose, 0f);
                    yield return this.PauseWrapper(new WaitForSeconds(UnityEngine.Random.Range(this.Beh.ShootingParameters.ShootingPausesParameters.IntermediateShootPauseMinSeconds, this.Beh.ShootingParameters.ShootingPausesParameters.IntermediateShootPauseMaxSeconds)));
                }
                // No shot is fired while a friend is in the line or a hit reaction plays; that
                // branch yields PauseWrapper(null) and the loop tries again.
                if (!isHittingFriend && !this.IsImpactInProgress)
                {
                    if (this.Beh.Weapon.WeaponData.IsLoopedAnimation)
                    {
                        this.Beh.Model.StartShootingLooped(this._pose);
                    }
                    else
                    {
                        this.Beh.Model.DoSingleShot(this._pose, delegate
                        {
                            this._needIdelState = true;
                        });
                    }
                    this.Beh.PerformSingleShot(shootRay);
					
                    if ( !this.Beh.Ally )
					{
						GameMessenger.Send( GameMessenger.Messages.EnemyShot, this._targets[0].player );
					}
					
                    // Each shot uses up one target: dead targets are removed first, then the front
                    // entry. Three live targets therefore give at most three shots.
                    this.RemoveBadTargets();
                    if (this._targets.Count > 0)
                    {
                        this._targets.RemoveAt(0);
                    }
                    if (this._targets.Count > 0)
                    {
                        this._lookAtPoint = this._targets[0].PointToAim;
                    }
                    // Yields a wait of one fire interval, for example 0.25 s at a FireRate of 4.
                    yield return this.PauseWrapper(new WaitForSeconds(1f / this.Beh.Weapon.WeaponData.FireRate));
                }
                else
                {
                    if (this.IsImpactInProgress)
                    {
                        this.Beh.Weapon.StopShootingEffect();
                    }
                    yield return this.PauseWrapper(null);
                }
            }
            while (this._targets.Count > 0 && friendsOnSightCounter < 3);
            this.Beh.Weapon.OnShootingEnd();
            this.Beh.Model.StartIdle(this._pose, 0f);
            yield return this.PauseWrapper(new WaitForSeconds(UnityEngine.Random.Range(this.Beh.ShootingParameters.ShootingPausesParameters.PostShootPauseMinSeconds, this.Beh.ShootingParameters.ShootingPausesParameters.PostShootPauseMaxSeconds)));
            this.Beh.Model.EndApplyAimAngle();
            // Afterwards a soldier that is not an ally looks at the player, and an ally looks one
            // unit in front of its firepoint.
            if (!this.Beh.Ally)
            {
                this._lookAtPoint = PlayerRoot.Position;
            }
            else
            {
                this._lookAtPoint = this.Beh.CurrentFP.transform.position + this.Beh.CurrentFP.transform.forward;
            }
			
			this._currentDeathPose = AIHuman_DeathPoseType.PoseSitShoot;
			this._currentImpactPose = AIHuman_ImpactPoseType.Back;
			
			// Reverses the slide, from the current position back to where Enter started.
			this._transitionEndPosition = this._initialPosition;
			this._transitionStartPosition = this.Beh._transform.position;
			this._transitionTimer = 0f;
			
			_coverSitting = false;
			Beh.Model.DoShootingPoseToCoverSit(_pose, delegate
			{
				_coverSitting = true;
			}, out _transitionTime);
        }

        /// <summary>
        /// Stops every coroutine on the state machine, which ends ShootingLoop if it is still
        /// running, and returns the shooting ticket.
        /// </summary>
        public override void Exit()
        {
            if (this._playerVP != null)
            {
                this._playerVP.RemoveWarningMarker(this._warningMarker);
            }
            this.Beh.StateMachine.StopAllCoroutines();
            this.Beh.Hivemind.ReleaseShootingTicket(this.Beh);
			
			this.Beh.Model.EndApplyAimAngle();

            this.Beh.Weapon.OnShootingEnd();
            
        }

        public override string DebugString()
        {
            return "\n" + this._debugString;
        }
    }
}
