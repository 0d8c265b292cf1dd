/*
 * Runs an enemy charge at the target transform held in the hivemind's charge info. After a pose
 * change the soldier alternates walking toward the target and standing, firing bursts and
 * reloading along the way. When it gets close enough it throws a grenade and switches to advancing
 * to a fire point. Two small machines run side by side: RunPhase sets movement and animation per
 * phase, RunAction handles idle, shoot and reload, and Tick moves between them using timers that
 * each resets. ShootingLoop runs as a coroutine on the state machine and uses up the aim points
 * gathered when a burst starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Normandy;
using Zenmetor.Localization;

namespace Normandy.AIHuman
{

    class AIHumanState_Charge : AIHumanStateGrenade_Base
    {
        enum EPhase
        {
            Unknown,
            Init,
            Walk,
            Stand,
            FinalBlow,			
            FinalBlowGrenade,
        }

        enum EAction
        {
            Idle,
            Shoot,
            Reload,
        }

        /// <summary>
        /// Charge data from the hivemind; its target_transform is walked toward, measured against
        /// and used as the fallback aim.
        /// </summary>
        AIHivemind.ChargeInfo _info;

        EPhase _currentPhase;
        EAction _currentAction;

        /// <summary>
        /// Time spent in the current phase. RunPhase resets it, and Tick compares it against
        /// _phaseLengthDesired, a random length rolled for each Walk or Stand phase.
        /// </summary>
        float _phaseTimer;
        float _phaseLengthDesired;

        /// <summary>
        /// Aim points for the current burst; ShootingLoop fires at the first one and removes it on
        /// each shot until the list is empty.
        /// </summary>
        List<Vector3> _shootPoints;

        /// <summary>
        /// Random idle time before the next burst; _idleTimer accumulates only while the action is
        /// Idle.
        /// </summary>
        float _idlePeriodLength;
        float _idleTimer;

        /// <summary>
        /// Bursts fired since the last reload; once this reaches ShootingSequencesPerReload, the
        /// next step from Idle is a reload.
        /// </summary>
        int _shootSessionsCountSinceReload;

        AIHuman_ImpactPoseType _currentImpactPose;

        /// <summary>
        /// True from the start of the throw animation until the launch, so Exit can tell that a
        /// grenade is still held and drop it.
        /// </summary>
        bool _throwGrenade;

        /// <summary>
        /// Signed angle in degrees between the soldier's facing and the next steering point, passed
        /// to the walk animation. The sign comes from the z difference, e.g. a point 30° off with a
        /// lower z gives -30.
        /// </summary>
        float _angle;

        public AIHumanState_Charge (AIHivemind.ChargeInfo info)
        {
            _info = info;
            _shootPoints = new List<Vector3>();
        }

        public override void Enter ()
        {
            // Subscribed here and unsubscribed in Exit, so a player revive during the charge sends
            // the soldier back to advancing to a fire point.
            GameMessenger.Subscribe(GameMessenger.Messages.PlayerRevive, this);

            RunPhase (EPhase.Init);
            RunAction (EAction.Idle);

            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ENEMY_CHARGE, Beh._transform.position);
        }


        public override AIHuman_ImpactPoseType CurrentImpactPose
        {
           get { return _currentImpactPose; }
        }

        public override void Tick ()
        {
            Beh.Model.LookAt (PlayerRoot.Position, 0.2f);

            _phaseTimer += Time.deltaTime;

            if (_currentAction == EAction.Idle)
            {
                _idleTimer += Time.deltaTime;
            }

            // While an impact reaction plays, Stand is re-entered every tick, which re-rolls its
            // timers and zeroes the phase timer. Standing therefore lasts a full interval after
            // the impact ends.
            if (IsImpactInProgress)
            {
                RunPhase (EPhase.Stand);
            }
            else
            {
                switch (_currentPhase)
                {
                    case EPhase.Walk:
                        {
                            // After a large turn, the walk animation restarts with the new angle
                            // only once the steering direction comes within 10 degrees; smaller
                            // drift keeps the current animation.
                            if(Mathf.Abs(_angle)>= 10.0f)
                            {
                                float newangle = Vector3.Angle( Beh._transform.forward, Beh.NavAgent.steeringTarget - Beh._transform.position) * Mathf.Sign(Beh.NavAgent.steeringTarget.z - Beh._transform.position.z); 
                                if(Mathf.Abs(newangle) < 10.0f)
                                {
                                    _angle = newangle;
                                    Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseWalk,_angle);
                                }
                            }
                            // The 1.1 factor starts the grenade phase slightly before the soldier
                            // reaches its stop point; with DistanceToPlayer 10 it triggers under
                            // 11.
                            if (Vector3.Distance(Beh._transform.position, _info.target_transform.position) < Beh.Params.chargeSequenceParameters.DistanceToPlayer * 1.1f)
                            {
                                RunPhase (EPhase.FinalBlowGrenade);
                            }
                            else if (Vector3.SqrMagnitude (Beh._transform.position - Beh.NavAgent.destination) < 0.04f || _phaseTimer > _phaseLengthDesired)
                            {
                                // Reaching within 0.2 m of the destination, or running past the
                                // walk length, switches to standing.
                                RunPhase (EPhase.Stand);
                            }
                            else if (_currentAction == EAction.Idle)
                            {
                                // Reload takes priority over shooting once enough bursts are
                                // fired. Either one starts only from Idle, so a running burst or
                                // reload is never cut short here.
                                if (_shootSessionsCountSinceReload >= Beh.Params.chargeSequenceParameters.ShootingSequencesPerReload)
                                {
                                    RunAction (EAction.Reload);
                                }
                                else if (_idleTimer > _idlePeriodLength )
                                {
                                    RunAction (EAction.Shoot);
                                }
                            }

                        // Speed is reapplied on every walking tick, scaled by the model's
                        // animation speed.
                        Beh.NavAgent.speed = Beh.Params.chargeSequenceParameters.WalkSpeed * Beh.Model.TargetAnimationsSpeed;

                        break;
                    }

				case EPhase.Stand:
					
					if (_phaseTimer > _phaseLengthDesired)
					{
						RunPhase (EPhase.Walk);
					}
					else if (_currentAction == EAction.Idle)
					{
						if (_shootSessionsCountSinceReload >= Beh.Params.chargeSequenceParameters.ShootingSequencesPerReload)
						{
							RunAction (EAction.Reload);
						}
						else if (_idleTimer > _idlePeriodLength)
						{
							RunAction (EAction.Shoot);
						}
					}
					break;

                    case EPhase.FinalBlow:
					
					// Once within 0.2 m of its destination, the soldier stops and stands for the
					// final shots.
					if (Vector3.SqrMagnitude (Beh._transform.position - Beh.NavAgent.destination) < 0.04f)
					{
                        Beh.NavAgent.enabled = false;
						Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseStanding,0.0f);
					}



					// _idlePeriodLength is 0 in this phase, so a new burst starts as soon as the
					// previous one returns to Idle.
					if (_currentAction == EAction.Idle && _idleTimer > _idlePeriodLength)
					{
						RunAction (EAction.Shoot);
					}
					break;
                }
            }

            if (!Beh.Ally)
                Beh.SpeechTiming.UpdateSpeechTiming();
        }

        /// <summary>
        /// Reached through the PlayerRevive subscription made in Enter.
        /// </summary>
        void OnPlayerRevive()
        {
            Beh.StateMachine.ChangeState (new AIHumanState_AdvanceToFP (Beh.CurrentFP, EAdvanceType.AdvanceAny));
        }

        public override void Exit ()
        {
            GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerRevive, this);

            // The ticket, the agent and the held grenade are released on every exit, including
            // when a revive or another state cuts the charge short.
            Beh.Hivemind.ReleaseChargeTicket (Beh);
            Beh.NavAgent.enabled = false;

			// The grenade is detached from its parent before any drop, so it no longer follows the
			// soldier.
			if (_grenade)
			{
				_grenade.BindTo (null);
			}

			
			// Still true only if the throw animation was interrupted before its launch callback;
			// the grenade is then dropped at the soldier's feet instead of thrown.
			if (_throwGrenade)
			{
				LaunchGrenade(false);
			}
        }
        
        void RunPhase (EPhase phase)
        {
            switch (phase)
            {
			
                case EPhase.Init:
                    {
                        _currentImpactPose = AIHuman_ImpactPoseType.None;
                        float timeWait;
                        // The walk phase starts only when the change from cover to the standing
                        // shooting pose finishes.
                        Beh.Model.DoCoverSitToShootingPose (AIHuman_ShootPoseType.PoseStanding, () => RunPhase (EPhase.Walk),out timeWait);
                    }
                    break;

				case EPhase.Walk:
					{
                        _currentImpactPose = AIHuman_ImpactPoseType.Front;
						_idlePeriodLength = Random.Range (Beh.Params.chargeSequenceParameters.MinIdlePeriodWalk, Beh.Params.chargeSequenceParameters.MaxIdlePeriodWalk);
                       
                        _phaseLengthDesired = Random.Range (Beh.Params.chargeSequenceParameters.WalkIntervalMin, Beh.Params.chargeSequenceParameters.WalkIntervalMax);

                        _angle = Vector3.Angle( Beh._transform.forward, Beh.NavAgent.steeringTarget - Beh._transform.position) * Mathf.Sign(Beh.NavAgent.steeringTarget.z - Beh._transform.position.z); 


                        Beh.NavAgent.enabled = true;
                        // The destination lies DistanceToPlayer from the target, on the line
                        // toward the soldier, so the soldier stops short of the target. With the
                        // target at the origin, the soldier at (20,0,0) and a distance of 5, it is
                        // (5,0,0).
                        Beh.NavAgent.destination = _info.target_transform.position + Beh.Params.chargeSequenceParameters.DistanceToPlayer * Vector3.Normalize (Beh._transform.position - _info.target_transform.position);

						Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseWalk,_angle);
					}
					break;
                    case EPhase.FinalBlow:
					{
                        _currentImpactPose = AIHuman_ImpactPoseType.Front;
						_idlePeriodLength = 0.0f;

                        Beh.NavAgent.enabled = true;
                        Beh.NavAgent.destination = _info.target_transform.position + Beh.Params.chargeSequenceParameters.DistanceToPlayer * Vector3.Normalize (Beh._transform.position - _info.target_transform.position);
					
						Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseWalk,0.0f);
					}
					break;
					
                case EPhase.FinalBlowGrenade:
                    {

                        _currentImpactPose = AIHuman_ImpactPoseType.None;

                        // The agent is off during the throw so the soldier stays put, and no
                        // impact pose is reported.
                        Beh.NavAgent.enabled = false;
						
                        CreateAndBindGrenade (ref _grenade);					
						
						_throwGrenade = true;
						
                        // The launch happens in the throw-start callback; the end animation's
                        // callback then leaves the charge for advancing to a fire point.
                        Beh.Model.DoGrenadeThrowStart (false, false,
                            OnFinished: () => 
						{
							_throwGrenade = false;
							LaunchGrenade(true);
						
                           
						  Beh.Model.DoGrenadeThrowEnd (false, false, () => Beh.StateMachine.ChangeState (new AIHumanState_AdvanceToFP (Beh.CurrentFP, EAdvanceType.AdvanceAny)));
                            });
                    }
                    break;


				case EPhase.Stand:
					{
                        _currentImpactPose = AIHuman_ImpactPoseType.Front;
						_idlePeriodLength = Random.Range (Beh.Params.chargeSequenceParameters.MinIdlePeriodStand, Beh.Params.chargeSequenceParameters.MaxIdlePeriodStand);
						_phaseLengthDesired = Random.Range (Beh.Params.chargeSequenceParameters.StandIntervalMin, Beh.Params.chargeSequenceParameters.StandIntervalMax);
                        
                        Beh.NavAgent.enabled = false;

					        // During an impact the idle animation is not started, so the impact
					        // reaction keeps playing.
					        if (!IsImpactInProgress)
					        {
					            Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseStanding,0.0f);
					        }
					}
					break;
				}
				
                // Phase and timer are set after the switch, so inside the switch _currentPhase
                // still holds the previous phase.
                _currentPhase = phase;
                _phaseTimer = 0.0f;
            }
        
        void RunAction (EAction action)
        {
            switch (action)
            {
                case EAction.Shoot:
                {
                    // A burst is counted when it starts, not when it ends.
                    _shootSessionsCountSinceReload++;
                    _shootPoints.Clear ();
                    List<AITarget> shootpoints = Beh.Hivemind.RetrieveShootingPoints (Beh, false, true);
                    foreach (AITarget target in shootpoints)
                    {
                        _shootPoints.Add (target.PointToAim);
                    }

                    // With no shooting points from the hivemind, the burst is a single shot at the
                    // "Bip001 Head" transform found under the target's root.
                    if (_shootPoints.Count == 0)
                    {
                        Transform head = Utils.FindTransform(_info.target_transform.root, "Bip001 Head");
                        _shootPoints.Add(head.position);
                    }
                    Beh.StateMachine.StartCoroutine (ShootingLoop ());
                    break;
                }
                case EAction.Reload:
                {
                    _shootSessionsCountSinceReload = 0;
                    StartIdleAnimation ();
                    Beh.Model.DoReload (() => RunAction (EAction.Idle));
                    break;
                }
                case EAction.Idle:
                {
                    StartIdleAnimation ();
                    break;
                }
            }

            // Every action resets the idle timer, so the idle wait counts from the moment the
            // current action began.
            _idleTimer = 0.0f;
            _currentAction = action;
        }

        void StartIdleAnimation ()
        {
            // Only Stand and Walk have idle animations; in other phases the current animation is
            // left as is.
            switch (_currentPhase)
            {
			
                case EPhase.Stand:
                {
                    Beh.Model.StartIdle (AIHuman_ShootPoseType.PoseStanding,0.0f);
                    break;
                }	
				
                case EPhase.Walk:
                {
                    Beh.Model.StartIdle (AIHuman_ShootPoseType.PoseWalk,0.0f);
                    break;
                }
            }
        }

        IEnumerator ShootingLoop()
        {
            do
            {
                // Shots are held while an impact plays; the loop yields a frame and then retries
                // the same point.
                if (!IsImpactInProgress)
                {
                    Vector3 shootDirection = _shootPoints [0] - Beh.Weapon.FireDummy.position;
                    Ray ray = new Ray (Beh.Weapon.FireDummy.position, shootDirection);
                    // In FinalBlow only the player layer can be hit; otherwise the mask covers
                    // layers 0 to 15.
                    int shootMask = (_currentPhase == EPhase.FinalBlow ? (1 << Const.PlayerLayer) : 0xFFFF);
                    Beh.PerformSingleShot (ray, string.Empty, shootMask);
                    _shootPoints.RemoveAt (0);
                    // The wait is the weapon's shot interval scaled by a random 0.5 to 1.5, e.g.
                    // FireRate 10 gives 0.05 to 0.15 s between shots.
                    yield return PauseWrapper(new WaitForSeconds (1.0f / Beh.Weapon.WeaponData.FireRate * (0.5f + UnityEngine.Random.value)));
                }
                else
                {
                    yield return PauseWrapper(null);
                }
            } while (_shootPoints.Count > 0 && _currentPhase != EPhase.FinalBlowGrenade);


            // If the grenade phase has begun, the burst stops early and does not return to Idle.
            if (_currentPhase != EPhase.FinalBlowGrenade)
            {
                RunAction (EAction.Idle);
            }
        }

        public override string DebugString ()
        {
            return "\n" + _currentPhase.ToString () + " " + _currentAction.ToString ();
        }
    }
}
