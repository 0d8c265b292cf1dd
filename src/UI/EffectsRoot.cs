/*
 * Manages battlefield effects: explosion particle objects are instantiated once in Start from
 * inspector templates, parked under this object, and then moved and replayed when PlayExplosion or
 * the ambient timers in Update ask for them. Bullet-hit effects and pooled SFX effects are loaded
 * by path into dictionaries keyed by material or effect name, and static methods reach the shared
 * instance through SingletonMonoBehaviour. OnStartPeaceTime and OnFinishPeaceTime toggle a flag
 * that Update reads to hide the background effect and pause the random ground explosions. When
 * additional particle effects are disabled in quality settings, the hit and SFX dictionaries stay
 * null, and the static hit and SFX methods return early, false or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class EffectsRoot : SingletonMonoBehaviour<EffectsRoot>
{
    /// <summary>
    /// PlayExplosion handles GrenadeExplosion, RocketExplosion, ParaBombExplosion, MineExplosion
    /// and AirStrike. The two water values and None fall to its default case and do nothing,
    /// because water is chosen there by the inWater flag instead.
    /// </summary>
    public enum ExplosionType
    {
        GrenadeExplosion,
        RocketExplosion,
        WaterGrenadeExplosion,
        WaterRocketExplosion,
        ParaBombExplosion,
        AirStrike,
        MineExplosion,
        None,
    }

    /// <summary>
    /// Template for the continuous background effect. It is instantiated once as
    /// _zenitkiEffectInstance, and only when additional particle effects are not disabled.
    /// </summary>
    public GameObject ExplosionsEffect;

    /// <summary>
    /// Each template below is instantiated once in Start and reused. The ground and water templates
    /// are also instantiated fresh by SpawnGroundExplosion and SpawnWaterExplosion.
    /// </summary>
    [Header("Ground exp. effect")] public GameObject RandomGroundExplosionTemplate;
    public GameObject RandomWaterExplosionTemplate;
    public GameObject GrenadeExplosionTemplate;
    public GameObject RocketExplosionTemplate;
    public GameObject ParaBombExplosionTemplate;
    public GameObject AirStrikeExplosion;
    /// <summary>
    /// Seconds between ambient ground explosions; each new delay is drawn uniformly between these
    /// two. Example: Min 2, Max 6, Random.value 0.25 gives 0.25 * 4 + 2 = 3 seconds.
    /// </summary>
    public float MinGroundExplosionDelay;
    public float MaxGroundExplosionDelay;
    /// <summary>
    /// Range of distances from the camera ray origin at which an ambient explosion is placed,
    /// before the downward sphere cast adjusts the point.
    /// </summary>
    public float MaxGroundExplosionDistance;
    public float MinGroundExplosionDistance;
    public float GroundExplosionLifeTime;
    public float MultiKillSlomoVelocity;

    [Header("MultiKillSlomo params")] public float MultiKillSlomoMinVelocity = 0.1f;
    public float MultiKillSlomoAcceleration = 0.4f;
    public float MultiKillSlomoMaxVelocity = 2;

    private GameObject _zenitkiEffectInstance;
    /// <summary>
    /// There is one shared object per explosion kind, so a second explosion of the same kind moves
    /// that object rather than creating another.
    /// </summary>
    private GameObject _groundExplosionParticleGameObject;
    private GameObject _waterExplosionParticleGameObject;
    private GameObject _grenadeExplosionParticleGameObject;
    private GameObject _rocketExplosionParticleGameObject;
    private GameObject _paraBombExplosionParticleGameObject;

    private float _multiKillSlomoVelocity;
    /// <summary>
    /// Range for the random delay between FlashLightPostEffect activations, drawn the same way as
    /// the ground explosion delay.
    /// </summary>
    public float MinFlashlightExplosionDelay;
    public float MaxFlashlightExplosionDelay;

    /// <summary>
    /// False during peace time. Start sets it to true after setup, and Update does nothing visual
    /// while it is false.
    /// </summary>
    private bool _needShowExplosion = false;
    /// <summary>
    /// Countdown timers decremented in Update. They are set to their maximums only inside the
    /// ExplosionsEffect branch of Start; otherwise they start at zero, so the first ambient event
    /// fires on the first gameplay frame.
    /// </summary>
    private float _groundExplosionDelay;
    private float _flashlightExplosionDelay;
    /// <summary>
    /// One cached, initially inactive instance per material name. It is null when additional
    /// particles are disabled or after OnDisable.
    /// </summary>
    private Dictionary<string, HitEffectCache> _hitEffects;

    /// <summary>
    /// Pools of reusable effect instances per effect name; an entry's busy flag marks it as handed
    /// out by CaptureSFXEffect.
    /// </summary>
    private Dictionary<string, List<HitEffectCache>> _sfxEffects;

    private AudioSourceWrapper _antigravitySphereSoundSource;

    private void Start()
    {
        // Placing the root at the origin makes local and world positions of the parented effects
        // coincide.
        transform.position = Vector3.zero;

        if (ExplosionsEffect != null
		&& (NormandyQualityRenderSettings.UseAdditionalParticleEffects != NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED)) 
		{
            _zenitkiEffectInstance = Instantiate(ExplosionsEffect) as GameObject;
            _zenitkiEffectInstance.transform.position = Vector3.zero;
            _zenitkiEffectInstance.transform.localPosition = Vector3.zero;
            _zenitkiEffectInstance.transform.localRotation = Quaternion.identity;
            // Assigning parent keeps the world position, so the instance stays at the origin it
            // was moved to above.
            _zenitkiEffectInstance.transform.parent = transform;

            _groundExplosionDelay = MaxGroundExplosionDelay;
            _flashlightExplosionDelay = MaxFlashlightExplosionDelay;
        }

        if (RandomGroundExplosionTemplate != null)
        {
            _groundExplosionParticleGameObject = Instantiate(RandomGroundExplosionTemplate) as GameObject;
            SetupEffect(_groundExplosionParticleGameObject);
        }

        if (RandomWaterExplosionTemplate != null)
        {
            _waterExplosionParticleGameObject = Instantiate(RandomWaterExplosionTemplate) as GameObject;
            SetupEffect(_waterExplosionParticleGameObject);
        }

        if (GrenadeExplosionTemplate)
        {
            _grenadeExplosionParticleGameObject = Instantiate(GrenadeExplosionTemplate) as GameObject;
            SetupEffect(_grenadeExplosionParticleGameObject);
        }

        if (RocketExplosionTemplate != null)
        {
            _rocketExplosionParticleGameObject = Instantiate(RocketExplosionTemplate) as GameObject;
            SetupEffect(_rocketExplosionParticleGameObject);
        }

        if (ParaBombExplosionTemplate != null)
        {
            _paraBombExplosionParticleGameObject = Instantiate(ParaBombExplosionTemplate) as GameObject;
            SetupEffect(_paraBombExplosionParticleGameObject);
        }

        // Preloads seven material hit effects and two SFX pools of three instances each; other
        // materials are loaded lazily on their first hit.
        if (NormandyQualityRenderSettings.UseAdditionalParticleEffects != NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED)
        {
            _hitEffects = new Dictionary<string, HitEffectCache>();
            InitiallyLoadHitEffect("Blood");
            InitiallyLoadHitEffect("Ground");
            InitiallyLoadHitEffect("Metal");
            InitiallyLoadHitEffect("Sand");
            InitiallyLoadHitEffect("Stone");
            InitiallyLoadHitEffect("Wood");
            InitiallyLoadHitEffect("Water");
            _sfxEffects = new Dictionary<string, List<HitEffectCache>>();
            InitiallyLoadSFXEffect("fire_human_hit", 3);
            InitiallyLoadSFXEffect("tesla_human_shock", 3);
        }

        _needShowExplosion = true;
        GameMessenger.Subscribe(GameMessenger.Messages.StartPeaceTime, this);
        GameMessenger.Subscribe(GameMessenger.Messages.FinishPeaceTime, this);
    }

    /// <summary>
    /// Every child ParticleSystem is stopped and has playOnAwake switched off, so a fresh instance
    /// does not fire at the origin; it plays only when an explosion method calls Play.
    /// </summary>
    private void SetupEffect(GameObject effect)
    {
        effect.layer = LayerMask.NameToLayer("medium_decoration");
        ParticleSystem[] psc = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in psc)
        {
            ps.Stop();
            ps.playOnAwake = false;
        }
        effect.transform.parent = transform;
    }

    /// <summary>
    /// Start runs only once in a component's lifetime, so re-enabling this component does not
    /// recreate these objects or the dictionaries cleared here.
    /// </summary>
    private void OnDisable()
    {
        if (_zenitkiEffectInstance)
        {
            Destroy(_zenitkiEffectInstance);
            _zenitkiEffectInstance = null;
        }

        if (_groundExplosionParticleGameObject)
        {
            Destroy(_groundExplosionParticleGameObject);
            _groundExplosionParticleGameObject = null;
        }

        if (_grenadeExplosionParticleGameObject)
        {
            Destroy(_grenadeExplosionParticleGameObject);
            _grenadeExplosionParticleGameObject = null;
        }

        if (_rocketExplosionParticleGameObject)
        {
            Destroy(_rocketExplosionParticleGameObject);
            _rocketExplosionParticleGameObject = null;
        }

        if (_paraBombExplosionParticleGameObject)
        {
            Destroy(_paraBombExplosionParticleGameObject);
            _paraBombExplosionParticleGameObject = null;
        }

        _hitEffects = null;
        _sfxEffects = null;
        GameMessenger.Unsubscribe(GameMessenger.Messages.StartPeaceTime, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.FinishPeaceTime, this);
    }

    private void GroundExplosionAtSpecificPosition(Vector3 position, bool waterExplosion)
    {
        // Both the ground and the water objects must exist; if either is missing, neither kind
        // plays.
        if (_groundExplosionParticleGameObject == null || _waterExplosionParticleGameObject == null)
        {
            return;
        }

        GameObject explosionToPlayObject = _groundExplosionParticleGameObject;
        if (waterExplosion)
        {
            explosionToPlayObject = _waterExplosionParticleGameObject;
            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_WATER_EXPLOSION, position);
        }
        else
        {
            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_GROUND_EXPLOSION, position);
        }

        explosionToPlayObject.transform.position = position;
        // Rotating -90 degrees about the x axis turns the system's forward axis to point straight
        // up.
        explosionToPlayObject.transform.rotation = Quaternion.AngleAxis(-90, Vector3.right);
        // The root of the object must carry a ParticleSystem component; Play with default
        // arguments also starts its child systems.
        explosionToPlayObject.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Moves the shared object, plays every child particle system, plays the named sound there, and
    /// starts each enabled CameraShake on it unless the player is immortal.
    /// </summary>
    private void ExplosionAtSpecificPosition(GameObject explosionParticleGameObject, Vector3 position, string soundName)
    {
        if (explosionParticleGameObject == null)
        {
            return;
        }

        explosionParticleGameObject.transform.position = position;
        ParticleSystem[] _particleSystems = explosionParticleGameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in _particleSystems)
        {
            particleSystem.Play();
        }

        MainSingleton.SoundManager.PlaySound(soundName, position);
        CameraShake[] _cameraShakes = explosionParticleGameObject.GetComponentsInChildren<CameraShake>();
        foreach (CameraShake cameraShake in _cameraShakes)
        {
            if (cameraShake.enabled && !SingletonMonoBehaviour<PlayerRoot>.Instance.PlayerImmortal)
            {
                cameraShake.StartCameraShake();
            }
        }
    }

    /// <summary>
    /// The water grenade and water rocket variants share one water object and differ only in the
    /// sound played.
    /// </summary>
    private void WaterGrenadeExplosionAtSpecificPosition(Vector3 position)
    {
        ExplosionAtSpecificPosition(_waterExplosionParticleGameObject, position, SoundManager.SOUND_GRENADE_EXPLOSION);
    }

    private void GrenadeExplosionAtSpecificPosition(Vector3 position)
    {
        ExplosionAtSpecificPosition(_grenadeExplosionParticleGameObject, position, SoundManager.SOUND_GRENADE_EXPLOSION);
    }

    private void WaterRocketExplosionAtSpecificPosition(Vector3 position)
    {
        ExplosionAtSpecificPosition(_waterExplosionParticleGameObject, position, SoundManager.SOUND_ROCKET_EXPLOSION);
    }

    private void RocketExplosionAtSpecificPosition(Vector3 position)
    {
        ExplosionAtSpecificPosition(_rocketExplosionParticleGameObject, position, SoundManager.SOUND_ROCKET_EXPLOSION);
    }

    private void ParaBombExplosionAtSpecificPosition(Vector3 position)
    {
        ExplosionAtSpecificPosition(_paraBombExplosionParticleGameObject, position, SoundManager.SOUND_ROCKET_EXPLOSION);
    }

    /// <summary>
    /// A mine reuses the grenade particle object but plays the mine sound.
    /// </summary>
    private void MineExplosionAtSpecificPosition(Vector3 position)
    {
        ExplosionAtSpecificPosition(_grenadeExplosionParticleGameObject, position, SoundManager.SOUND_MINE_EXPLOSION);
    }

    private void OnStartPeaceTime(float timeToAfraid)
    {
        // Update then hides the background effect and skips both timers, so they neither count
        // down nor fire until peace time ends.
        _needShowExplosion = false;
    }

    private void OnFinishPeaceTime()
    {
        _needShowExplosion = true;
    }

    private void Update()
    {
        // Nothing runs until a LevelRoot exists and gameplay has started.
        if (!SingletonMonoBehaviour<LevelRoot>.Exists || !LevelRoot.IsGameplayStarted)
        {
            return;
        }

        if (!_needShowExplosion)
        {
            // The activeSelf check makes the stop-and-hide run once per transition instead of
            // every frame; the show branch below mirrors it.
            if (_zenitkiEffectInstance != null && _zenitkiEffectInstance.activeSelf)
            {
                _zenitkiEffectInstance.GetComponentInChildren<ParticleSystem>().Stop();
                _zenitkiEffectInstance.SetActive(false);
            }
            return;
        }

        if (_zenitkiEffectInstance != null && !_zenitkiEffectInstance.activeSelf)
        {
            _zenitkiEffectInstance.SetActive(true);
            _zenitkiEffectInstance.GetComponentInChildren<ParticleSystem>().Play();
        }

        if (NormandyQualityRenderSettings.UseAdditionalParticleEffects != NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED)
        {
            _groundExplosionDelay -= Time.deltaTime;
            if (_groundExplosionDelay <= 0)
            {
                // Picks a yaw within the camera FOV centred on the view direction. Example: Fov 60
                // and randAngle 10 give a rotation of -20 degrees; with distanceCast 50 the point
                // lies 50 units along that direction from the ray origin.
                float distanceCast = Random.Range(MinGroundExplosionDistance, MaxGroundExplosionDistance);
                float randAngle = Random.Range(0f, CameraRoot.Fov);
                var rotation = Quaternion.LookRotation(CameraRoot.ScreenCenterRay.direction) * Quaternion.AngleAxis(randAngle - CameraRoot.Fov / 2, Vector3.up);
                var forward = rotation * Vector3.forward;
                var explosionsTargetPosition = CameraRoot.ScreenCenterRay.origin + forward * distanceCast;
                // Flattening to y = 0 gives the fallback height used when the sphere cast finds
                // nothing.
                explosionsTargetPosition.y = 0;
                var needExplode = true;
                var WaterExplosion = false;

                // Используем SphereCast
                var startSphereCastPosition = explosionsTargetPosition + Vector3.up * 20;
                int layerMask = 0xFFFF ^ ((1 << Const.PlayerLayer) & (1 << Const.AllyLayer) & (1 << Const.EnemyLayer) & (1 << Const.EnemyTankLayer) & (1 << Const.DestructibleObjectLayer));
                // The cast starts 20 units above the flattened point and travels 35 units down
                // with radius 0.5, so it reaches 15 units below y = 0. No layer mask is passed, so
                // it tests all layers.
                var sphereCastResult = Physics.SphereCastAll(startSphereCastPosition, 0.5f, Vector3.down, 35f);
                RaycastHit hitInfoSphereCast;
                // On a hit the explosion moves to the hit point, and a Water component on the hit
                // object switches it to the water effect and sound.
                if (Utils.ClosestRayCastHit(startSphereCastPosition, sphereCastResult, false,out hitInfoSphereCast))
                {
                    explosionsTargetPosition = hitInfoSphereCast.point;
                    if (hitInfoSphereCast.transform.gameObject.GetComponent<Water>())
                    {
                        WaterExplosion = true;
                    }             
                }

                if (needExplode)
                {
                    GroundExplosionAtSpecificPosition(explosionsTargetPosition, WaterExplosion);
                    // The next delay is scheduled only after an explosion plays, using the same
                    // uniform formula as the flashlight timer.
                    _groundExplosionDelay = ((1.0f * Random.value) * (MaxGroundExplosionDelay - MinGroundExplosionDelay) + MinGroundExplosionDelay);
                }
            }
        }

        if (NormandyQualityRenderSettings.UseAdditionalParticleEffects != NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED && SingletonMonoBehaviour<CameraRoot>.Exists)
        {
            _flashlightExplosionDelay -= Time.deltaTime;
            if (_flashlightExplosionDelay <= 0)
            {
                // The timer is rescheduled before enabling the effect, so each expiry enables
                // FlashLightPostEffect exactly once.
                _flashlightExplosionDelay = (1.0f * Random.value) * (MaxFlashlightExplosionDelay - MinFlashlightExplosionDelay) + MinFlashlightExplosionDelay;
                CameraRoot.EnableCustomSpecialEffect(typeof(FlashLightPostEffect));
            }
        }
    }

    private bool PositionFreeOfColliders(Vector3 explosionPosition)
    {
        // Returns true when no collider on layers 0 to 3 lies within 8 units of the point.
        return !Physics.CheckSphere(explosionPosition, 8f, 1 << 0 | 1 << 1 | 1 << 2 | 1 << 3);
    }

    /// <summary>
    /// Keys are compared case-sensitively. The result is true for the preloaded names and for any
    /// name loaded lazily by SpawnHitEffect.
    /// </summary>
    public static bool HasEffectForMaterial(string materialName)
    {
        if (SingletonMonoBehaviour<EffectsRoot>.Instance._hitEffects == null)
        {
            return false;
        }
        return SingletonMonoBehaviour<EffectsRoot>.Instance._hitEffects.ContainsKey(materialName);
    }

    private void InitiallyLoadHitEffect(string materialName)
    {
        // The prefab path is built from the material name, so "Metal" loads BulletMetal.
        // Dictionary.Add throws on a duplicate key, which is why callers check ContainsKey first.
        var prefab = ResourcesManager.Load("Assets/Resources/3D/SFX/Hits/Bullet" + materialName + ".prefab") as GameObject;
        HitEffectCache cache = new HitEffectCache();
        cache.gameObject = Instantiate(prefab) as GameObject;
        cache.gameObject.SetActive(false);
        cache.gameObject.transform.parent = transform;
        _hitEffects.Add(materialName, cache);
    }

    /// <summary>
    /// Appends size new inactive instances to the named pool, creating the list if needed, so
    /// repeated calls grow an existing pool rather than replacing it.
    /// </summary>
    private void InitiallyLoadSFXEffect(string materialName, int size)
    {
        var prefab = ResourcesManager.Load("Assets/Resources/3D/SFX/Effects/" + materialName + ".prefab") as GameObject;

        List<HitEffectCache> effectsbyName;
        if (!_sfxEffects.ContainsKey(materialName))
        {
            effectsbyName = new List<HitEffectCache>();
            _sfxEffects.Add(materialName, effectsbyName);
        }
        else
        {
            effectsbyName = _sfxEffects[materialName];
        }
        for (int i = 0; i < size; i++)
        {
            HitEffectCache cache = new HitEffectCache();
            cache.gameObject = Instantiate(prefab) as GameObject;
            cache.gameObject.SetActive(false);
            cache.gameObject.transform.parent = transform;
            effectsbyName.Add(cache);
        }
    }

    /// <summary>
    /// Lazily loads an unknown material, places and orients the single cached instance, and emits a
    /// burst from it. A matching surface sound then plays for ANTI_TANK and COMMON hits, whether or
    /// not a visual effect played.
    /// </summary>
    private void SpawnHitEffectInternal(string materialName, HitDescriptor hitDescriptor)
    {
        if (NormandyQualityRenderSettings.UseAdditionalParticleEffects == NormandyQualityRenderSettings.ADDITIONAL_PARTICLES_EFFECTS_USAGE.ADDITIONAL_PARTICLES_EFFECTS_DISABLED)
        {
            return;
        }
        bool hasMaterial = false;
        if (!_hitEffects.ContainsKey(materialName))
        {
            InitiallyLoadHitEffect(materialName);
            hasMaterial = _hitEffects.ContainsKey(materialName);
        }
        else
        {
            hasMaterial = true;
        }
        if (hasMaterial)
        {
            Quaternion hitEffectRotation = Quaternion.identity; // rotation of hit effect particles
            if (hitDescriptor.normal != Vector3.zero)
            {
                // FromToRotation turns the effect's forward axis onto the surface normal. A zero
                // normal keeps identity here and is handled after emission by facing the camera.
                hitEffectRotation = Quaternion.FromToRotation(Vector3.forward, hitDescriptor.normal);
            }
            HitEffectCache cache = _hitEffects[materialName];
            GameObject hitEffect = cache.gameObject;
            if (hitEffect == null)
            {
                Debug.Log(materialName);
            }
            hitEffect.transform.position = hitDescriptor.position;
            hitEffect.transform.rotation = hitEffectRotation;
            hitEffect.SetActive(true);
            // GetComponentsInChildren includes the root transform, so the root's own particle
            // system also emits. Emit spawns particles immediately, even when the system is not
            // playing.
            Transform[] particleEmitters = hitEffect.GetComponentsInChildren<Transform>();
            foreach (var particleEmitter in particleEmitters)
            {
                if (particleEmitter.particleSystem)
                {
                    var emitCountOverride = particleEmitter.GetComponent<EmissionCountOverride>();
                    if (emitCountOverride)
                    {
                        // An EmissionCountOverride on an emitter sets its burst size; emitters
                        // without one emit a single particle.
                        particleEmitter.particleSystem.Emit(emitCountOverride.EmitCount);
                    }
                    else
                    {
                        particleEmitter.particleSystem.Emit(1);
                    }
                }
            }

            if (hitDescriptor.normal == Vector3.zero)
            {
                hitEffect.transform.LookAt(CameraRoot.UnityCamera.transform);
            }
        }
        
        if (hitDescriptor.hitType == WeaponHitType.ANTI_TANK || hitDescriptor.hitType == WeaponHitType.COMMON)
        {
            // Matching is done on the lowercased name, so "Metal" and "metal" both select
            // SOUND_HIT_METAL. Blood and unknown materials fall to default and play no sound.
            switch (materialName.ToLower())
            {
                case "wood":
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_HIT_WOOD, hitDescriptor.position);
                    break;
                case "sand":
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_HIT_SAND, hitDescriptor.position);
                    break;
                case "metal":
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_HIT_METAL, hitDescriptor.position);
                    break;
                case "stone":
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_HIT_STONE, hitDescriptor.position);
                    break;
                case "ground":
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_HIT_GROUND, hitDescriptor.position);
                    break;
                case "water":
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_HIT_WATER, hitDescriptor.position);
                    break;
                default:
                    break;
            }
        }
    }

    public void AirStrikeExplosionAtSpecificPosition(Vector3 position)
    {
        // Each call creates a new instance that this class never destroys.
        Instantiate(AirStrikeExplosion, position, Quaternion.identity);
    }

    /// <summary>
    /// Holder for a pooled effect instance. The busy flag is used only by the SFX pools; hit
    /// effects keep one instance per material.
    /// </summary>
    private class HitEffectCache
    {
        public bool busy;
        public GameObject gameObject;
    }

    /// <summary>
    /// Static entry point that forwards to the singleton instance, so an EffectsRoot must exist
    /// when it is called.
    /// </summary>
    public static void SpawnHitEffect(string materialName, HitDescriptor hitDescriptor)
    {
        SingletonMonoBehaviour<EffectsRoot>.Instance.SpawnHitEffectInternal(materialName, hitDescriptor);
    }

    public static void SpawnWaterExplosion(Vector3 position)
    {
        // Unlike the shared object used by Update, each call makes its own instance, so several
        // water explosions can overlap.
        GameObject explosionParticle = Instantiate(SingletonMonoBehaviour<EffectsRoot>.Instance.RandomWaterExplosionTemplate, position, Quaternion.AngleAxis(-90, Vector3.right)) as GameObject;
        explosionParticle.GetComponent<ParticleSystem>().Play();
        // The instance is destroyed after the duration of the first ParticleSystem found,
        // searching the root first.
        Destroy(explosionParticle, explosionParticle.GetComponentInChildren<ParticleSystem>().duration);
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_WATER_EXPLOSION, position);
    }

    public static void SpawnGroundExplosion(Vector3 position)
    {
        GameObject explosionParticle = Instantiate(SingletonMonoBehaviour<EffectsRoot>.Instance.RandomGroundExplosionTemplate, position, Quaternion.AngleAxis(-90, Vector3.right)) as GameObject;
        explosionParticle.GetComponent<ParticleSystem>().Play();
        Destroy(explosionParticle, explosionParticle.GetComponentInChildren<ParticleSystem>().duration);
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_GROUND_EXPLOSION, position);
    }


    /// <summary>
    /// Example: RocketExplosion with inWater true plays the shared water object with the rocket
    /// sound. ParaBomb, Mine and AirStrike ignore inWater.
    /// </summary>
    public static void PlayExplosion(ExplosionType explosionType, Vector3 position, bool inWater)
    {
        switch (explosionType)
        {
            case ExplosionType.GrenadeExplosion:
                if (inWater)
                {
                    SingletonMonoBehaviour<EffectsRoot>.Instance.WaterGrenadeExplosionAtSpecificPosition(position);
                }
                else
                {
                    SingletonMonoBehaviour<EffectsRoot>.Instance.GrenadeExplosionAtSpecificPosition(position);
                }
                break;
            case ExplosionType.RocketExplosion:
                if (inWater)
                {
                    SingletonMonoBehaviour<EffectsRoot>.Instance.WaterRocketExplosionAtSpecificPosition(position);
                }
                else
                {
                    SingletonMonoBehaviour<EffectsRoot>.Instance.RocketExplosionAtSpecificPosition(position);
                }
                break;
            case ExplosionType.ParaBombExplosion:
                SingletonMonoBehaviour<EffectsRoot>.Instance.ParaBombExplosionAtSpecificPosition(position);
                break;
            case ExplosionType.MineExplosion:
                SingletonMonoBehaviour<EffectsRoot>.Instance.MineExplosionAtSpecificPosition(position);
                break;
            case ExplosionType.AirStrike:
                SingletonMonoBehaviour<EffectsRoot>.Instance.AirStrikeExplosionAtSpecificPosition(position);
                break;
            default:
                break;
        }
    }

    public static void StartMultiKillSlomo()
    {
    }

    /// <summary>
    /// Finds the pool entry holding the given object, marks it free and turns off emission while
    /// leaving it active, so particles already emitted can finish. Objects not found in the named
    /// pool are ignored.
    /// </summary>
    public static void ReleaseSFXEffect(string effectName, GameObject _burningEffectObject)
    {
        if (SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects == null || !SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects.ContainsKey(effectName))
        {
            return;
        }
        var effect = SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects[effectName].Find(sfx => sfx.gameObject == _burningEffectObject);
        if (effect != null)
        {
            effect.busy = false;
            foreach (var system in effect.gameObject.GetComponentsInChildren<ParticleSystem>())
            {
                system.enableEmission = false;
            }
        }
    }
    /// <summary>
    /// Destroyed instances compare equal to null in Unity and are pruned first. If every remaining
    /// entry is busy, the pool grows by two; for example, three busy entries lead to five, and the
    /// fourth is returned. Callers return the object with ReleaseSFXEffect using the same name.
    /// </summary>
    public static GameObject CaptureSFXEffect(string effectName)
    {
        if (SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects == null || !SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects.ContainsKey(effectName))
        {
            return null;
        }
        SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects[effectName].RemoveAll(sfx => sfx.gameObject == null);
        var effect = SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects[effectName].Find(sfx => !sfx.busy);
        if (effect == null)
        {
            SingletonMonoBehaviour<EffectsRoot>.Instance.InitiallyLoadSFXEffect(effectName, 2);
            effect = SingletonMonoBehaviour<EffectsRoot>.Instance._sfxEffects[effectName].Find(sfx => !sfx.busy);
        }
        foreach (var system in effect.gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            // Re-enables emission and renderers, since ReleaseSFXEffect switched emission off
            // while leaving the object active.
            system.enableEmission = true;
            system.renderer.enabled = true;
        }
        effect.gameObject.SetActive(true);
        effect.busy = true;
        return effect.gameObject;
    }
}
