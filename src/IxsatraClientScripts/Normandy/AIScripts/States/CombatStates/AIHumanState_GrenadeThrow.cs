/*
 * Drives one AI soldier through a grenade throw as a fixed chain of phases. It stands up from
 * cover, waits, starts the throw, launches the grenade and waits again. Then it sits back down and
 * hands over to an advance-to-firepoint state in retreat mode. Phases that play an animation
 * advance from the model's completion callbacks, while the two waiting phases are timed in Tick.
 * Exit returns the grenade ticket to the hivemind and detaches and launches a grenade that is
 * still in hand.
 */
using UnityEngine;

namespace Normandy.AIHuman
{
    internal class AIHumanState_GrenadeThrow : AIHumanStateGrenade_Base
    {
        /// <summary>
        /// Seconds spent in the current waiting phase; it is reset on entering either delay phase.
        /// </summary>
        private float _delayTimer;

        private AIHumanState_GrenadeThrow.EPhase _phase;

        /// <summary>
        /// Stays -1 when the two-argument constructor is used.
        /// </summary>
        private int _killedMessageID = -1;

        public AIHumanState_GrenadeThrow(AIHivemind.GrenadeThrowInfo grenadeInfo, bool forThemself, int killedMessageID)
        {
            this._killedMessageID = killedMessageID;
        }
        
        public AIHumanState_GrenadeThrow(AIHivemind.GrenadeThrowInfo grenadeInfo, bool forThemself)
        {
        }

        public override void Enter()
        {
            this.RunPhase(AIHumanState_GrenadeThrow.EPhase.StandUp);
        }

        public override void Exit()
        {
            this.Beh.Hivemind.ReleaseGrenadeTicket(this.Beh);
            if (this._grenade)
            {
                this._grenade.BindTo(null);
            }
            // Leaving during ThrowStart means the grenade was created but ThrowEnd never launched
            // it, so it is launched here with false instead of the true that ThrowEnd passes.
            if (this._phase == AIHumanState_GrenadeThrow.EPhase.ThrowStart)
            {
                this.LaunchGrenade(false);
            }
        }

        public override string DebugString()
        {
            return "\n" + this._phase.ToString();
        }

        /// <summary>
        /// Starts the actions of one phase and records it. A phase that ends with an animation
        /// chains to the next phase from that animation's callback.
        /// </summary>
        private void RunPhase(AIHumanState_GrenadeThrow.EPhase phase)
        {
            float num;
            switch (phase)
            {
                case AIHumanState_GrenadeThrow.EPhase.StandUp:
                    this.Beh.Model.DoCoverSitToShootingPose(AIHuman_ShootPoseType.PoseStanding, delegate
                    {
                        this.RunPhase(AIHumanState_GrenadeThrow.EPhase.DelayBeforeThrow);
                    }, out num);
                    break;
                case AIHumanState_GrenadeThrow.EPhase.DelayBeforeThrow:
                    this._delayTimer = 0f;
                    this.Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseStanding, 0f);
                    break;
                case AIHumanState_GrenadeThrow.EPhase.ThrowStart:
                    this.CreateAndBindGrenade(ref this._grenade);
                    this.Beh.Model.DoGrenadeThrowStart(false, true, delegate
                    {
                        this.RunPhase(AIHumanState_GrenadeThrow.EPhase.ThrowEnd);
                    });
                    break;
                case AIHumanState_GrenadeThrow.EPhase.ThrowEnd:
                    this.LaunchGrenade(true);
                    this.Beh.Model.DoGrenadeThrowEnd(false, true, delegate
                    {
                        // A soldier killed during the throw animation stops here and never reaches
                        // the later phases.
                        if (this.Beh.IsAlive)
                        {
                            this.RunPhase(AIHumanState_GrenadeThrow.EPhase.DelayAfterThrow);
                        }
                    });
                    break;
                case AIHumanState_GrenadeThrow.EPhase.DelayAfterThrow:
                    this._delayTimer = 0f;
                    this.Beh.Model.StartIdle(AIHuman_ShootPoseType.PoseStanding, 0f);
                    break;
                case AIHumanState_GrenadeThrow.EPhase.SitDown:
                    this.Beh.Model.DoShootingPoseToCoverSit(AIHuman_ShootPoseType.PoseStanding, delegate
                    {
                        this.Beh.StateMachine.ChangeState(new AIHumanState_AdvanceToFP(this.Beh.CurrentFP, EAdvanceType.AdvanceRetreat));
                    }, out num);
                    break;
            }
            // The phase is recorded only after its actions have been started.
            this._phase = phase;
        }

        public override void Tick()
        {
            // The soldier keeps turning toward the current target in every phase.
            this.Beh.Model.LookAt(this.CurrentTargetPosition, 0.2f);
            switch (this._phase)
            {
                case AIHumanState_GrenadeThrow.EPhase.DelayBeforeThrow:
                    this._delayTimer += Time.deltaTime;
                    // The test is strictly greater than, so the phase ends on the first tick whose
                    // accumulated deltaTime exceeds the configured delay.
                    if (this._delayTimer > this.Beh.Params.grenadeThrowingParameters.DelayBeforeThrow)
                    {
                        this.RunPhase(AIHumanState_GrenadeThrow.EPhase.ThrowStart);
                    }
                    break;
                case AIHumanState_GrenadeThrow.EPhase.DelayAfterThrow:
                    this._delayTimer += Time.deltaTime;
                    if (this._delayTimer > this.Beh.Params.grenadeThrowingParameters.DelayAfterThrow)
                    {
                        this.RunPhase(AIHumanState_GrenadeThrow.EPhase.SitDown);
                    }
                    break;
            }
            // Speech timing is updated only for soldiers that are not allies.
            if (!this.Beh.Ally)
            {
                this.Beh.SpeechTiming.UpdateSpeechTiming();
            }
        }

        public override void OnHit(HitDescriptor hitDescr)
        {
            base.OnHit(hitDescr);
        }


        /// <summary>
        /// Declared in the order the phases run.
        /// </summary>
        private enum EPhase
        {
            StandUp,
            DelayBeforeThrow,
            ThrowStart,
            ThrowEnd,
            DelayAfterThrow,
            SitDown
        }
    }
}
