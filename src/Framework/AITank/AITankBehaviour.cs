/*
 * Runs one AI-controlled tank. InitByParameters caches the model and weapon components and builds
 * a state machine that gets the tank as its context. OnSpawn places the tank on its spawner's
 * trajectories, loads an XML behaviour script, and scales health and weapon damage by the
 * hivemind's multipliers. Each frame, Update fades the audio and steps the state machine. Hits go
 * through CanApplyHit and RecalculateDamage. When health runs out, the tank frees its seats and
 * hivemind tickets, explodes, and after a delay swaps in a burning wreck and parks.
 * InitByParameters must run after Awake and before OnSpawn or Start, because those use the cached
 * transform and the state machine.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using Normandy.AIHuman;
using System;
using static VehicleParameters;
using Normandy.AITank;
using System.Xml;
using System.IO;

namespace Normandy.AITank
{
	public class AITankBehaviour : AIBehaviour, IContext
	{	
		/// <summary>
		/// Settings for this vehicle. OnSpawn overwrites Speed when the request has a positive
		/// MaxSpeed. CreateDestroyedModel removes burning dummy names it cannot find, so these
		/// settings change while the game runs.
		/// </summary>
		public VehicleBehaviourParameters vehicleParameters;
			
		/// <summary>
		/// Created in InitByParameters and null until then. Update checks for null, but OnSpawn,
		/// OnPark, Start and LoadScriptAITank call it without a check.
		/// </summary>
		AIStateMachine _stateMachine;
		private AITankModel _theModel;
		
		public AITankModel Model { get { return _theModel; } }
		
		public  AITankSpawner ParentSpawner;

        /// <summary>
        /// Set by InitByParameters and cleared by whichever of OnSpawn or Start runs first. If
        /// OnSpawn runs first, it skips InitModel and Start does the init. If Start runs first, it
        /// parks the tank and a later OnSpawn does the init. Either way, the model is set up once
        /// for the first spawn.
        /// </summary>
        private bool _needPark      = false;
        private bool _pause = false;

		/// <summary>
		/// Damage scale passed to the machine gun on each burst. OnSpawn sets it through
		/// GetMachineGunDamageMultiplier.
		/// </summary>
		private float _machineGunDamageMultiplier = 1.0f;
		/// <summary>
		/// Damage scale passed to the main gun on each shot. OnSpawn sets it through
		/// GetTankGunDamageMultiplier.
		/// </summary>
		private float _tankGunDamageMultiplier = 1.0f;

        private int _lastIndexTrajectory = 0;
        public GameObject Explosion;
        /// <summary>
        /// Trajectories from the spawner. ApplyTrajectory replaces them only when the new array is
        /// not empty.
        /// </summary>
        private Trajectory[] _moveTrajectory = null;
		private ITrajectoryMover _moveTrajectoryFirstMovier = null;
		
		public string TankAI = "default";

        private bool _isDefending = false;
		
		private Vector3 _aimTarget;
		
		/// <summary>
		/// Seats built by InitVehicleSlots. They are registered with the hivemind and destroyed by
		/// DestroyFirePoints.
		/// </summary>
		List<AIHumanFirePoint_Base>	_vehicleSits = new List<AIHumanFirePoint_Base>();

        private GunTankWeaponBehaviour _barrelWeaponBehaviour = null;
        private MachineGunTankWeaponBehaviour _machinegunWeaponBehaviour = null;

        private Transform _explosionDummy;

        public Transform _transform;
		
		public Vector3 LastPoint = Vector3.zero;

        /// <summary>
        /// Fade factor for the engine and tread volume, kept between 0 and 1 by UpdateEngineVolume.
        /// </summary>
        private float _muteMiltiplier;
        private bool _mute;

        /// <summary>
        /// Last position resolved by GetTargetPositionByType. The CURRENT_TARGET case returns it
        /// again.
        /// </summary>
        private Vector3 _currentTargetPosition;

        public override void SetPause(bool pause)
        {
            _pause = pause;
        }
		
		private AudioSourceWrapper _engineAudioSource = null;
        private AudioSourceWrapper _treadsAudioSource = null;

        /// <summary>
        /// While true, InitModel does nothing. The parameterless DestroyFirePoints clears it, so
        /// tearing down seats re-enables model init.
        /// </summary>
        private bool _needSkipInitModel = false;

        public override ISpawner SpawnObject { set { ParentSpawner = value as AITankSpawner; } get { return ParentSpawner; } }
		
		public List<AIHumanFirePoint_Base> VehicleSits { get { return _vehicleSits; } }

		/// <summary>
		/// Returns null until ApplyTrajectory has stored a non-empty array. After that it returns
		/// the entry at the current index.
		/// </summary>
		public Trajectory CurrentTrajectory
		{
			get
			{
                if(_moveTrajectory == null)
                {
                    return null;
                }

				if(_lastIndexTrajectory < 0 && _lastIndexTrajectory >= _moveTrajectory.Length)
                {
                    return null;
                }

				return _moveTrajectory[_lastIndexTrajectory];
			}
		}

		public ITrajectoryMover CurrentTrajectoryMovier{get{return _moveTrajectoryFirstMovier;}}

        /// <summary>
        /// A Unity null check on the spawner. Without a spawner the factor is 1.
        /// </summary>
        public float SpeedMultiplier { get { return ParentSpawner ? ParentSpawner.speedMultiplier : 1f; } }
		
		public Vector3 LastPosition {get; private set;}

        public bool IsDefending
        {
            get { return _isDefending; }
        }

        /// <summary>
        /// Index of the fire point chosen last, or -1 when none. The FIRE_POINT case sets it, and
        /// the other trajectory and player targets reset it.
        /// </summary>
        private int _lastIndexFire = -1;
		
        public bool NeedSkipInitModel
        {
            get
            {
                return _needSkipInitModel;
            }

            set { _needSkipInitModel = value; }
        }

        /// <summary>
        /// Asks the current trajectory whether the tank's position lies in a fire segment. It needs
        /// a trajectory to be set.
        /// </summary>
        public bool IsInShotingZone
		{
			get
			{
                return CurrentTrajectory.GetPositionInFireSegment(_transform.position);
			}
        }

        /// <summary>
        /// Reads _transform, so Awake must have run first. The ChangeBlocking subscription made
        /// here is removed in OnDestroy.
        /// </summary>
        public void InitByParameters()
        {
            _theModel = GetComponent<AITankModel>();
            _barrelWeaponBehaviour = GetComponent<GunTankWeaponBehaviour>();
            _machinegunWeaponBehaviour = GetComponent<MachineGunTankWeaponBehaviour>();
            _explosionDummy = Utils.FindTransformRecursive(_transform, vehicleParameters.ExplosionDummyTransformName);

            _stateMachine = new AIStateMachine();
            _stateMachine.Init(this);
            // Tells OnSpawn and Start that the model still needs its first setup.
            _needPark = true;
			
			GameMessenger.Subscribe(GameMessenger.Messages.ChangeBlocking, this);
        }
		
		/// <summary>
		/// Caches the transform that most of this class reads, including InitByParameters.
		/// </summary>
		private void Awake()
		{
			_transform = transform;
		}
		
		private void OnDestroy()
		{
			GameMessenger.Unsubscribe(GameMessenger.Messages.ChangeBlocking, this);
		}
		
		/// <summary>
		/// Clears existing seats first, so repeated calls do not stack duplicates. Each slot is
		/// looked up by dummy name under the model's transform. A slot whose dummy is missing gets
		/// no seat. Because this reads _theModel._transform, InitModel calls it only after the
		/// model's Init.
		/// </summary>
		public void InitVehicleSlots()
		{
            DestroyFirePoints();

			foreach(VehicleSlot vehicleSlot in vehicleParameters.HumanSlots)
			{
                vehicleSlot.TransformSlot = Utils.FindTransformRecursive(_theModel._transform, vehicleSlot.DummyName, true);
				                
				if(vehicleSlot.TransformSlot != null)
				{
                    // The seat object is parented to the slot dummy with zero local offset and
                    // identity rotation, so it sits exactly at the dummy.
                    GameObject firePointObj = new GameObject();
                    firePointObj.transform.parent = vehicleSlot.TransformSlot;
                    firePointObj.transform.localPosition = Vector3.zero;
                    firePointObj.transform.localRotation = Quaternion.identity;

					AIHumanFirePoint_VehicleSit vhSit = firePointObj.AddComponent<AIHumanFirePoint_VehicleSit>();
                    _vehicleSits.Add(vhSit);

                    // Each slot gets a new dummy path pointing at the seat object before the seat
                    // is initialised with the slot.
                    vehicleSlot.DummyPath = new AIHumanDummyPath();
                    vehicleSlot.DummyPath.dummy = firePointObj.AddComponent<DesignDummy>();
					vhSit.Init(ParentBlocking, vehicleSlot);
				}
			}
		}
		
		/// <summary>
		/// Enables or disables the weapons, the model's colliders and renderers, the model
		/// component and this behaviour together. Hiding does not touch the audio sources. Only a
		/// show with an engine sound configured rebuilds them.
		/// </summary>
		public void SetVisible(bool visible)
		{
			if (_barrelWeaponBehaviour != null)
				_barrelWeaponBehaviour.enabled = visible;
		
			if (_machinegunWeaponBehaviour != null)
				_machinegunWeaponBehaviour.enabled = visible;

			if (_theModel != null)
			{
				Utils.SetEnableGameObjectColliders(_theModel._transform.gameObject, visible);
	            Utils.SetVisibilityForGameObject(_theModel._transform.gameObject, visible);
			}

			if(visible && !string.IsNullOrEmpty(vehicleParameters.EngineSound))
            {
                // Old audio objects are destroyed before new ones are created, so repeated shows
                // do not leave extra sources behind.
                if (_engineAudioSource != null)
                {
                    Destroy(_engineAudioSource.gameObject);
                }
                
                _engineAudioSource = new GameObject("TankEngineAudioSource", typeof(AudioSourceWrapper)).GetComponent<AudioSourceWrapper>();
                _engineAudioSource.Init(this.transform);

                if (_treadsAudioSource != null)
                {
                    Destroy(_treadsAudioSource.gameObject);
                }

                _treadsAudioSource = new GameObject("TankTreadsAudioSource", typeof(AudioSourceWrapper)).GetComponent<AudioSourceWrapper>();
                _treadsAudioSource.Init(this.transform);
				
                MainSingleton.SoundManager.PlaySound(_engineAudioSource, vehicleParameters.EngineSound, 1f);
								
				// A fresh show starts at full volume and unmuted, whatever the mute state was
				// before.
				_muteMiltiplier = 1f;
				_mute = false;
            }

			_theModel.enabled = visible;
			
            this.enabled = visible;
        }
		
		/// <summary>
		/// Only sets the target. UpdateEngineVolume moves the volume toward it at one unit per
		/// second of game time, so a full fade takes one second.
		/// </summary>
		public void MuteSounds(bool mute)
		{
			_mute = mute;
		}
		
		/// <summary>
		/// Does nothing until SetVisible(true) has created the tread source, or when no tread sound
		/// is configured.
		/// </summary>
		public void StartTreadsSound()
        {
            if (_treadsAudioSource == null || vehicleParameters == null || string.IsNullOrEmpty(vehicleParameters.TreadsSound))
            {
                return;
            }

            MainSingleton.SoundManager.PlaySound(_treadsAudioSource, vehicleParameters.TreadsSound, 1f);
        }

        public void StopTreadsSound()
        {
            if (_treadsAudioSource == null)
            {
                return;
            }

            // Passes 1 to Stop, while StopSounds passes 0.
            _treadsAudioSource.Stop(1.0f);
        }
		
		/// <summary>
		/// Places the tank, applies its trajectories and script, scales its stats, then picks the
		/// starting state. The tank only accepts hits while Activated is true.
		/// </summary>
		public override void OnSpawn(IBlocking parentBlocking, ISpawner parentSpawner, EnemySetting request, bool prespawn)
        {
			base.OnSpawn(parentBlocking, parentSpawner, request, prespawn);
			
			ParentBlocking = parentBlocking;
			ParentSpawner = parentSpawner as AITankSpawner;

			if (ParentSpawner != null)
            {
                ApplyTrajectory(ParentSpawner.GetMoveTrajectories());
				
				// The spawner's object gets a human spawner, created if missing. It is started for
				// this blocking and added to the spawners controller once, because the Contains
				// check prevents duplicates when the tank respawns.
				AIHumanSpawner humanSpawner = Util.GetOrAddComponent<AIHumanSpawner>(ParentSpawner.gameObject);
				ParentSpawner.SetHumanSpawner(humanSpawner);
                humanSpawner.StartSpawner(parentBlocking, false);
                if (!parentBlocking.GetSpawnersController().HumanSpawners.Contains(humanSpawner)) parentBlocking.GetSpawnersController().HumanSpawners.Add(humanSpawner);				
				// The 90° yaw is multiplied on the left, so it turns the start rotation about
				// world up. For example, a start yaw of 0 gives a tank yaw of 90.
				_transform.rotation = Quaternion.AngleAxis(90f, Vector3.up) * parentSpawner.StartTransform.rotation;
				_transform.position = parentSpawner.StartTransform.position;
			}

			LastPoint = Vector3.zero;

			// A request with its own AI name replaces TankAI and loads that script right away.
			// MaxSpeed overrides the speed only when it is above 0.
			if (!string.IsNullOrEmpty(request.EnemyAI))
			{
				TankAI = request.EnemyAI;

                vehicleParameters.Speed = request.MaxSpeed > 0 ? request.MaxSpeed : vehicleParameters.Speed;

				LoadScriptAITank(TankAI);
			}

            // Health is scaled by the hivemind factor. For example, MaxHealth 500 with a
            // multiplier of 1.5 gives 750, and current health is reset to that full value.
            float multiplierHP = GetHPMultiplier();
            MaxHealth = vehicleParameters.MaxHealth * multiplierHP;
			_health = MaxHealth;
			_machineGunDamageMultiplier = GetMachineGunDamageMultiplier();
			_tankGunDamageMultiplier = GetTankGunDamageMultiplier();

            // On the first spawn after InitByParameters this is skipped and Start sets the model
            // up. Later spawns initialise it here.
            if (!_needPark)
            {
                InitModel();
            }

            _needPark = false;
			
			Activated = false;
			
			// A prespawned tank stays inactive in the prespawn state. Otherwise the tank is
			// activated, and it enters Idle only when no script was loaded, because a loaded
			// script has already set its own state.
			if (prespawn)
			{
				_stateMachine.ChangeState(new AIState_Prespawn());
			}
			else
			{
				if (string.IsNullOrEmpty(request.EnemyAI))
				{
					_stateMachine.ChangeState(new AIState_Idle());
				}
				Activated = true;
            }
        }
		
		/// <summary>
		/// Reloads the script on every activation, which resets the state machine from the XML.
		/// </summary>
		public override void Activate()
		{			
			base.Activate();
			
			LoadScriptAITank(TankAI);
		}

        /// <summary>
        /// Stops early when the skip flag is set or no model was found. Otherwise it initialises
        /// the model, builds the seats, and registers them with the blocking's hivemind when there
        /// is one.
        /// </summary>
        private void InitModel()
        {
            if (_needSkipInitModel)
            {
                return;
            }

            if (_theModel == null)
            {
                return;
            }

            _theModel.Init();

            InitVehicleSlots();

            if (ParentBlocking != null && ParentBlocking.Hivemind != null)
            {
                ParentBlocking.Hivemind.RegisterFirePoints(this._vehicleSits);
            }
        }

        /// <summary>
        /// An empty array is ignored, and the previous trajectories stay in place. The mover comes
        /// from the first non-null trajectory. If every entry is null, the previous mover is kept.
        /// </summary>
        public void ApplyTrajectory(Trajectory[] moveTrajectory)
        {
            if(moveTrajectory.Length <= 0)
            {
                return;
            }

            _moveTrajectory = moveTrajectory;
            
            Trajectory trajectory = Array.Find(_moveTrajectory, t => t != null);
            
            if(trajectory != null)
            {
                _moveTrajectoryFirstMovier = trajectory.GetTrajectoryMovier();
            }
        }

        /// <summary>
        /// The hint point is the tank's position raised by HintUpPosition along world up.
        /// </summary>
        public override Vector3 GetHintPosition()
		{
            return _transform.position + Vector3.up * vehicleParameters.HintUpPosition;
		}

        /// <summary>
        /// Predicts a lethal hit without applying it, using the same RecalculateDamage as OnHit.
        /// Damage equal to health counts as lethal, so 40 damage against 40 health gives true.
        /// </summary>
        public override bool WillDead(HitDescriptor hitDescriptor)
		{
			float damage = RecalculateDamage(hitDescriptor);
			
			bool dead = damage >= _health;
			
			return dead;
		}

		/// <summary>
		/// A hit is refused when there is no descriptor, or when the tank has escaped, is inactive,
		/// is off the current blocking or is dead. Ally tanks also refuse ally-owned projectiles.
		/// Enemy tanks refuse projectiles from enemy humans and enemy tanks. Anything else is
		/// accepted, such as player fire on an enemy tank.
		/// </summary>
		public override bool CanApplyHit(HitDescriptor hitDescriptor)
		{
			bool can = true;
			
			if(hitDescriptor == null || this.Escaped || !this.Activated || !this.IsOnCurrentBlocking() || !this.IsAlive)
			{
				can = false;
			}
			else if(this.Ally && hitDescriptor.projectileOwner == WeaponOwner.Ally)
			{
				can = false;
			}
			else if(!this.Ally)
			{
				if(hitDescriptor.projectileOwner == WeaponOwner.EnemyHuman || hitDescriptor.projectileOwner == WeaponOwner.EnemyTank)
				{
					can = false;
				}
			}
			
			return can;
		}
		
		public void OnHit(HitDescriptor hitDescriptor)
		{
			// The metal hit effect is spawned before the check, so refused hits still show impact
			// effects.
			EffectsRoot.SpawnHitEffect("Metal", hitDescriptor);
			
			if((!CanApplyHit(hitDescriptor)))
			{
				return;
			}

			float damage = RecalculateDamage(hitDescriptor);

			_health -= damage;

			// Each tutorial step is completed only when the step before it is the current one, so
			// hits outside that sequence report nothing.
			if(!TutorialRoot.IsMainCompleted())
            {
                if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("HITS_TANK"))
                {
                    GameAnalytics.TutorialStepCompleted("HITS_TANK");
                }

                if (!(IsAlive) && GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("TANK_IS_DESTROYED"))
                {
                    GameAnalytics.TutorialStepCompleted("TANK_IS_DESTROYED");
                }
            }
			
			// On death: record statistics, announce the damage, free the seats marked as dead or
			// escaped, release the tank's gun tickets on the current blocking's hivemind, explode,
			// then start the delayed wreck swap.
			if(!IsAlive)
			{
                if (hitDescriptor.weaponType == WeaponType.ROCKET_LAUNCHER)
                {
                    GameStatistic.AddValue("killed_with_rocketlauncher", 1);
                }

                if (hitDescriptor.weaponType == WeaponType.GRENADE)
                {
                    GameStatistic.AddValue("killed_with_grenade", 1);
                }

                GameStatistic.AddValue("killed_tanks", 1);

                GameMessenger.Send(GameMessenger.Messages.TankGetDamage, this);
                CheckForDead();

                // Take care of firepoints 
                DestroyFirePoints(false);

                // Uses the level's current blocking, not ParentBlocking. The Unity null check and
                // the enabled check both have to pass.
                if (LevelRoot.CurrentBlocking.Hivemind && LevelRoot.CurrentBlocking.Hivemind.enabled)
                {
                    LevelRoot.CurrentBlocking.Hivemind.ReleaseTankShotGunTicket(this);
                    LevelRoot.CurrentBlocking.Hivemind.ReleaseTankShotMachinegunTicket(this);
                }

                if (Explosion != null)
                {
                    Vector3 explosionPosition = _transform.position;
                    if (_explosionDummy != null)
                    {
                        explosionPosition = _explosionDummy.position;
                    }
                    // The explosion is moved back along the screen-centre ray toward the camera
                    // and raised. With a camera offset of 2 and an up offset of 1, it lands 2
                    // units nearer the camera and 1 unit higher.
                    explosionPosition += -CameraRoot.ScreenCenterRay.direction * vehicleParameters.ExplosionToCameraOffset
                                         + Vector3.up * vehicleParameters.ExplosionUpOffset;

                    // The effect is parented to the tank so it moves with the tank. Its position
                    // and identity rotation are set again after parenting.
                    GameObject explosion = Instantiate(Explosion, explosionPosition, Quaternion.identity) as GameObject;
                    explosion.transform.parent = this.transform;
                    explosion.transform.position = explosionPosition;
                    explosion.transform.rotation = Quaternion.identity;
                    
                    ApplyExplosion(explosionPosition);
                    _theModel.StopAll();

                    // The slow-motion variant is chosen while the bullet camera is active.
                    string soundExplosionId = CameraRoot.BulletCameraInAction ? SoundManager.SOUND_TANK_EXPLOSION_SLOW_MOTION : SoundManager.SOUND_TANK_EXPLOSION;
                    MainSingleton.SoundManager.PlaySound(soundExplosionId, this.transform.position);
                }

                // The delayed destroy runs even when no Explosion prefab is set.
                StartCoroutine(WaitDelayAndDestroy());

			}
			else
			{
				// A hit the tank survives only matters here if it is a flamethrower hit carrying
				// flame data. That data is added as an affector.
				if (hitDescriptor.weaponType == WeaponType.FLAMETHROWER)
				{
                    WeaponFlameData flameData = hitDescriptor.additionalData as WeaponFlameData;
                    if (flameData == null)
                    {
                        return;
                    }
                    AddAffector(flameData, hitDescriptor);
				}
			}	
		}
		
		public void OnChangeBlocking()
		{
		}
		
		/// <summary>
		/// Creates a one-off area-damage explosion owned by the player. Both damage values equal
		/// ExplosionDamage, and both ranges are twice ExplosionRadius, so a radius of 5 gives
		/// ranges of 10. Because the owner is Player, CanApplyHit on other tanks treats it like
		/// player fire.
		/// </summary>
		private void ApplyExplosion(Vector3 position)
        {
            GameObject explosionObject = new GameObject("TankObjectExplosion", typeof(Explosion));
            explosionObject.transform.position = position;
            Explosion explosion = explosionObject.GetComponent<Explosion>();
			explosion.explosionType = EffectsRoot.ExplosionType.None;
            SerializableProjectileLaunchParameters parameters = new SerializableProjectileLaunchParameters();
            parameters.Owner = WeaponOwner.Player;
            parameters.Damage1 = vehicleParameters.ExplosionDamage;
            parameters.Damage2 = vehicleParameters.ExplosionDamage;
            parameters.Range1 = vehicleParameters.ExplosionRadius * 2f;
            parameters.Range2 = vehicleParameters.ExplosionRadius * 2f;
            parameters.FirePosition = position;
            parameters.EndPosition = position;
            parameters.WeaponType = WeaponType.VEHICLE_EXPLOSION;
            explosion.Fire(parameters);
		}

        /// <summary>
        /// Each seat is detached before Destroy. Unity destroys objects at the end of the frame, so
        /// detaching removes the seat from the hierarchy at once. The skip flag is cleared so
        /// InitModel can rebuild the seats.
        /// </summary>
        private void DestroyFirePoints()
        {
            foreach (AIHumanFirePoint_Base firePoint in _vehicleSits)
			{
                firePoint.transform.parent = null;
				Destroy(firePoint.gameObject);
			}
			
			_vehicleSits.Clear();
            _needSkipInitModel = false;
        }
		
        /// <summary>
        /// Unregisters the seats while the list is still full, then sets each vehicle slot's state.
        /// Park takes priority over escaped, and escaped over dead. Occupants are detached, and
        /// then the seats are destroyed.
        /// </summary>
        private void DestroyFirePoints(bool onPark)
		{
			if(_vehicleSits == null)
            {
                return;
            }

            if (ParentBlocking != null && ParentBlocking.Hivemind != null && ParentBlocking.Hivemind.enabled)
            {
                ParentBlocking.Hivemind.UnregisterFirePoints(this._vehicleSits);
            }

			foreach (AIHumanFirePoint_Base firePoint in _vehicleSits)
			{
                // Only vehicle seats carry a slot whose state can be set. Other seat types only
                // get their occupant detached.
                if (firePoint as AIHumanFirePoint_VehicleSit != null)
                {
                    if (onPark)
                    {
                        ((AIHumanFirePoint_VehicleSit)firePoint).Slot.VehicleState = VehicleState.Park_State;
                    }
                    else if (Escaped)
                    {
                        ((AIHumanFirePoint_VehicleSit)firePoint).Slot.VehicleState = VehicleState.Escaped_State;
                    }
                    else
                    {
						((AIHumanFirePoint_VehicleSit)firePoint).Slot.VehicleState = VehicleState.Dead_State;
                    }
                }

                if (firePoint.Occupier != null)
			    {
                    firePoint.Occupier.DetachFromCurrentFirePoint();
                }
            }

            DestroyFirePoints();
		}
		
		/// <summary>
		/// Switches to the park state before tearing down the seats, then hands off to the base
		/// class.
		/// </summary>
		public override void OnPark()
		{
			_stateMachine.ChangeState(new AIState_Park());
			DestroyFirePoints(true);
			
			base.OnPark();
		}

        /// <summary>
        /// The value is the hivemind's vehicle machine-gun factor, or 1 when there is no hivemind.
        /// Ally tanks get 0 unless the debug allies-damage flag is on, so their machine gun deals
        /// no damage. For example, an enemy tank with a factor of 1.2 keeps 1.2.
        /// </summary>
        private float GetMachineGunDamageMultiplier()
        {
            float multiplier = 1.0f;

            if (ParentBlocking != null && ParentBlocking.Hivemind != null)
            {
                multiplier = ParentBlocking.Hivemind.CurrentMachineGunDamageMultiplierVehicles;
            }

            if(Ally && !DebugRoot.AlliesDamage)
            {
                multiplier = 0f;
            }

            return multiplier;
        }

		/// <summary>
		/// Same rule as the machine-gun factor, but reads the hivemind's tank-gun factor.
		/// </summary>
		private float GetTankGunDamageMultiplier()
        {
            float multiplier = 1.0f;

            if (ParentBlocking != null && ParentBlocking.Hivemind != null)
            {
                multiplier = ParentBlocking.Hivemind.CurrentTankGunDamageMultiplierVehicles;
            }

            if(Ally && !DebugRoot.AlliesDamage)
            {
                multiplier = 0f;
            }
			
			return multiplier;
        }

        /// <summary>
        /// Unlike the damage factors, this has no ally rule. Allies get the hivemind's health scale
        /// too.
        /// </summary>
        private float GetHPMultiplier()
        {
            float multiplier = 1.0f;

            if (ParentBlocking != null && ParentBlocking.Hivemind != null)
            {
                multiplier = ParentBlocking.Hivemind.CurrentHPMultiplierVehicles;
            }

            return multiplier;
        }

        private IEnumerator Freeze(float duration)
        {
            _engineAudioSource.Stop(1f);
            StopTreadsSound();

            Model.StartFreeze();

            yield return new WaitForSeconds(duration);

            Model.EndFreeze();

            // Play engine sound again
            MainSingleton.SoundManager.PlaySound(_engineAudioSource, vehicleParameters.EngineSound, 1f);
        }

        /// <summary>
        /// After DelayDestroy seconds, silences the audio, builds the wreck, plays a second
        /// explosion sound and parks the tank. By then the seats were already freed on death, so
        /// parking finds an empty list.
        /// </summary>
        protected IEnumerator WaitDelayAndDestroy()
        {
            yield return new WaitForSeconds(vehicleParameters.DelayDestroy);
            
			StopSounds();
			
            CreateDestroyedModel(_transform, _theModel, _explosionDummy, Explosion, vehicleParameters, Const.EnemyTankLayer);

            string soundExplosionId = CameraRoot.BulletCameraInAction ? SoundManager.SOUND_TANK_EXPLOSION_SLOW_MOTION : SoundManager.SOUND_TANK_EXPLOSION;
            MainSingleton.SoundManager.PlaySound(soundExplosionId, this.transform.position);
            OnPark();
        }
		
		/// <summary>
		/// Static and based on ITankModel, so it depends only on its arguments. Returns null when
		/// the model has no destroyed prefab. Otherwise the wreck is created at the model's pose,
		/// parented to a holder that copies the parent's local rotation and world position, and
		/// tilted -90° about its local X axis.
		/// </summary>
		public static GameObject CreateDestroyedModel(Transform parent, ITankModel _theModel, Transform _explosionDummy, GameObject Explosion, VehicleBehaviourParameters vehicleParameters, int layer)
		{
			if(_theModel.GetDestroyedModel() != null)
            {
                GameObject destroyedTankObj = new GameObject("DestroyedTankGameObject");
                destroyedTankObj.transform.localRotation = parent.localRotation;
                destroyedTankObj.transform.position = parent.position;
                
				GameObject taiHider = Instantiate(_theModel.GetDestroyedModel(), _theModel.GetPosition(), _theModel.GetRotation()) as GameObject;
				taiHider.transform.parent = destroyedTankObj.transform;
				taiHider.transform.localRotation = taiHider.transform.localRotation*Quaternion.AngleAxis( -90, Vector3.right);
				
				AITankHider tankHider = taiHider.AddComponent<AITankHider>();

                // With an explosion dummy, the hider only gets that dummy's position. Without one,
                // it also gets the camera and up offsets and the Explosion prefab.
                if (_explosionDummy != null)
                {
                    tankHider.ExplosionPosition = _explosionDummy.position;
                }
                else
                {
                    tankHider.ExplosionPosition = parent.position;
                    tankHider.ExplosionToCameraOffset = vehicleParameters != null ? vehicleParameters.ExplosionToCameraOffset : 0f;
                    tankHider.ExplosionUpOffset = vehicleParameters != null ? vehicleParameters.ExplosionUpOffset : 0f;
                    tankHider.Explosion = Explosion;
                }

				tankHider.DelayHide = vehicleParameters != null ? vehicleParameters.DelayHide : 0f;

                Transform burningPivot = taiHider.transform;
                // Picks random burning dummy names until one resolves on the wreck. Names that do
                // not resolve are removed from the settings list, so the loop ends once a pivot is
                // found or the list is empty. If nothing resolves, the pivot stays at the wreck's
                // root.
                while (vehicleParameters != null && vehicleParameters.BurningDummyTransformNames.Count > 0 && burningPivot == taiHider.transform)
                {
                    string tname = vehicleParameters.BurningDummyTransformNames[UnityEngine.Random.Range(0, vehicleParameters.BurningDummyTransformNames.Count)];
                    Transform pivot = Utils.FindTransformRecursive(taiHider.transform, tname);
                    if (pivot != null)
                    {
                        burningPivot = pivot;
                    }
                    else
                    {
                        vehicleParameters.BurningDummyTransformNames.Remove(tname);
                    }
                }
                // One random burning effect is attached at the pivot with zero offset and a -90°
                // tilt about X. An asset that fails to load is skipped.
                if (vehicleParameters != null && vehicleParameters.BurningEffects.Count > 0)
                {
                    string effect = vehicleParameters.BurningEffects[UnityEngine.Random.Range(0, vehicleParameters.BurningEffects.Count)];
                    GameObject burningEffectP = ResourcesManager.LoadAndInstantiateAsset<GameObject>(effect);
                    if (burningEffectP != null)
                    {
                        burningEffectP.transform.parent = burningPivot;
                        burningEffectP.transform.localPosition = Vector3.zero;
                        burningEffectP.transform.localRotation = Quaternion.AngleAxis(-90, Vector3.right);
                    }
                }
                
                // The live model's colliders are turned off, and the wreck gets colliders built
                // from its box meshes plus the layer passed in.
                _theModel.DisableColliders();
                LevelBuilderUtility.ReplaceBoxMeshesWithColliders(taiHider.transform, null);
                AIModel.ApplyLayer(taiHider.transform, layer);

                return taiHider;
            }
			
			return null;
		}
		
		/// <summary>
		/// Passes 0 to Stop for both sources, unlike StopTreadsSound. Missing sources are skipped.
		/// </summary>
		public void StopSounds()
		{
			if (_engineAudioSource != null)
            {
                _engineAudioSource.Stop(0f);
            }

            if (_treadsAudioSource != null)
            {
                _treadsAudioSource.Stop(0f);
            }
		}

        /// <summary>
        /// Runs the other half of the _needPark handshake with OnSpawn. The tank parks if OnSpawn
        /// has not run yet, and otherwise sets up the model.
        /// </summary>
        void Start()
        {
            if (_needPark)
            {
                _needPark = false;
                _stateMachine.ChangeState(new AIState_Park());
            }
            else
            {
                InitModel();
            }
        }
		
		/// <summary>
		/// Moves the fade factor by the frame time toward 0 when muted and toward 1 otherwise. For
		/// example, muting at 1.0 gives 0.5 after half a second. Only sources that exist get the
		/// new factor.
		/// </summary>
		private void UpdateEngineVolume()
		{
			if(_mute)
			{
				_muteMiltiplier -= Time.deltaTime;
			}
			else
			{
				_muteMiltiplier += Time.deltaTime;
			}
			
			_muteMiltiplier = Mathf.Clamp01(_muteMiltiplier);
			
			if(_treadsAudioSource)
			{
				_treadsAudioSource.SoundMultiplier = _muteMiltiplier;
			}

			if(_engineAudioSource)
			{
				_engineAudioSource.SoundMultiplier = _muteMiltiplier;
			}
		}

        /// <summary>
        /// The audio fade keeps running while paused, and only the state machine stops.
        /// LastPosition is written after processing, so during the next frame it holds the position
        /// from the previous frame.
        /// </summary>
        void Update()
        {
			UpdateEngineVolume();
			
            if (_stateMachine != null && !_pause) 
            { 
                _stateMachine.Process();
            }
									
		    LastPosition = _transform.position;
        }

		public bool HasGun()
        {
            return (_barrelWeaponBehaviour != null);
        }

        /// <summary>
        /// Marks each living occupant that has not escaped as escaped, then the tank, then
        /// announces the escape.
        /// </summary>
        public void DoEscaped()
        {
            foreach (AIHumanFirePoint_Base firePoint in _vehicleSits)
            {
                if (firePoint.Occupier != null && firePoint.Occupier.IsAlive && !firePoint.Occupier.Escaped)
			    {
                    firePoint.Occupier.Escaped = true;
                }
            }

            Escaped = true;
            GameMessenger.Send(GameMessenger.Messages.AIEscape, this);
        }

        /// <summary>
        /// Does nothing when there is no main gun. Otherwise it fires with the tank-gun damage
        /// factor and plays the model's shot.
        /// </summary>
        public void BarrelShoot(Vector3 targetPos, VantagePoint playerVP)
        {
            if (HasGun())
            {
				_barrelWeaponBehaviour.PerformSingleShot(targetPos, playerVP, _tankGunDamageMultiplier);
                Model.DoShotGun();
            }
        }

        public bool HasMachineGun()
        {
            return (_machinegunWeaponBehaviour != null);
        }

        public void FireMachineGun()
        {
            if(HasMachineGun())
            {
				_machinegunWeaponBehaviour.FireMachineGun(_machineGunDamageMultiplier);
            }
        }

        public void StopFireMachineGun()
        {
            if (HasMachineGun())
            {
                _machinegunWeaponBehaviour.StopFireMachineGun();
            }
        }

        public override TargetInfo PointThatEnemyWillAim()
        {
            return new TargetInfo {
                point = _transform.position,
                health = Health
            };
        }

        /// <summary>
        /// The aim point is 2 units to the right and 1 unit up in the inner model's local frame,
        /// added to the model's position.
        /// </summary>
        public override TargetInfo PointThatPlayerWillAim()
        {
            return new TargetInfo
            {
                point = Model.transform.position + Model.Model.transform.TransformDirection(2f * Vector3.right + Vector3.up),
                health = Health
            };
        }

        /// <summary>
        /// Turns the hull toward the target on the flat plane. Returns false when yawSpeed is 0 or
        /// when the target is already within about 0.57° of the front or rear axis (|dot| ≤ 0.01).
        /// dirRot and lastAngle are written only when it turns.
        /// </summary>
        public bool RotateTankToTarget(Vector3 target, float yawSpeed, bool forceFullRotation, bool useClampMaxSpeed, bool moveForward, bool fixTurretAngle, ref float dirRot, ref float lastAngle)
        {
            if (yawSpeed == 0)
            {
                return false;
            }

            bool isRotating = false;
            Vector3 direction = target - _transform.position;
            direction.y = 0;
            float angleDot = Vector3.Dot(_transform.right, direction.normalized);

            if (Mathf.Abs(angleDot) > 0.01f)
            {
                // When reversing, the sign flips and the angle is measured from the rear, so the
                // back of the tank turns toward the target.
                dirRot = moveForward ? (angleDot < 0 ? -1 : 1) : (angleDot < 0 ? 1 : -1);
                lastAngle = Mathf.Abs(Vector3.Angle(moveForward ? _transform.forward : _transform.forward*(-1), direction.normalized));

                float rotSpeed = 0.0f;
                if (forceFullRotation)
                {
                    rotSpeed = dirRot * lastAngle;
                }
                else
                {
                    // The step is a fraction of the remaining angle, clamped between 0.05 and 0.2.
                    // For example, with lastAngle 40, yawSpeed 90 and dt 0.02, the fraction is
                    // 0.0089, which clamps to 0.05 for a 2° step. With the speed cap, that becomes
                    // min(2, 1.8) = 1.8°.
                    float speed = 0f;
                    speed = Mathf.LerpAngle(0, lastAngle, Mathf.Clamp((lastAngle / yawSpeed) * Time.deltaTime, 0.05f, 0.2f));

                    if (useClampMaxSpeed)
                    {
                        speed = Mathf.Clamp(speed, 0, yawSpeed * Time.deltaTime);
                    }

                    rotSpeed = dirRot * speed;
                }

                isRotating = true;
                _transform.rotation *= Quaternion.AngleAxis(rotSpeed, Vector3.up);

                // The turret gets the negated hull turn in radians, so it turns against the hull
                // by the same amount.
                if (fixTurretAngle)
                {
                    Model.AddTowerYawAngle(-rotSpeed * Mathf.Deg2Rad);
                }
            }
            
            return isRotating;
        }

		/// <summary>
		/// The path comes from TankAI and the construction type. The asset is parsed as an XML
		/// fragment with no resolver, so external references are not fetched. The state machine is
		/// then loaded, re-initialised with this tank and processed once, so the script's first
		/// state takes effect in this same call.
		/// </summary>
		public void LoadScriptAITank(string scriptPath)
		{	
			string filePath = GetFileNameByConstructionType(TankAI, vehicleParameters.ConstructionTankType);
			TextAsset asset = ResourcesManager.Load<TextAsset>(filePath);
			Stream stream = new MemoryStream(asset.bytes);
			XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(stream, settings))
			{
				_stateMachine.Load(reader);
				_stateMachine.Init(this);
				_stateMachine.Process();
			}		
		}

        void SpawnFakeEffect(GameObject go)
        {
            if (go!=null)
            {
                Explosion explosion = go.GetComponent<Explosion>();
                if(explosion!=null)
                {
                    Vector3 position = _transform.position + 
                        Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.up) * Vector3.forward * UnityEngine.Random.Range(4f, 6f);
                    Explosion e = Instantiate( explosion, position , _transform.rotation) as Explosion;
                    e.Fire(new SerializableProjectileLaunchParameters());
                }
            }
        
        }
		
		public AITankBehaviour GetAITankBehaviour()
		{
			return this;
		}

        /// <summary>
        /// pos defaults to the tank's position. The cases that read the trajectory return false
        /// when it is missing or has no points. Each successful case except CURRENT_TARGET stores
        /// the result for later CURRENT_TARGET requests.
        /// </summary>
        public bool GetTargetPositionByType(TargetTypeMove type, out Vector3 pos)
        {
            pos = _transform.position;
            switch (type)
            {
                case TargetTypeMove.FIRE_POINT:
                    {
                        if (CurrentTrajectory == null || CurrentTrajectory.Points.Length == 0)
                        {
                            return false;
                        }
                        List<TransformData> firePoints = CurrentTrajectory.GetFirePoints();
                        // A trajectory with no fire points sends the tank to its last point
                        // instead.
                        if (firePoints.Count == 0)
                        {
                            pos = CurrentTrajectory.Points[CurrentTrajectory.Points.Length - 1];
                            _currentTargetPosition = pos;
                            return true;
                        }
                        // Drops the previous pick so the same fire point is not chosen twice in a
                        // row. If the only fire point is the one picked last time, this returns
                        // false.
                        if (_lastIndexFire >= 0 && _lastIndexFire < firePoints.Count)
                        {
                            firePoints.RemoveAt(_lastIndexFire);
                        }
                        if (firePoints.Count == 0)
                        {
                            return false;
                        }
                        int tempIndex = UnityEngine.Random.Range(0, firePoints.Count);
                        // Maps the pick back to the full list. For example, with 4 points and a
                        // last pick of 1, a pick of 1 in the reduced list is index 2 of the full
                        // list, and a pick of 0 stays 0.
                        _lastIndexFire = (tempIndex >= _lastIndexFire) ? tempIndex + 1 : tempIndex;
                        pos = firePoints[tempIndex].Position;
                        _currentTargetPosition = pos;
                        return true;
                    }

                case TargetTypeMove.NEAREST_POINT:
                    {
                        if (CurrentTrajectory == null || CurrentTrajectory.Points.Length == 0)
                        {
                            return false;
                        }
                        TransformData data1, data2;
                        // Targets the start of the trajectory segment nearest the tank.
                        CurrentTrajectory.GetNearestSegment(_transform.position, out data1, out data2);
                        pos = data1.Position;
                        _currentTargetPosition = pos;
                        _lastIndexFire = -1;
                        return true;
                    }

                case TargetTypeMove.CURRENT_TARGET:
                    {
                        // Returns the stored target without checks. Before any target was
                        // resolved, that is Vector3.zero.
                        pos = _currentTargetPosition;
                        return true;
                    }

                case TargetTypeMove.LAST_POINT:
                    {
                        if (CurrentTrajectory == null || CurrentTrajectory.Points.Length == 0)
                        {
                            return false;
                        }
                        pos = CurrentTrajectory.Points[CurrentTrajectory.Points.Length - 1];
                        _currentTargetPosition = pos;
                        _lastIndexFire = -1;
                        return true;
                    }

                case TargetTypeMove.FIRST_POINT:
                    {
                        if (CurrentTrajectory == null || CurrentTrajectory.Points.Length == 0)
                        {
                            return false;
                        }
                        pos = CurrentTrajectory.Points[0];
                        _currentTargetPosition = pos;
                        _lastIndexFire = -1;
                        return true;
                    }

                case TargetTypeMove.PLAYER:
                {
                    // Fails while the player's blocking is not running.
                    if (!PlayerRoot.IsBlockingWork())
                    {
                        return false;
                    }
                    pos = PlayerRoot.Position;
                    _currentTargetPosition = pos;
                    _lastIndexFire = -1;
                    return true;
                }
            }
            return false;
        }
        
		/// <summary>
		/// Returns the speed factor of the nearest segment's start point. A trajectory must be set.
		/// </summary>
		public float GetKoefSpeedOfTrajectory()
		{
			TransformData data1, data2;
			CurrentTrajectory.GetNearestSegment(_transform.position, out data1, out data2);
			return data1.SpeedKoef;
		}
        
        public bool GetTargetFireByType(TargetTypeFire type, out Vector3 pos)
        {
            pos = _transform.position;

            // When ForceAllyTarget is set, the requested type is ignored and an ally is always
            // targeted.
            if(vehicleParameters.ForceAllyTarget)
            {
                type = TargetTypeFire.ALLY;
            }

            switch (type)
            {
                case TargetTypeFire.PLAYER:
                {
                    if(PlayerRoot.PointThatEnemyWillAim().notReady)
                    {
                        return false;
                    }

                    pos = PlayerRoot.PointThatEnemyWillAim().point;
                    return true;
                }

                case TargetTypeFire.FAKE_TARGET:
                {
                    // The fake target is found by name from the current blocking index. For
                    // example, index 3 looks for "FakeTarget3".
                    GameObject go = GameObject.Find("FakeTarget" + LevelRoot.Instance.CurrentBlockingIndex);

                    if (go)
                    {
                        pos = go.transform.position;
                        return true;
                    }
                }
				break;
				
				case TargetTypeFire.ALLY:
                {
                    // Takes the first living ally human whose aim point is ready, and only uses it
                    // when its reported health is above 0.
                    AIHumanBehaviour allyHuman = LevelRoot.CurrentBlocking.Hivemind.AllLivingHumans.Find( h => h.Ally && !h.PointThatEnemyWillAim().notReady);
					
					if(allyHuman)
					{
                        if(allyHuman.PointThatEnemyWillAim().health > 0)
                        {
                            pos = allyHuman.PointThatEnemyWillAim().point;
                            return true;
                        }
					}
                }
				break;
                
            }
            return false;
        }

        /// <summary>
        /// Flag with three parts: StateFinished sets it, IsStateFinished reads it, and
        /// ResetStateFinished clears it.
        /// </summary>
        private bool currentStateFinished = false;

        public void StateFinished()
        {
            currentStateFinished = true;
        }

        public bool IsStateFinished()
        {
            return currentStateFinished;
        }

        public void ResetStateFinished()
        {
            currentStateFinished = false;
        }

        /// <summary>
        /// Prefers the type-specific script when the asset bundles contain it, and otherwise falls
        /// back to the plain name. For example, "default" with CANNON gives "default_CANNON.xml" if
        /// that is present, and "default.xml" otherwise.
        /// </summary>
        public static string GetFileNameByConstructionType(string name, ConstructionTankType constructionTankType)
        {
            string filePath = "Assets/Configs/XML/TankScripts/" + name + GetPostfixByConstructionType(constructionTankType) + ".xml";

            if(Zenmetor.AssetBundles.AssetBundles.Contains(filePath))
            {
                return filePath;
            }

            return "Assets/Configs/XML/TankScripts/" + name + ".xml";
        }

        /// <summary>
        /// Types not listed map to an empty postfix, so their lookup resolves to the plain script
        /// name.
        /// </summary>
        public static string GetPostfixByConstructionType(ConstructionTankType constructionTankType)
        {
            switch (constructionTankType)
            {
                case ConstructionTankType.MACHINEGUN_IN_ARMOR_GUN_IN_TURRET: return "_MAGT";
                case ConstructionTankType.MACHINEGUN_IN_TURRET: return "_MT";
                case ConstructionTankType.MACHINEGUN_IN_TURRET_GUN_IN_TURRET: return "_MTGT";
                case ConstructionTankType.MACHINEGUN_IN_ARMOR_GUN_IN_ARMOR: return "_MAGA";
                case ConstructionTankType.CANNON: return "_CANNON";
                case ConstructionTankType.SELF_PROPELLED_GUN_ON_WHEELS: return "_SPGOW";
                case ConstructionTankType.GUN_IN_ARMOR: return "_GA";

                default: return string.Empty;
            }
        }

        /// <summary>
        /// Burning effects attach to the model's transform, not the behaviour's own transform.
        /// </summary>
        public override Transform BurningTransform()
        {
            return Model.transform;
        }
	}
}
