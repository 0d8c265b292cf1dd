/*
 * Runs an AI airplane from spawn to removal. OnSpawn places it at the spawner's start transform,
 * refills health and speed, calls the subclass Init hook and starts engine audio. Each Update then
 * flies it forward, runs a crash sequence once health is at or below zero, or destroys it once
 * _needDestroy is set. OnHit takes damage and adds light smoke. The crash swaps in the destroyed
 * model, spins and speeds the plane up, and explodes it on collision, after DelayDestroy seconds
 * or below height 1. Subclasses plug in through the virtual sound, Init, UpdateFly and UpdateFall
 * hooks, and AIAirPlaneModel supplies smoke anchors and shot barrels.
 */
using UnityEngine;

public class AIAirPlaneBase : AIBehaviour {
    public  GameObject  Explosion;
    public  GameObject  DestroyExplosion;
    public  GameObject  SmokeLightDamage;
    public  GameObject  SmokeHeavyDamage;
    protected AudioSourceWrapper audioWrapper;
    /// <summary>
    /// MaxSpeed is copied into _speed on every spawn, and _speed then keeps growing while the plane
    /// falls.
    /// </summary>
    public             float MaxSpeed            = 30f;
    protected          float _speed              = 30f;
    public             float ExplosionUpOffset      = 2f;
    public             float ExplosionToCameraOffset = 3f;
    /// <summary>
    /// Seconds a crashing plane may fall before it explodes. UpdateDestroyed subtracts each frame's
    /// deltaTime from this field itself.
    /// </summary>
    public             float DelayDestroy            = 4f;
    /// <summary>
    /// Together with DestroySpeedRollMax this bounds the random roll-speed cap that OnSpawn picks.
    /// </summary>
    public             float DestroySpeedRollMin     = 0.5f;
    public             float DestroySpeedRollMax     = 2f;
    public             float DestroyAccelaration     = 1f;
    private float      _destroySpeedRoll;
    private float      _destroySpeedRollMax    = 0.5f;
    /// <summary>
    /// Multiplied by frame time to give the roll speed. At 60 fps that is 100 * 0.0167 ≈ 1.67, so
    /// with the default cap range of 0.5 to 2 it is usually clamped to _destroySpeedRollMax.
    /// </summary>
    private float      _destroyAccRoll         = 100f;
    private float      _destroySpeedYaw        = 0.3f;
    private GameObject _lightSmoke;
    private GameObject _heavySmoke;
    private AIAirPlaneModel _theModel;
    /// <summary>
    /// Latch that lets MarkDestroy send its message and statistics only once per spawn. OnSpawn
    /// clears it.
    /// </summary>
    private bool            _changeStatistic;

    [HideInInspector]
    public AIGroupAirPlaneSpawner ParentSpawner;

    private IWeaponParameters _currentWeaponParameters;
    private bool              _hasLightSmoke;
    private bool              _hasHeavySmoke;
    /// <summary>
    /// Set on the first crash frame. From the next frame on, UpdateDestroyed also tries to spawn
    /// heavy smoke.
    /// </summary>
    private bool              _dead;
    /// <summary>
    /// When set, the next Update marks the plane as gone and destroys its GameObject. It is set by
    /// CollisionExplode and by subclasses, for example when a bomber escapes.
    /// </summary>
    protected bool            _needDestroy;
    /// <summary>
    /// Roll direction for the fall, taken from the bank angle at the moment of death.
    /// </summary>
    private bool              _dirRoll;

    /// <summary>
    /// The setter uses an "as" cast, so a spawner of any other type is stored as null.
    /// </summary>
    public override ISpawner SpawnObject {
        get { return ParentSpawner; }
        set { ParentSpawner = value as AIGroupAirPlaneSpawner; }
    }

    protected virtual void EngineSoundPlay() {}

    protected virtual void HitSoundPlay() {}

    /// <summary>
    /// The plane stays inactive from Awake until OnSpawn activates it.
    /// </summary>
    public void Awake() {
        _theModel = (base.gameObject.GetComponent(typeof(AIAirPlaneModel)) as AIAirPlaneModel);
        base.gameObject.SetActive(false);
    }

    public override void OnSpawn(IBlocking    parentBlocking,
                                 ISpawner     parentSpawner,
                                 EnemySetting request,
                                 bool         prespawn) {
        base.OnSpawn(parentBlocking,
                     parentSpawner,
                     request,
                     prespawn);
        // Without a spawner the plane keeps whatever pose it already had.
        if (parentSpawner != null) {
            base.transform.position = parentSpawner.StartTransform.position;
            base.transform.rotation = parentSpawner.StartTransform.rotation;
            ParentSpawner           = (parentSpawner as AIGroupAirPlaneSpawner);
        }

        ParentBlocking = parentBlocking;
        gameObject.SetActive(true);
        // Draws a new roll cap on each spawn, for example 1.3 from the default range of 0.5 to 2.
        _destroySpeedRollMax = Random.Range(DestroySpeedRollMin, DestroySpeedRollMax);
        _changeStatistic     = false;
        _health              = MaxHealth;
        _speed               = MaxSpeed;
        // Init runs after _speed is reset, so an override sees MaxSpeed. The bomber uses this to
        // work out its flight time.
        Init();
        // Creates a separate engine-audio GameObject on each spawn and hands it the plane's
        // transform.
        audioWrapper = new GameObject("AirPlaneEngine",
                                      typeof(AudioSourceWrapper)).GetComponent<AudioSourceWrapper>();
        audioWrapper.Init(transform);
        EngineSoundPlay();
    }

    private IWeaponParameters CurrentWeaponParameters {
        get {
            if (_currentWeaponParameters == null) {
                _currentWeaponParameters = new AIWeaponParametersTemp();
            }

            return _currentWeaponParameters;
        }
    }

    protected virtual void Init() {}

    public override void OnSelect() { AddAffector(new WeaponTurretData(), new HitDescriptor()); }

    public void OnHit(HitDescriptor hitDescr) {
        _health -= hitDescr.damage;
        // Only hits from STATIONARY_MAXON weapons add a turret affector. Every hit reduces health.
        if (hitDescr.weaponType == WeaponType.STATIONARY_MAXON) {
            AddAffector(new WeaponTurretData(), hitDescr);
        }

        // Light smoke starts on the first hit that leaves health below MaxHealth, and the flag
        // keeps it to a single instance.
        if (SmokeLightDamage != null && !_hasLightSmoke && _health / MaxHealth < 1f) {
            _hasLightSmoke = true;
            Transform transform = _theModel.LightSmoke;
            if (transform != null) {
                _lightSmoke = ((Instantiate(SmokeLightDamage,
                                            transform.position,
                                            transform.rotation) as GameObject));
                _lightSmoke.AddComponent<DestroyerParticleSystem>();
                if (_lightSmoke != null) {
                    _lightSmoke.transform.parent = transform;
                }
            }
        }
        // Every hit plays the hit sound and sends ResetDelayClearTarget, whether or not smoke was
        // added.
        HitSoundPlay();
        GameMessenger.Send(GameMessenger.Messages.ResetDelayClearTarget,
                           this);
    }

    /// <summary>
    /// Write-only and inverted: true clears the flag so SpawnSmoke may create heavy smoke, and
    /// false blocks it.
    /// </summary>
    protected bool ShowHeavySmoke { set { _hasHeavySmoke = !value; } }

    /// <summary>
    /// Called on every crash frame after the first. The _hasHeavySmoke flag limits it to one smoke
    /// object.
    /// </summary>
    private void SpawnSmoke() {
        if (SmokeHeavyDamage != null && !_hasHeavySmoke) {
            _hasHeavySmoke = true;
            Transform transform = _theModel.HeavySmoke;
            if (transform != null) {
                _heavySmoke = ((Instantiate(SmokeHeavyDamage,
                                            transform.position,
                                            transform.rotation) as GameObject));
                if (_heavySmoke != null) {
                    _heavySmoke.transform.parent = transform;
                    _heavySmoke.AddComponent<DestroyerParticleSystem>();
                    ParticleSystem smokeParticles = _heavySmoke.GetComponent<ParticleSystem>();
                    if (smokeParticles != null) {
                        // Gives each plane's heavy smoke a random grey, from 0.05 (near black) to
                        // 0.5 (mid grey).
                        float grey = Random.Range(0.05f, 0.5f);
                        smokeParticles.startColor = new Color(grey, grey, grey);
                    }
                }
            }
        }
    }

    /// <summary>
    /// AIDied is sent for any removal, including an escape. Kill statistics are counted only when
    /// health is at or below zero.
    /// </summary>
    private void MarkDestroy() {
        if (!_changeStatistic) {
            _changeStatistic = true;
            GameMessenger.Send(GameMessenger.Messages.AIDied,
                               this);
            if (_health <= 0f) {
                GameStatistic.AddValue("killed_airplanes", 1);
                // Bomber is tested before fighter, and each kill raises at most one of the two
                // type-specific counters.
                if ((this as AIAirPlaneBomber) != null) {
                    GameStatistic.AddValue("killed_bombers", 1);
                }
                else if ((this as AIAirPlaneFighter) != null) {
                    GameStatistic.AddValue("killed_fighters", 1);
                }
            }
        }
    }

    /// <summary>
    /// _needDestroy is checked first, so an exploded or escaped plane is removed even while its
    /// health is also zero. A zero deltaTime, such as while paused, skips flying.
    /// </summary>
    private void Update() {
        if (_needDestroy) {
            MarkDestroy();
            Destroy(base.gameObject);
        }
        else if (_health <= 0f) {
            MarkDestroy();
            UpdateDestroyed();
        }
        else {
            if (Time.deltaTime <= 0f) return;
            UpdateFly(Time.deltaTime);
        }
    }

    /// <summary>
    /// Moves _speed units per second along the nose. For example, 30 * 0.02 s gives 0.6 units.
    /// </summary>
    protected virtual void UpdateFly(float dt) {
        base.transform.position += base.transform.forward * dt * _speed;
    }

    /// <summary>
    /// Rolls the plane about its own forward axis, yaws it about world up in the opposite sense,
    /// and moves it forward at a speed that keeps rising.
    /// </summary>
    protected virtual void UpdateFall() {
        float yawStep  = 0f;
        float rollStep = 0f;
        if (_destroySpeedRoll < _destroySpeedRollMax) {
            // Assigns rather than accumulates, so the roll speed tracks the current frame time up
            // to the cap.
            _destroySpeedRoll = _destroyAccRoll * Time.deltaTime;
            if (_destroySpeedRoll > _destroySpeedRollMax) {
                _destroySpeedRoll = _destroySpeedRollMax;
            }
        }
        if (_dirRoll) {
            rollStep =  _destroySpeedRoll * Time.deltaTime;
            yawStep  = -_destroySpeedYaw  * Time.deltaTime;
        }
        else {
            rollStep = -_destroySpeedRoll * Time.deltaTime;
            yawStep  = _destroySpeedYaw   * Time.deltaTime;
        }
        // Speed grows by DestroyAccelaration per second. With the defaults it goes from 30 to 34
        // after 4 seconds of falling.
        _speed += DestroyAccelaration * Time.deltaTime;
        base.transform.RotateAround(Vector3.up,
                                    yawStep);
        base.transform.RotateAround(base.transform.forward,
                                    rollStep);
        base.transform.position += base.transform.forward * _speed * Time.deltaTime;
    }

    /// <summary>
    /// Any collision, with anything, blows the plane up.
    /// </summary>
    private void OnCollisionEnter(Collision collision) { CollisionExplode(); }

    private void CollisionExplode() {
        _needDestroy = true;
        // Heavy smoke is moved to the plane's parent and stopped, so it can fade out after the
        // plane is destroyed.
        if (_heavySmoke != null) {
            _heavySmoke.transform.parent = base.transform.parent;
            ParticleSystem smokeParticles = _heavySmoke.GetComponent<ParticleSystem>();
            if (smokeParticles != null) {
                smokeParticles.Stop();
            }
        }
        // The crash explosion is rotated -90 degrees about X rather than taking the plane's
        // rotation.
        GameObject gameObject = ((Instantiate(DestroyExplosion,
                                              base.transform.position,
                                              Quaternion.AngleAxis(-90f,
                                                                   Vector3.right)) as GameObject));
        if (gameObject != null) {
            gameObject.AddComponent<DestroyerParticleSystem>();
        }
    }

    private void UpdateDestroyed() {
        DelayDestroy -= Time.deltaTime;
        // Explodes once the delay runs out or the plane drops below y = 1. The !_needDestroy check
        // keeps this from happening twice.
        if (!_needDestroy && (DelayDestroy < 0f || base.transform.position.y < 1f)) {
            CollisionExplode();
        }
        // This test comes before _dead is set, so heavy smoke first appears on the second crash
        // frame.
        if (_dead) {
            SpawnSmoke();
        }
        if (!_dead) {
            _dead = true;
            if (_theModel != null) {
                _theModel.ChangeModelToDestroyModel();
            }
            if (Explosion != null) {
                GameObject gameObject = ((Instantiate(Explosion,
                                                      base.transform.position,
                                                      base.transform.rotation) as GameObject));
                gameObject.transform.parent = base.transform;
                gameObject.AddComponent<DestroyerParticleSystem>();
            }
            // Maps the Z euler angle into the range -180 to 180. For example, z = 350 gives
            // Repeat(530, 360) = 170, and 170 - 180 = -10, so _dirRoll is false.
            float roll = Mathf.Repeat(base.transform.eulerAngles.z + 180f,
                                      360f) - 180f;
            _dirRoll = (roll > 0f);
        }
        UpdateFall();
    }

    public override TargetInfo PointThatEnemyWillAim() {
        TargetInfo result = new TargetInfo();
        result.point    = base.transform.position;
        result.health   = Health;
        // The target is reported as not ready whenever PlayerRoot's blocking is not working.
        result.notReady = !PlayerRoot.IsBlockingWork();
        return result;
    }

    public override TargetInfo PointThatPlayerWillAim() { return PointThatEnemyWillAim(); }

    public override Vector3 GetHintPosition() { return (transform.position); }

    public virtual int GetShooterPositionCount() {
        return (_theModel == null ? 0 : _theModel.ShotBarrelCount);
    }

    public virtual Vector3 GetShooterPosition(int index) {
        // If there is no model or the index is out of range, this falls back to the plane's own
        // position.
        return (_theModel == null || index < 0 || index >= _theModel.ShotBarrelCount
                    ? base.transform.position
                    : _theModel.ShotBarrel(index).position);
    }

    public virtual Transform GetShooterTransform(int index) {
        return (_theModel == null || index < 0 || index >= _theModel.ShotBarrelCount
                    ? base.transform
                    : _theModel.ShotBarrel(index));
    }
}
