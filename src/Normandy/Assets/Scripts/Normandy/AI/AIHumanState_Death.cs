namespace Normandy.AIHuman
{
    using UnityEngine;

    /// <summary>
    /// AIHumanState_Death: the soldier gives up his firepoint and tickets and falls, by the death clip of his pose
    /// (or as a ragdoll thrown by an explosion); the body lies for the model's ragdoll time, sinks into the ground
    /// and the soldier is parked (back to the AI factory's pool).
    /// </summary>
    internal class AIHumanState_Death : AIHumanState_Base
    {
        private enum EPhase
        {
            Falling,
            Lying,
            Hiding,
            Parked
        }

        private readonly HitDescriptor _hitDescr;

        private readonly bool _fromRun;

        private readonly AIHuman_DeathPoseType _deathPose;

        private EPhase _phase;

        private float _phaseTimer;

        public AIHumanState_Death(HitDescriptor hitDescr, bool fromRun, AIHuman_DeathPoseType deathPose)
        {
            _hitDescr = hitDescr ?? new HitDescriptor();
            _fromRun = fromRun;
            _deathPose = deathPose;
        }

        public override void Enter()
        {
            if (this.Beh.Hivemind)
            {
                this.Beh.Hivemind.ReleaseAllTickets(this.Beh);
            }

            this.Beh.DetachFromCurrentFirePoint();
            this.Beh.NavAgent.enabled = false;
            if (this.Beh.Weapon != null)
            {
                this.Beh.Weapon.OnShootingEnd();
            }

            this.Beh.SetActiveDefaultCollider(false);
            this.Beh.Model.HideBurningReaction();

            if (!this.Beh.Ally && !string.IsNullOrEmpty(this.Beh.Params.DeathSound))
            {
                MainSingleton.SoundManager.PlaySound(this.Beh.Params.DeathSound, this.Beh._transform.position);
            }

            _phase = EPhase.Falling;
            _phaseTimer = 0.0f;
            if (_hitDescr.explosion || _hitDescr.knockback)
            {
                this.Beh.SwitchRagdoll(true);
                foreach (Rigidbody body in this.Beh.GetComponentsInChildren<Rigidbody>())
                {
                    body.AddExplosionForce(_hitDescr.powerExplosion, _hitDescr.explosionPosition, 10.0f, 1.0f);
                }

                StartLying();
            }
            else
            {
                this.Beh.Model.StartDeath(_deathPose, _fromRun, StartLying);
            }
        }

        private void StartLying()
        {
            if (_phase == EPhase.Falling)
            {
                this.Beh.LosingWeapon();
                _phase = EPhase.Lying;
                _phaseTimer = 0.0f;
            }
        }

        public override void Tick()
        {
            _phaseTimer += Time.deltaTime;
            switch (_phase)
            {
                case EPhase.Lying:
                    if (_phaseTimer >= this.Beh.Model.RagdollTime)
                    {
                        _phase = EPhase.Hiding;
                        _phaseTimer = 0.0f;
                        this.Beh.CreateSnapshot();
                    }

                    break;
                case EPhase.Hiding:
                    this.Beh._transform.position += Vector3.down * _speedHideCorps * Time.deltaTime;
                    if (_phaseTimer >= _timeHideCorps)
                    {
                        _phase = EPhase.Parked;
                        this.Beh.OnPark();
                    }

                    break;
            }
        }

        public override void OnHit(HitDescriptor hitDescr)
        {
        }

        public override bool IsValidAITarget
        {
            get { return false; }
        }

        public override AIHuman_DeathPoseType CurrentDeathPose
        {
            get { return _deathPose; }
        }

        public override string DebugString()
        {
            return "\nStateDeath " + _phase;
        }
    }
}
