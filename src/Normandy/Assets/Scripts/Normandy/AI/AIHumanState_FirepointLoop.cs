/*
 * Keeps a character in cover at its fire point and decides what to do next. Enter snaps it onto
 * the point and starts a cover-sit intro; the intro's end callback sets a flag that Tick uses to
 * begin the looping cover idle. Tick counts down a decision timer and checks protection every 0.4
 * s. Losing good protection forces an immediate decision. DoDecision tries options in priority
 * order: officer spawning, boarding a vehicle, advancing, then grenade, charge or advance once
 * enough shooting sequences are done, and finally shooting. If nothing applies, the idle starts
 * again.
 */
namespace Normandy.AIHuman
{
    /// <summary>
    /// AIHumanState_FirepointLoop
    /// </summary>
    internal class AIHumanState_FirepointLoop : AIHumanState_Base
    {
        /// <summary>
        /// _tickCount
        /// </summary>
        private int _tickCount;

        /// <summary>
        /// _decisionTimer
        /// </summary>
        private float _decisionTimer;

        /// <summary>
        /// _testProtectionTimer
        /// </summary>
        private float _testProtectionTimer;

        /// <summary>
        /// _startCoverSitIdleFinished
        /// </summary>
        private bool _startCoverSitIdleFinished;

        /// <summary>
        /// AIHumanState_FirepointLoop()
        /// </summary>
        public AIHumanState_FirepointLoop()
            : base()
        {
        }

        /// <summary>
        /// Enter()
        /// </summary>
        public override void Enter()
        {
            if (null != this.Beh.CurrentFP)
            {
                // Places the character exactly on the fire point, matching the snap done at the
                // end of an advance.
                this.Beh._transform.position = this.Beh.CurrentFP.transform.position;
            }

            _startCoverSitIdleFinished = false;
            // The callback only sets a flag; Tick reads it to start the looping idle.
            this.Beh.Model.StartCoverSitIdle(
                delegate
                {
                    _startCoverSitIdleFinished = true;
                });

            if (this.Beh.HasGoodProtection)
            {
                _decisionTimer = UnityEngine.Random.Range(
                    this.Beh.ShootingParameters.FirepointLoopParams.DecisionWaitIntervalMinSeconds,
                    this.Beh.ShootingParameters.FirepointLoopParams.DecisionWaitIntervalMaxSeconds);
            }
            else
            {
                // With poor protection the first decision comes after 0.2 s instead of a random
                // wait between the minimum and maximum.
                _decisionTimer = 0.2f;
            }

            // Protection is checked again every 0.4 s.
            _testProtectionTimer = 0.4f;
        }

        /// <summary>
        /// Tick()
        /// </summary>
        public override void Tick()
        {
            _testProtectionTimer -= UnityEngine.Time.deltaTime;
            if (_testProtectionTimer < 0.0f)
            {
                if (!this.Beh.HasGoodProtection)
                {
                    // Zeroing the timer makes the decrement below take it under zero, so the
                    // decision happens in this same tick.
                    _decisionTimer = 0.0f;
                }

                _testProtectionTimer = 0.4f;
            }

            _decisionTimer -= UnityEngine.Time.deltaTime;
            if (_decisionTimer < 0.0f)
            {
                // The next wait is drawn before DoDecision runs, so the timer is already set even
                // if DoDecision leaves the state.
                _decisionTimer = UnityEngine.Random.Range(
                    this.Beh.ShootingParameters.FirepointLoopParams.DecisionWaitIntervalMinSeconds,
                    this.Beh.ShootingParameters.FirepointLoopParams.DecisionWaitIntervalMaxSeconds);
                this.DoDecision();
            }

            _tickCount++;

            // The look target is updated only on even ticks: non-allies track the player, and
            // allies look one unit ahead along the fire point's forward.
            if ((_tickCount % 2) == 0)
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

            if (_startCoverSitIdleFinished)
            {
                // The flag is cleared as it is used, so the looping idle starts once per intro
                // animation.
                _startCoverSitIdleFinished = false;
                this.Beh.Model.DoCoverSitIdle();
            }

            if (!this.Beh.Ally)
            {
                this.Beh.SpeechTiming.UpdateSpeechTiming();
            }
        }

        /// <summary>
        /// Gets CurrentDeathPose
        /// </summary>
        public override AIHuman_DeathPoseType CurrentDeathPose
        {
            // Death while in this state uses the sitting-shoot death pose.
            get { return AIHuman_DeathPoseType.PoseSitShoot; }
        }

        /// <summary>
        /// Gets CurrentImpactPose
        /// </summary>
        public override AIHuman_ImpactPoseType CurrentImpactPose
        {
            // Hits in this state use the back impact pose.
            get { return AIHuman_ImpactPoseType.Back; }
        }

        /// <summary>
        /// DoDecision().
        /// </summary>
        private void DoDecision()
        {
            // Officer spawning comes first, and boarding a vehicle second; either one leaves the
            // state at once.
            if (this.Beh.Hivemind.RetrieveOfficersSpawnInfo(this.Beh))
            {
                this.Beh.StateMachine.ChangeState(new AIHumanState_OfficerSpawning());
                return;
            }

            var slot = this.Beh.Hivemind.RetrieveSitIntoVehicle(this.Beh, true);
            if (null != slot)
            {
                this.Beh.StateMachine.ChangeState(new AIHumanState_SitIntoVehicle(slot));
                return;
            }

            // isHuman is true for non-allies, and every advance, grenade and charge option below
            // needs it.
            bool isHuman = !this.Beh.Ally;

            // A non-ally that is not at a vehicle fire point (or has no fire point) tries to
            // advance before doing anything else.
            if (isHuman && ((null == this.Beh.CurrentFP) || (this.Beh.CurrentFP.Type != EFirePointType.VehicleFirePoint)))
            {
                EAdvanceType advanceType;
                var fp = this.Beh.Hivemind.RetrieveAdvanceFirepoint(this.Beh, out advanceType, true);
                if (null != fp)
                {
                    this.Beh.StateMachine.ChangeState(new AIHumanState_AdvanceToFP(fp, advanceType));
                    return;
                }
            }

            // A non-ally at a stationary gun gets another chance to advance here.
            if (isHuman && (this.Beh.CurrentFP as AIHumanFirePoint_StationaryGun) != null)
            {
                EAdvanceType advanceType;
                var fp = this.Beh.Hivemind.RetrieveAdvanceFirepoint(this.Beh, out advanceType, true);
                if (null != fp)
                {
                    this.Beh.StateMachine.ChangeState(new AIHumanState_AdvanceToFP(fp, advanceType));
                    return;
                }
            }

            // Grenade, charge and random advance are only tried after at least
            // MinShootingSequences shooting sequences, and never from a stationary gun.
            if ((isHuman) && this.Beh.ShootingParameters.ShootingSequencesCounter >= this.Beh.ShootingParameters.FirepointLoopParams.MinShootingSequences && (this.Beh.CurrentFP as AIHumanFirePoint_StationaryGun) == null)
            {
                var info = this.Beh.Hivemind.RetrieveGrenadeThrowDestination(this.Beh, true);
                if (null != info)
                {
                    this.Beh.StateMachine.ChangeState(new AIHumanState_GrenadeThrow(info, false));
                    return;
                }

                // Each option is an independent roll: a DoChargeProbability of 0.25 gives a 25%
                // chance to look for a charge destination, and the same applies to the advance
                // roll below.
                if (UnityEngine.Random.value < this.Beh.Params.advanceActionParameter.DoChargeProbability)
                {
                    var chargeInfo = this.Beh.Hivemind.RetrieveChargeDestination(this.Beh, true);
                    if (null != chargeInfo)
                    {
                        this.Beh.StateMachine.ChangeState(new AIHumanState_Charge(chargeInfo));
                        return;
                    }
                }

                if (UnityEngine.Random.value < this.Beh.Params.advanceActionParameter.DoAdvanceProbability)
                {
                    EAdvanceType advanceType;
                    var fp = this.Beh.Hivemind.RetrieveAdvanceFirepoint(this.Beh, out advanceType, true);
                    if (null != fp)
                    {
                        this.Beh.StateMachine.ChangeState(new AIHumanState_AdvanceToFP(fp, advanceType));
                        return;
                    }
                }
            }

            // Shooting points are requested with isHuman, so allies and non-allies are treated
            // differently by the Hivemind here.
            var shootingPoints = this.Beh.Hivemind.RetrieveShootingPoints(this.Beh, isHuman);
            if (shootingPoints != null)
            {
                this.Beh.StateMachine.ChangeState(new AIHumanState_ShootSequence(shootingPoints));
            }
            else
            {
                // The idle intro is not restarted while an impact animation is playing.
                if (!IsImpactInProgress)
                {
                    _startCoverSitIdleFinished = false;
                    this.Beh.Model.StartCoverSitIdle(
                        delegate
                        {
                            _startCoverSitIdleFinished = true;
                        });
                }
            }
        }

        /// <summary>
        /// Exit()
        /// </summary>
        public override void Exit()
        {
        }
    }
}
