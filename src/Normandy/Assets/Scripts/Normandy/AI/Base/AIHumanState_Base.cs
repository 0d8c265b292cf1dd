/*
 * Shared base for AI human states. It provides empty Enter/Tick/Exit, default poses and the hit
 * pipeline. OnHit lets the behaviour accept and apply damage, then CommonHit picks one outcome:
 * death, a flame or tesla effect, or a blood effect with a pain sound and an impact animation. The
 * _impact flag keeps impact animations from overlapping. GoToFight chooses the next combat state
 * from the Hivemind, the target type and the spawner. Coroutine helpers run on the state machine's
 * MonoBehaviour.
 */
namespace Normandy.AIHuman
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// AIHumanState_Base
    /// </summary>
    internal abstract class AIHumanState_Base : IAIHumanState
    {
        /// <summary>
        /// _speedHideCorps
        /// </summary>
        protected float _speedHideCorps = 0.5f;

        /// <summary>
        /// _timeHideCorps
        /// </summary>
        protected float _timeHideCorps = 0.5f;

        /// <summary>
        /// AIHumanState_Base()
        /// </summary>
        protected AIHumanState_Base()
        {
        }

        /// <summary>
        /// Gets a value indicating whether is Impact() in progress
        /// </summary>
        protected bool IsImpactInProgress
        {
            // True from the start of an impact animation until its end callback, or until the 0.1
            // s reset used for non-rifle hits.
            get { return _impact; }
        }

        /// <summary>
        /// Die(HitDescriptor, bool, AIHuman_DeathPoseType)
        /// </summary>
        /// <param name="hitDescr">Simple binded to <see cref="AIHumanState_Death"/>.</param>
        /// <param name="fromRun">Simple binded to <see cref="AIHumanState_Death"/>.</param>
        /// <param name="deathPose">Simple binded to <see cref="AIHumanState_Death"/>.</param>
        protected void Die(HitDescriptor hitDescr, bool fromRun, AIHuman_DeathPoseType deathPose)
        {
            // Death always goes through AIHumanState_Death with the given hit, the fromRun flag
            // and the pose.
            this.Beh.StateMachine.ChangeState(new AIHumanState_Death(hitDescr, fromRun, deathPose));
        }

        /// <summary>
        /// Enter()
        /// </summary>
        public override void Enter()
        {
        }

        /// <summary>
        /// Tick()
        /// </summary>
        public override void Tick()
        {
        }

        /// <summary>
        /// Exit()
        /// </summary>
        public override void Exit()
        {
        }

        /// <summary>
        /// FinishedEffect()
        /// </summary>
        protected void FinishedEffect()
        {
            // Sends the character back toward its current fire point using the retreat advance
            // type.
            this.Beh.StateMachine.ChangeState(new AIHumanState_AdvanceToFP(this.Beh.CurrentFP, EAdvanceType.AdvanceRetreat));
        }

        /// <summary>
        /// PlayCommonHitEffect(HitDescriptor).<para />
        /// Will play blood splash, and sound.
        /// </summary>
        /// <param name="hitDescriptor">Simple binded to
        /// <see cref="EffectsRoot"/>.SpawnHitEffect("Blood", hitDescriptor),<para />
        /// or <see cref="ResourcesManager"/>.Load("3D/SFX/Hits/BulletBlood_sniper") for the bullet camera,<para />
        /// and
        /// <see cref="SoundManager"/>.SOUND_ENEMY_HIT.
        /// </param>
        protected void PlayCommonHitEffect(HitDescriptor hitDescriptor)
        {
            // Blood and hit sound are produced only for COMMON hits; other hit types get nothing
            // from this method.
            if (hitDescriptor.hitType == WeaponHitType.COMMON)
            {
                if (!hitDescriptor.bulletCamera)
                {
                    EffectsRoot.SpawnHitEffect("Blood", hitDescriptor);
                }
                else
                {
                    // The bullet-camera blood prefab is turned along the bullet's path, from its
                    // source to the impact point.
                    Vector3 direction = hitDescriptor.position - hitDescriptor.sourcePosition;
                    UnityEngine.Object.Instantiate(ResourcesManager.Load<GameObject>("3D/SFX/Hits/BulletBlood_sniper"), hitDescriptor.position, Quaternion.LookRotation(direction.normalized));
                }

                // Play sound.
                if (!this.Beh.Ally)
                {
                    // The hit sound is played only for non-allies.
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ENEMY_HIT, Beh._transform.position);
                }
            }
        }

        /// <summary>
        /// PlayHitEffect(HitDescriptor).
        /// </summary>
        /// <param name="hitDescr">HitDescriptor hitDescr</param>
        protected void PlayHitEffect(HitDescriptor hitDescr)
        {
            // These three weapon types use the heavier human-hit effect instead of the common
            // blood effect.
            if ((hitDescr.weaponType == WeaponType.RAILGUN) || (hitDescr.weaponType == WeaponType.ANTI_TANK) || (hitDescr.weaponType == WeaponType.SHOTGUN))
            {
                EffectsRoot.SpawnHitEffect("HumanRailGunHit", hitDescr);
            }
            else
            {
                this.PlayCommonHitEffect(hitDescr);
            }
        }

        /// <summary>
        /// Is the implementation ready for Impact() yet.
        /// </summary>
        /// <returns>true if the implementation is ready, otherwise Impact() will return false.</returns>
        virtual protected bool CanBeImpact()
        {
            // Subclasses can return false to stop impact animations while they are active.
            return true;
        }

        /// <summary>
        /// CommonHit(HitDescriptor).<para />
        /// Will Impact(), that will change state to <see cref="AIHumanState_Impact"/>.
        /// </summary>
        /// <param name="hitDescriptor">Simple binded to <see cref="AIHumanState_Impact"/>.</param>
        private void CommonHit(HitDescriptor hitDescriptor)
        {
            // This runs after ApplyHit, so a character that is no longer alive here was killed by
            // this hit, and it dies in the current state's death pose.
            if (!this.Beh.IsAlive)
            {
                PlayHitEffect(hitDescriptor);
                Die(hitDescriptor, false, this.CurrentDeathPose);
            }
            else if (hitDescriptor.weaponType == WeaponType.FLAMETHROWER)
            {
                WeaponFlameData wfd = hitDescriptor.additionalData as WeaponFlameData;
                if (wfd != null)
                {
                    // The flame affector is always added. The switch to Burning needs a roll under
                    // confuseChance (0.2 gives 20%), an active BURNING affector and the character
                    // not sitting in a vehicle.
                    this.Beh.AddAffector(wfd, hitDescriptor);
                    if ((UnityEngine.Random.value < wfd.confuseChance) && this.Beh.HasAffector(AffectorType.BURNING) && (!this.Beh.IsVehicleSitters()))
                    {
                        this.Beh.StateMachine.ChangeState(new AIHumanState_Burning(wfd));
                    }
                }
            }
            else if (hitDescriptor.weaponType == WeaponType.TESLA)
            {
                WeaponTeslaData wtd = hitDescriptor.additionalData as WeaponTeslaData;
                if (wtd != null)
                {
                    // A tesla hit only stuns on a roll under StunChance; otherwise it has no
                    // effect here.
                    if (UnityEngine.Random.value < wtd.StunChance)
                    {
                        this.Beh.AddAffector(hitDescriptor.additionalData, hitDescriptor);
                    }
                }
            }
            else
            {
                // For ordinary weapons a non-ally can hear both the hit sound from
                // PlayCommonHitEffect and the pain sound below.
                this.PlayCommonHitEffect(hitDescriptor);

                // Play sound.
                if (!this.Beh.Ally)
                {
                    MainSingleton.SoundManager.PlaySound(
                        SoundManager.SOUND_ENEMY_PAIN,
                        this.Beh.transform.position);
                }

                // A new impact animation starts only if none is playing and the state allows it.
                if (!_impact && this.CanBeImpact())
                {
                    bool bStarted;
                    this.Beh.Model.StartImpact(
                        delegate
                        {
                            // When the impact animation ends, the flag is cleared and the weapon
                            // resumes shooting.
                            _impact = false;
                            this.Beh.Weapon.OnAIStartShooting();
                        },
                        this.CurrentImpactPose,
                        hitDescriptor.weaponType == WeaponType.RIFLE,
                        out bStarted);
                    // The flag is set only if the model reports that the impact really started.
                    _impact = bStarted;
                    this.Beh.Weapon.OnShootingEnd();

                    // For non-rifle hits the flag is cleared after 0.1 s regardless of the
                    // animation, so later hits can trigger impacts again sooner; rifle hits keep
                    // it until the animation ends.
                    if (hitDescriptor.weaponType != WeaponType.RIFLE && _impact)
                    {
                        this.Beh.StartCoroutine(this.ResetImpact(delegate { _impact = false; }, 0.1f));
                    }
                }
            }
        }

        /// <summary>
        /// ResetImpact(AIModel.AIAnimationEndedDelegate, float)
        /// </summary>
        /// <param name="onEnd">AIAnimationEndedDelegate onEnd</param>
        /// <param name="delay">float delay</param>
        /// <returns>ResetImpact(AIModel.AIAnimationEndedDelegate onEnd, float delay)</returns>
        private IEnumerator ResetImpact(AIModel.AIAnimationEndedDelegate onEnd, float delay)
        {
            // The wait uses scaled game time, and onEnd runs once when it is over.
            yield return new WaitForSeconds(delay);
            onEnd();
        }

        /// <summary>
        /// OnHit(HitDescriptor).
        /// </summary>
        /// <param name="hitDescriptor">HitDescriptor hitDescriptor</param>
        public override void OnHit(HitDescriptor hitDescriptor)
        {
            // Damage and reactions happen only if the behaviour accepts this hit.
            if (this.Beh.CanApplyHit(hitDescriptor))
            {
                this.Beh.ApplyHit(hitDescriptor);
                this.CommonHit(hitDescriptor);
            }
        }

        /// <summary>
        /// Gets CurrentDeathPose
        /// </summary>
        public override AIHuman_DeathPoseType CurrentDeathPose
        {
            get { return AIHuman_DeathPoseType.PoseStanding; }
        }

        /// <summary>
        /// Gets CurrentImpactPose
        /// </summary>
        public override AIHuman_ImpactPoseType CurrentImpactPose
        {
            get { return AIHuman_ImpactPoseType.None; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid targete.
        /// </summary>
        public override bool IsValidAITarget
        {
            get { return true; }
        }

        /// <summary>
        /// IsVehicleSitters()
        /// </summary>
        /// <returns>false</returns>
        public override bool IsVehicleSitters()
        {
            return false;
        }

        /// <summary>
        /// DebugString()
        /// </summary>
        /// <returns>DebugString(), always returns ".", dummy.</returns>
        public override string DebugString()
        {
            return ".";
        }

        /// <summary>
        /// PauseWrapper(object).
        /// </summary>
        /// <param name="instruction">object instruction</param>
        /// <returns>PauseWrapper(object instruction)</returns>
        protected Coroutine PauseWrapper(object instruction)
        {
            // Runs the instruction inside a coroutine on the state machine and returns the
            // Coroutine handle, so the caller can yield on it as ShootingLoop does.
            return this.Beh.StateMachine.StartCoroutine(PauseWrapperCoroutine(instruction));
        }

        /// <summary>
        /// PauseWrapperCoroutine(object)
        /// </summary>
        /// <param name="instruction">object instruction</param>
        /// <returns>PauseWrapperCoroutine(object instruction)</returns>
        private IEnumerator PauseWrapperCoroutine(object instruction)
        {
            yield return instruction;
        }

        /// <summary>
        /// GoToFight(Type)
        /// </summary>
        /// <param name="prevStateType">Type prevStateType</param>
        protected void GoToFight(System.Type prevStateType)
        {
            // A dead character never changes state here.
            if (!this.Beh.IsAlive)
            {
                return;
            }

            float afraidTime = this.Beh.Hivemind.TimeToAfraid;
            // Fear comes first: it needs a positive Hivemind fear time, a non-ally, and a previous
            // state other than Afraid, which stops Afraid from looping into itself.
            if (afraidTime > 0.0f && !this.Beh.Ally && prevStateType != typeof(AIHumanState_Afraid))
            {
                this.Beh.StateMachine.ChangeState(new AIHumanState_Afraid(afraidTime));
            }
            else if (this.Beh.Ally)
            {
                this.Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
            }
            else if (this.Beh.enemyTargetType == EnemyTargetType.RUNNING_TARGET)
            {
                // A running target first looks for escape points near its position, taken from its
                // parent blocking object if it has one.
                var escapes = (null == this.Beh.ParentBlocking) ? null : this.Beh.ParentBlocking.GetPointsController().GetAvailableEscapepoints(this.Beh.transform.position, 0.0f);
                if ((null != escapes) && 0 < escapes.Count)
                {
                    // Random.Range with integers excludes the upper bound, so any index from 0 to
                    // Count−1 can be picked.
                    this.Beh.StateMachine.ChangeState(new AIHumanState_Escape(escapes[Random.Range(0, escapes.Count)].transform.position));
                }
                else
                {
                    // With no escape points, the Hivemind's escape spawn is used instead.
                    var spawner = this.Beh.Hivemind.RetrieveEscapeSpawn(this.Beh);
                    if (null != spawner)
                    {
                        this.Beh.StateMachine.ChangeState(new AIHumanState_Escape(spawner.transform.position));
                    }
                    else if (prevStateType != typeof(AIHumanState_JustSpawned))
                    {
                        this.Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
                    }
                }
            }
            else
            {
                EAdvanceType advanceType;
                // Other non-allies try to advance to a fire point chosen by the Hivemind.
                var fp = this.Beh.Hivemind.RetrieveAdvanceFirepoint(this.Beh, out advanceType);
                if (null != fp)
                {
                    this.Beh.StateMachine.ChangeState(new AIHumanState_AdvanceToFP(fp, advanceType));
                }
                else
                {
                    // If the parent spawner has no reachable fire points, a disposable spawner
                    // sends the character to the fire point loop and any other spawner removes it
                    // with SafeguardKill.
                    if ((null != this.Beh.ParentSpawner) && (null == this.Beh.ParentSpawner.ReachableFirepoints || 0 == this.Beh.ParentSpawner.ReachableFirepoints.Count))
                    {
                        if (this.Beh.ParentSpawner.IsDisposable())
                        {
                            this.Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
                        }
                        else
                        {
                            this.SafeguardKill();
                        }
                    }
                    else if (prevStateType != typeof(AIHumanState_JustSpawned))
                    {
                        // As with escaping, coming from JustSpawned leaves the state unchanged
                        // here.
                        this.Beh.StateMachine.ChangeState(new AIHumanState_FirepointLoop());
                    }
                }
            }
        }

        /// <summary>
        /// SafeguardKill()
        /// </summary>
        public void SafeguardKill()
        {
            HitDescriptor hitDescriptor = new HitDescriptor();
            // Health is removed before the switch to Death, which uses an empty hit descriptor and
            // the standing pose.
            this.Beh.RemoveHealth();
            this.Die(hitDescriptor, false, AIHuman_DeathPoseType.PoseStanding);
        }

        /// <summary>
        /// CreateAndBindGrenade(ref ControlledGrenade).
        /// </summary>
        /// <param name="gr">ref ControlledGrenade gr</param>
        protected void CreateAndBindGrenade(ref ControlledGrenade gr)
        {
            // The new grenade is written back through the ref parameter and attached to the
            // model's grenade bind dummy.
            gr = MainSingleton.ProjectileFactory.CreateControlledGrenade();
            gr.BindTo(this.Beh.Model.GrenadeBindDummy);
        }

        /// <summary>
        /// _impact
        /// </summary>
        private bool _impact;
    }
}
