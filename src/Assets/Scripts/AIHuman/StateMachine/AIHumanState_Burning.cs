/*
 * Drives a soldier who has been set on fire. On entering, it either stands burning in place or
 * runs between random nearby points, and it keeps going until the flame data's immolation time
 * runs out. A static counter shared by every instance caps standing burners at two; the stay
 * animation's callback frees the slot and sets _canMove, and Tick starts the run when it sees
 * _canMove differ from _lastCanMove. When the timer ends, RandomMotion stops the soldier, looks up
 * a fire point and calls FinishedEffect 1.5 seconds later. Flamethrower hits are applied here
 * directly; other hits go to the base state.
 */
using UnityEngine;
using System.Collections;
using System;


namespace Normandy.AIHuman
{
    class AIHumanState_Burning : AIHumanState_Base
    {
        Vector3 _currentTarget = Vector3.zero;

        private WeaponFlameData _flameData;
        private float _currentBurningTime;
        private bool _lastCanMove;

        private BurningState _currentState;

        private static AIModel.AIAnimationEndedDelegate clr;

        /// <summary>
        /// Chance, from 0 to 1, that Enter picks standing in place; 0.5 gives even odds when a slot
        /// is free.
        /// </summary>
        private float rateStayBurning = 0.5f;
        private bool _canMove = true;

        public AIHumanState_Burning(WeaponFlameData flameData)
        {
            _flameData = flameData;
        }

        /// <summary>
        /// Shared by all burning soldiers so that at most two stand in place at once; Enter
        /// increments it and the stay animation's callback decrements it.
        /// </summary>
        private static int _countBurning = 0;

        Vector3 FindNextTarget(Vector3 currentPosition)
        {
            NavMeshHit hit;
            bool rayHit;

            const float minAngle = -1.0f;
            const float maxAngle = 1.0f;

            Vector2 direction2;

            Vector3 nextTarget=Vector3.zero;

            float length = Beh.NavAgent.height;

            int itr=0;

            do
            {
                itr++;
                // Each direction component lies in [-1, 1] along the soldier's forward and right
                // axes, and the step length is the agent height, so a candidate lies up to about
                // 1.41 heights away.
                direction2 = new Vector2(UnityEngine.Random.Range(minAngle, maxAngle), UnityEngine.Random.Range(minAngle, maxAngle));
                Vector3 direction3v = Beh._transform.forward * direction2.x + Beh._transform.right * direction2.y;
                Vector3 nextTarget3v = Beh._transform.position + direction3v * length;

                rayHit = Beh.NavAgent.Raycast(nextTarget3v, out hit);
                
                nextTarget = nextTarget3v;

                if(rayHit)
                {
                    rayHit = itr > 300;
                }

            } while (rayHit);


            return nextTarget;
        }


        public override void Enter()
        {
            float pchance = UnityEngine.Random.Range(0, 1.0f);

            // The soldier stands only when the roll is under rateStayBurning and fewer than two
            // others are standing; its navmesh agent stays off while it stands.
            if (pchance < rateStayBurning && _countBurning < 2)
            {
                _canMove = false;
                _countBurning++;
                Beh.Model.DoBurningStay(() => { _canMove = true; _countBurning--; });

                Beh.NavAgent.enabled = false;
            }
            else
            {
                Beh.NavAgent.enabled = true;

                _currentTarget = FindNextTarget(Beh.transform.position);
                Beh.NavAgent.SetDestination(_currentTarget);
                // Runs at the advance running speed scaled by the model's animation speed.
                Beh.NavAgent.speed = Beh.Params.advanceToFPParameters.SpeedRunning * Beh.Model.TargetAnimationsSpeed;

                Beh.Model.StartRunAwayFromFire();
            }

            _currentBurningTime = _flameData.immolateDuration;
            _currentState = BurningState.Work;
            // Recording the starting movement flag lets Tick detect the later switch from standing
            // to running exactly once.
            _lastCanMove = _canMove;

            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ENEMY_BURNING_SCREAM, Beh.transform.position);
        }

        public override void Exit ()
		{
			// The move-to-fire-point coroutine runs on the state machine, so it is stopped here to
			// keep it from firing after this state is left.
			Beh.StateMachine.StopAllCoroutines();
			Beh.Hivemind.ReleaseAdvanceTicket(Beh);
            Beh.NavAgent.enabled = false;
		}

		public override void Tick ()
		{
            _currentBurningTime -= Time.deltaTime;

            // True only on the frame the stay callback flips _canMove from false to true, which
            // starts the run toward a fresh random point.
            if(_canMove && _canMove!=_lastCanMove)
            {
                 _lastCanMove = _canMove;
                Beh.NavAgent.enabled = true;

                _currentTarget = FindNextTarget(Beh.transform.position);
                Beh.NavAgent.SetDestination(_currentTarget);

                Beh.Model.StartRunAwayFromFire();
            }

			if (Beh.IsAlive && _canMove)
			{
				// Reaction strength rises with remaining health, e.g. 0.75 when HealthPercentage
				// is 0.5.
				Beh.Model.ShowBurningReaction (0.25f+Beh.HealthPercentage);
                RandomMotion();
			}
			else
			{
                // Stop is called only on an enabled agent, before the agent is switched off.
                if(Beh.NavAgent.enabled)
			        Beh.NavAgent.Stop ();

                Beh.NavAgent.enabled = false;
			}
		}

		IEnumerator WaitAndMoveToFirePoint (float time, AIHumanFirePoint_Base firePoint, EAdvanceType advanceType)
		{
			yield return PauseWrapper(new WaitForSeconds (time));
			FinishedEffect ();
		}

		public override void OnHit (HitDescriptor hitDescr)
		{
			if(hitDescr.weaponType == WeaponType.FLAMETHROWER)
			{
                
				// Flamethrower damage is applied only when the soldier accepts the hit. A death it
				// causes is handled here with the current death pose rather than through base
				// OnHit.
				if (Beh.CanApplyHit (hitDescr))
					Beh.ApplyHit (hitDescr);

				if (!Beh.IsAlive)
					Die (hitDescr,false,CurrentDeathPose);
			}
			else
				base.OnHit(hitDescr);
		}

		public override string DebugString()
		{
			return "\nBurningState";
		}

        void RandomMotion()
        {
            // Nothing changes while the agent is still computing a path.
            if (!Beh.NavAgent.pathPending)
            {
                if (_currentBurningTime <= 0)
                {
                    // The Finishing check makes the stop sequence run once, even though Tick keeps
                    // calling in after the timer runs out.
                    if (_currentState != BurningState.Finishing)
                    {
                        _currentState = BurningState.Finishing;
                        Beh.Model.DoBurningStay(()=>{});
                        Beh.NavAgent.Stop();
                        EAdvanceType advanceType = EAdvanceType.AdvanceAny;

                        // A fire point is requested from the hivemind only when the soldier has
                        // none. If neither exists, no coroutine starts and the soldier stays in
                        // Finishing.
                        if(Beh.CurrentFP == null)
                            Beh.CurrentFP = Beh.Hivemind.RetrieveAdvanceFirepoint(Beh, out advanceType , false);
                        
                        AIHumanFirePoint_Base firePoint = Beh.CurrentFP;
                        if (firePoint != null)
                        {
                            Beh.StateMachine.StartCoroutine(WaitAndMoveToFirePoint(1.5f, firePoint, advanceType));
                        }
                    }
                }
                else
                {
                    _currentState = BurningState.Work;
                    Beh.Model.LookAt(Beh.NavAgent.steeringTarget, 0.1f);
                    // Once the soldier is within 0.1 m of its destination (squared distance under
                    // 0.01), a new random point keeps it moving.
                    if ((Beh.NavAgent.destination - Beh.transform.position).sqrMagnitude < 0.01f)
                    {
                        _currentTarget = FindNextTarget(Beh.transform.position);
                        Beh.NavAgent.SetDestination(_currentTarget);
                    }
                }
            }
        }
    }
}
