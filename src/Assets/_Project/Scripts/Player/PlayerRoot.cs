/*
 * Owns the player character's health, damage, death, revive immunity, low-health feedback, medkit
 * use and the assembled body and tank models, and exposes most of this through static accessors on
 * the singleton instance. Awake moves the authored children under a container, builds the default
 * skinned model, creates the tank model and audio source, disables everything and subscribes to
 * game messages whose handlers are the On... methods further down. Each change to health goes
 * through the private Health setter, which clamps, records statistics and raises
 * HealthChangedDelegate. Update polls input, low health, revive timing, regeneration and camera
 * sway only once gameplay has started.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Normandy.Player;

public class PlayerRoot : SingletonMonoBehaviour<PlayerRoot>
{
    /// <summary>
    /// Raised from the Health setter on every assignment, including assignments that leave the
    /// value unchanged.
    /// </summary>
    public static System.Action HealthChangedDelegate;

    /// <summary>
    /// Lazily cached by BehaviourParameters on first access and then reused.
    /// </summary>
    PlayerBehaviour_Parameters _behaviourParameters;

    PlayerBehaviour_Parameters BehaviourParameters
    {
        get
        {
            if (_behaviourParameters == null)
            {
                _behaviourParameters = GetComponent<PlayerBehaviour_Parameters>();
            }

            return _behaviourParameters;
        }
    }

    /// <summary>
    /// When non-zero, the Health setter never stores a value below it, so damage cannot take health
    /// to zero.
    /// </summary>
    float _minHealth;

	private float _health;
    /// <summary>
    /// Set by DoDamage when health reaches zero and cleared by the Health setter whenever health is
    /// positive.
    /// </summary>
    HitDescriptor _deathReason;
	
    PlayerAnimatedModel _animatedModel;
    PlayerTankModel _tankModel;
    AudioSourceWrapper _audioSource;
	PlayerBehaviour_MainFlow _behaviour;
	/// <summary>
	/// Edge flag for UpdateLowHealth so the effect and sound start once per drop below the
	/// threshold.
	/// </summary>
	bool _lowHealth;

	public GameObject AnimatedModel;
    public GameObject WinCameraAnimation;
	public GameObject RagdollDeadBody;
	public GameObject TankExplosion;
	public float RagdollDeathTime = 5.0f;
	
	private bool _swayEnabled = true;
	
	/// <summary>
	/// Seconds of post-revive immunity left; counted down in UpdateRevive and read by
	/// InvulnerabilityCoroutine.
	/// </summary>
	private float _remainPlayerImmortalTime = 0f;
	
	public ParticleSystem DustStepParticleSystem;
	public ParticleSystem WaterStepParticleSystem;

    /// <summary>
    /// Meshes built in OrganizeArmor; kept so OrganizeArmorEx can destroy them before building a
    /// new model.
    /// </summary>
    private List<Mesh> _runtimeMeshes = new List<Mesh>();

    public GameObject HelmetGameObject;
    public GameObject PantsGameObject;
    public GameObject HeadGameObject;
    public GameObject BodyGameObject;

    public GameObject ShopStandGameObject;

    public static Vector3 Position
    {
        get
        {
            return SingletonMonoBehaviour<PlayerRoot>.Exists
                ? SingletonMonoBehaviour<PlayerRoot>.Instance.transform.position
                : Vector3.zero;
        }
    }
    /// <summary>
    /// Looks up the container that Awake creates and fills with the authored children.
    /// </summary>
    public static Transform RotationTransform
    {
        get
        {
            return SingletonMonoBehaviour<PlayerRoot>.Exists
                ? SingletonMonoBehaviour<PlayerRoot>.Instance.transform.FindChild("PlayerSettingsRoot")
                : null;
        }
    }

    /// <summary>
    /// Returns null when there is no instance, no behaviour, or the behaviour is disabled (as
    /// SetAllEnabled(false) leaves it).
    /// </summary>
    public static VantagePoint CurrentVP
    {
        get
        {
            return SingletonMonoBehaviour<PlayerRoot>.Exists
                && SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour != null
                && SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.enabled
                    ? SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.CurrentVP
                    : null;
        }
    }

    /// <summary>
    /// Unlike CurrentVP this does not check _behaviour for null; the flag is set by
    /// OnCurrentBlockingStarted and cleared by OnBlockingFinished.
    /// </summary>
    public static bool IsBlockingWork()
    {
        return SingletonMonoBehaviour<PlayerRoot>.Exists
                && SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.IsBlockingWork;
    }

    /// <summary>
    /// Each field has its own fallback when no instance exists; notReady is true whenever no
    /// blocking is running.
    /// </summary>
    public static TargetInfo PointThatEnemyWillAim()
    {
        return new TargetInfo { point = SingletonMonoBehaviour<PlayerRoot>.Exists ? SingletonMonoBehaviour<PlayerRoot>.Instance._animatedModel.GetAimingTargetLocation() : Vector3.zero,
                                health = SingletonMonoBehaviour<PlayerRoot>.Exists ? SingletonMonoBehaviour<PlayerRoot>.Instance.Health : 0,
                                notReady = !PlayerRoot.IsBlockingWork() };
    }

    /// <summary>
    /// Ratio of current to maximum health, e.g. 25 of 100 gives 0.25; 1 when no player exists, so
    /// no low-health state is reported.
    /// </summary>
    public static float HealthPercentage
    {
        get 
        {
            return SingletonMonoBehaviour<PlayerRoot>.Exists
                ? SingletonMonoBehaviour<PlayerRoot>.Instance._health / MainSingleton.PlayerData.MaxHealth
                : 1f;
        }
    }

    public static bool LowHealth
    {
        get
        {
            return SingletonMonoBehaviour<PlayerRoot>.Exists ? SingletonMonoBehaviour<PlayerRoot>.Instance._lowHealth : false;
        }
    }

    public static float ArmorPercentage
    {
        get
        {
            if (!SingletonMonoBehaviour<PlayerRoot>.Exists)
            {
                return 0f;
            }

            if (MainSingleton.PlayerData.CurrentArmor == null)
            {
                return 0f;
            }

            return MainSingleton.PlayerData.CurrentArmor.Durability;
        }
    }

    /// <summary>
    /// transitionIndex counts from 1 while the mission tables count from 0, so index 1 reads
    /// trajectory and flight time entry 0.
    /// </summary>
    public static void StartTransition(int transitionIndex)
    {
        TransitionProfile tp = new TransitionProfile();

        var mission = SingletonMonoBehaviour<LevelRoot>.Instance.LoadedMissionData;

        tp.camTrajectory = Trajectory.FindTrajectoryByName(mission.TransitionTrajectoryName(transitionIndex - 1));

        tp.camFlightTime = mission.TransitionTimeCameraFlightByIdx(transitionIndex - 1);

        SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.StartTransition(tp);
    }

    public GameObject StartWinCameraDummy()
    {
        // Spawns the win camera prefab at the animated model's current pose.
        return Instantiate(WinCameraAnimation, _animatedModel.transform.position, _animatedModel.transform.rotation) as GameObject;
    }

    public float MinHealth
    {
        get 
        {
            return _minHealth;
        }

        set
        {
            _minHealth = value;
        }
    }
	
	public bool SwayEnabled
	{
		set
		{
			_swayEnabled = value;
		}
	}

    /// <summary>
    /// Setter order: raise to MinHealth when set, clamp at zero, clear the death reason for
    /// positive values, then publish. Example: MinHealth 10 and value -5 stores 10; MinHealth 0 and
    /// value -5 stores 0.
    /// </summary>
    private float Health
    {
        get
        {
            return _health;
        }

        set
        {
            if (MinHealth != 0 && value < MinHealth)
            {
                value = MinHealth;
            }

            _health = value;
            if (_health <= 0)
            {
                _health = 0;
            }
            else
            {
                _deathReason = null;
            }

            // The statistic is truncated to an int, so 37.8 is recorded as 37.
            GameStatistic.SetValue("hp_player", (int) _health);
            if (HealthChangedDelegate != null)
            {
                HealthChangedDelegate();
            }
        }
    }

    /// <summary>
    /// Zero when there is no player or no behaviour.
    /// </summary>
    public static float InactivityTimer
    {
        get
        {
            if (Exists && Instance._behaviour != null)
            {
                return Instance._behaviour.PlayerAvoidsFightTimer;
            }
            return 0;
        }
    }

    /// <summary>
    /// Ignored entirely while PlayerImmortal is set, for example after a revive or during a bullet
    /// camera.
    /// </summary>
    public static void DoDamage(HitDescriptor hitDescriptor)
    {
        if (SingletonMonoBehaviour<PlayerRoot>.Instance.PlayerImmortal)
        {
            return;
        }

        // An obstacle hit that would be lethal is dropped rather than applied, so obstacles can
        // wound but never kill.
        if (hitDescriptor.obstacle && hitDescriptor.damage >= SingletonMonoBehaviour<PlayerRoot>.Instance.Health)
        {
            return;
        }

        // Captured before damage so the death sound and audio stop below fire only on the hit that
        // changes alive to dead.
        bool isAlive = IsAlive;

        // Reduction is a percentage: 25 gives a factor of 0.75, so a 40 damage hit removes 30
        // health. Above 100 the product turns negative and the next line applies nothing.
        var cooficient = (1f - MainSingleton.PlayerData.GetDamageReduction(hitDescriptor.weaponType) / 100f);
        var damage = hitDescriptor.damage * cooficient;

        SingletonMonoBehaviour<PlayerRoot>.Instance.Health -= damage > 0 ? damage : 0;

        // The setter clamps health at zero, so any lethal hit lands on exactly 0 here; the death
        // reason is then recorded on this and every later hit.
        if (Mathf.Approximately(SingletonMonoBehaviour<PlayerRoot>.Instance.Health, 0))
        {
            SingletonMonoBehaviour<PlayerRoot>.Instance._deathReason = hitDescriptor;
            if (isAlive)
            {
                if (hitDescriptor.projectileOwner == WeaponOwner.EnemyHuman)
                {
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ENEMY_KILL_YOU,
                        hitDescriptor.sourcePosition);
                }

                SingletonMonoBehaviour<PlayerRoot>.Instance._audioSource.Stop(0f);
                MainSingleton.SoundManager.StopIntervalLowPass();
            }
        }
    }

    /// <summary>
    /// Throws if no instance exists, as do DeathReason and the other accessors below that do not
    /// check Exists.
    /// </summary>
    public static bool IsAlive
    {
        get
        {
            return SingletonMonoBehaviour<PlayerRoot>.Instance.Health > 0;
        }
    }

    public static HitDescriptor DeathReason
    {
        get
        {
            return SingletonMonoBehaviour<PlayerRoot>.Instance._deathReason;
        }
    }
	
	public GameObject animatedModelInstance
	{
		get
		{
			return _animatedModel.gameObject;
		}
	}

    /// <summary>
    /// Shared by the revive timer, blocking changes and the bullet camera; whichever writes last
    /// wins.
    /// </summary>
    public bool PlayerImmortal { get; private set; }

    /// <summary>
    /// Does nothing at all when the current blocking has no general vantage point. Otherwise
    /// restores full health and clears any low-health state before reviving the ragdoll.
    /// </summary>
    public void Init()
	{
		VantagePoint startVP = LevelRoot.CurrentBlocking.GetPointsController().GeneralVantagePoint;
		
		if (startVP == null)
		{
			return;
		}
		
		transform.position = startVP.transform.position;
        Health = MainSingleton.PlayerData.MaxHealth;

        if (_lowHealth)
        {
			_lowHealth = false;
			CameraRoot.ClearLowHealthEffect();
            _audioSource.Stop(1f);
        }
        _animatedModel.RagdollRevive();
    }

    /// <summary>
    /// Safe to call with no player or behaviour; clears immunity and its visuals before stopping
    /// coroutines so the invulnerability coroutine cannot restore them.
    /// </summary>
    public static void Reset()
    {
        if (!SingletonMonoBehaviour<PlayerRoot>.Exists || SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour == null)
        {
            return;
        }

        SingletonMonoBehaviour<PlayerRoot>.Instance.HideInvulnerability();
        SingletonMonoBehaviour<PlayerRoot>.Instance._remainPlayerImmortalTime = 0f;
        SingletonMonoBehaviour<PlayerRoot>.Instance.PlayerImmortal = false;

        SingletonMonoBehaviour<PlayerRoot>.Instance.StopAllCoroutines();
        if (MainSingleton.SoundManager != null)
        {
            MainSingleton.SoundManager.StopIntervalLowPass();
        }

        if (SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.enabled) // to prevent violations of State_Died state flow
        {
            SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.ChangeState<State_PARK>(EPose.NORMAL, null, true);
            // Disables the models and the behaviour after the forced state change.
            SingletonMonoBehaviour<PlayerRoot>.Instance.SetAllEnabled(false);
        }
    }

    /// <summary>
    /// Builds the model from the equipped suit items only when all four report their packs ready;
    /// otherwise the current model stays.
    /// </summary>
    public void OrganizeEquippedArmor()
    {
        Func<SuitShopItem, GameObject> getGoFromSuitShopItem = (suitShopItem) =>
        {
            // An item without a model path yields null, which OrganizeArmorEx replaces with the
            // serialized default for that slot.
            if (string.IsNullOrEmpty(suitShopItem.modelPath))
            {
                return null;
            }
            GameObject go = ResourcesManager.Load<GameObject>(suitShopItem.modelPath);
            return go;
        };

        var helmetSI = MainSingleton.PlayerData.EquippedHelmet;
        var headSI = MainSingleton.PlayerData.EquippedHead;
        var chestSI = MainSingleton.PlayerData.EquippedChest;
        var legsSI = MainSingleton.PlayerData.EquippedLegs;

        if (helmetSI.ArePacksReady()
            && headSI.ArePacksReady()
            && chestSI.ArePacksReady() 
            && legsSI.ArePacksReady())
        {
            var helmetGO = getGoFromSuitShopItem(helmetSI);
            var headGO = getGoFromSuitShopItem(headSI);
            var bodyGO = getGoFromSuitShopItem(chestSI);
            var pantsGO = getGoFromSuitShopItem(legsSI);

            OrganizeArmorEx(helmetGO, pantsGO, bodyGO, headGO, null /*bag*/);
        }
    }

    /// <summary>
    /// Rebuilds the skinned model from scratch: the previous model and its runtime meshes are
    /// destroyed first, then each null part falls back to the serialized default object.
    /// </summary>
    public void OrganizeArmorEx(GameObject helmetGO, GameObject pantsGO, GameObject bodyGO, GameObject headGO, GameObject bagGO)
    {
        if (_animatedModel)
        {
            Destroy(_animatedModel.gameObject);
            _animatedModel = null;
        }

        foreach (var mesh in _runtimeMeshes)
        {
            Destroy(mesh);
        }
        _runtimeMeshes.Clear();

        pantsGO = pantsGO ? pantsGO : PantsGameObject;
        bodyGO = bodyGO ? bodyGO : BodyGameObject;
        headGO = headGO ? headGO : HeadGameObject;
        helmetGO = helmetGO ? helmetGO : HelmetGameObject;
        
        GameObject animatedModelInstance = OrganizeArmor(helmetGO, pantsGO, bodyGO, headGO, pantsGO /*bag*/);

        animatedModelInstance.transform.parent = transform;
        animatedModelInstance.transform.localPosition = Vector3.zero;
        animatedModelInstance.transform.localRotation = Quaternion.identity;

        // The root motion synchronizer must be re-initialised because the previous model transform
        // it used was just destroyed.
        _animatedModel = animatedModelInstance.AddComponent<PlayerAnimatedModel>();
        GetComponent<RootMotionSynchronizer>().Init(_animatedModel.transform);

    }

    /// <summary>
    /// Instantiates the base AnimatedModel and swaps the meshes of its named skinned renderers with
    /// copies of the given parts; the caller parents and positions the result.
    /// </summary>
    GameObject OrganizeArmor(GameObject helmetGO, GameObject pantsGO, GameObject bodyGO, GameObject headGO, GameObject bagGO)
    {
        GameObject combinedModel = Instantiate(AnimatedModel) as GameObject;

        // Copies the source renderer's mesh into a new Mesh owned by this object and puts it on
        // the named renderer in the combined model, with the source material.
        Action<string, GameObject> attachModel = (transformName, source) =>
        {
            var czessc = Util.FindTransform(combinedModel.transform, transformName);
            var skmr = czessc.GetComponent<SkinnedMeshRenderer>();
            var skmr01 = source.GetComponent<SkinnedMeshRenderer>();
            Mesh mesh = new Mesh();
            mesh.vertices = skmr01.sharedMesh.vertices;
            mesh.normals = skmr01.sharedMesh.normals;
            mesh.tangents = skmr01.sharedMesh.tangents;
            mesh.triangles = skmr01.sharedMesh.triangles;
            mesh.uv = skmr01.sharedMesh.uv;

            BoneDictionary bd = source.GetComponent<BoneDictionary>();
            // With a BoneDictionary the source bone indices are remapped by bone name onto the
            // target renderer's bone order; without one, weights and bind poses are copied
            // unchanged.
            if (bd)
            {
                Func<int, string> getBoneNameBySourceBoneIndex = (sourceBoneIndex) =>
                {
                    return bd.Bones[sourceBoneIndex];
                };

                var bones = skmr.bones;
                // Linear name search over the target bones; a name that is not found maps to bone
                // 0.
                Func<string, int> getBoneIndexByName = (sourceBoneName) => {
                    for (int i = 0; i < bones.Length; i++)
                    {
                        if (bones[i].name == sourceBoneName)
                        {
                            return i;
                        }
                    }
                    return 0;
                };

                var oldBoneWeights = skmr01.sharedMesh.boneWeights;

                // Example: a weight on source bone 2 listed as "spine", which sits at target index
                // 5, becomes a weight on bone 5.
                for (int i = 0; i < oldBoneWeights.Length; i++)
                {
                    oldBoneWeights[i].boneIndex0 = getBoneIndexByName(getBoneNameBySourceBoneIndex(oldBoneWeights[i].boneIndex0));
                    oldBoneWeights[i].boneIndex1 = getBoneIndexByName(getBoneNameBySourceBoneIndex(oldBoneWeights[i].boneIndex1));
                    oldBoneWeights[i].boneIndex2 = getBoneIndexByName(getBoneNameBySourceBoneIndex(oldBoneWeights[i].boneIndex2));
                    oldBoneWeights[i].boneIndex3 = getBoneIndexByName(getBoneNameBySourceBoneIndex(oldBoneWeights[i].boneIndex3));
                }

                mesh.boneWeights = oldBoneWeights;

                var sourceBindPoses = skmr01.sharedMesh.bindposes;
                // The array keeps the source's length while each bind pose moves to its bone's
                // target slot, matching the remapped weights.
                var targetBindPoses = new Matrix4x4[sourceBindPoses.Length];
                for (int i = 0; i < sourceBindPoses.Length; i++)
                {
                    var targetIndex = getBoneIndexByName(getBoneNameBySourceBoneIndex(i));
                    targetBindPoses[targetIndex] = sourceBindPoses[i];
                }

                mesh.bindposes = targetBindPoses;
            }
            else
            {
                mesh.bindposes = skmr01.sharedMesh.bindposes;
                mesh.boneWeights = skmr01.sharedMesh.boneWeights;
            }

            _runtimeMeshes.Add(mesh);

            skmr.sharedMesh = mesh;
            skmr.sharedMaterial = skmr01.sharedMaterial;
        };

        if (headGO)
        {
            attachModel("mesh_protagonist_head", headGO);
        }

        if (bodyGO)
        {
            attachModel("mesh_protagonist", bodyGO);
        }

        if (pantsGO)
        {
            attachModel("mesh_pants", pantsGO);
        }

        // Falls back to the serialized helmet when none is passed; the helmet is parented under
        // Dummy_helmet rather than mesh-swapped.
        if (!helmetGO && HelmetGameObject)
        {
            helmetGO = HelmetGameObject;
        }
        {
            Transform dummy = Utils.FindTransform(combinedModel.transform, "Dummy_helmet");

            if (helmetGO && dummy)
            {
                GameObject modelForAdd = Instantiate(helmetGO) as GameObject;
                modelForAdd.transform.parent = dummy;
                Util.Reset(modelForAdd.transform);
            }
        }

        return combinedModel;
    }

    /// <summary>
    /// Order matters: the model, tank model and behaviour must exist before SetAllEnabled(false),
    /// which touches all three.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        GameObject animatedModelContainer = new GameObject();
        animatedModelContainer.name = "PlayerSettingsRoot";
        animatedModelContainer.transform.position = transform.position;
        animatedModelContainer.transform.rotation = transform.rotation;
        // Moves every authored child under the new container that RotationTransform looks up by
        // name; the skinned and tank models are created after this and stay direct children.
        while (transform.childCount > 0)
        {
            transform.GetChild(0).transform.parent = animatedModelContainer.transform;
        }
        animatedModelContainer.transform.parent = transform;

        OrganizeArmorEx(HelmetGameObject, PantsGameObject, BodyGameObject, HeadGameObject, null /*bag*/);

        GameObject tankModelInstance = new GameObject("TankModel");
        tankModelInstance.transform.parent = transform;
        tankModelInstance.transform.localPosition = Vector3.zero;
        tankModelInstance.transform.localRotation = Quaternion.identity;
        // The tank model's scale comes from the player config.
        tankModelInstance.transform.localScale = Vector3.one * PlayerHelper.Config.TankModelScale;
        _tankModel = tankModelInstance.AddComponent<PlayerTankModel>();

		_behaviour = GetComponent<PlayerBehaviour_MainFlow>();
		
		SetAllEnabled(false);
		
		// Applies the player layer to the whole root hierarchy, including the models built above.
		Utils.ChangeLayersRecursively(transform.root, Const.PlayerLayer);

		GameMessenger.Subscribe(GameMessenger.Messages.WeaponInstalled, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerRevive, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerDontRevive, this);
		GameMessenger.Subscribe(GameMessenger.Messages.SetTypeGamePlay, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartUsePowerup, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerEndUsePowerup, this);
		GameMessenger.Subscribe(GameMessenger.Messages.AIHealthTransfer, this);
		GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
		GameMessenger.Subscribe(GameMessenger.Messages.FirstBlockingStarted, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerEnterScope, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerLeaveScope, this);
		GameMessenger.Subscribe(GameMessenger.Messages.PlayerChangeScope, this);
		GameMessenger.Subscribe(GameMessenger.Messages.ChangeBlocking, this);
		GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
        GameMessenger.Subscribe(GameMessenger.Messages.BlockingFinished, this);
		GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraStarted, this);
		GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraFinished, this);
        GameMessenger.Subscribe(GameMessenger.Messages.LastBlockingComplete, this);
		// The audio source lives on its own GameObject created here and is initialised with this
		// transform.
		_audioSource = new GameObject("PlayerAudioSource", new System.Type[] { typeof(AudioSourceWrapper) }).GetComponent<AudioSourceWrapper>();
		_audioSource.Init(transform);
    }

    /// <summary>
    /// Stops coroutines and the interval low-pass effect, then unsubscribes from every message
    /// subscribed in Awake.
    /// </summary>
    protected override void OnDestroy()
    {
		base.OnDestroy();
        StopAllCoroutines();
        if (MainSingleton.SoundManager != null)
        {
            MainSingleton.SoundManager.StopIntervalLowPass();
        }

        GameMessenger.Unsubscribe(GameMessenger.Messages.LastBlockingComplete, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.WeaponInstalled, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerRevive, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerDontRevive, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.SetTypeGamePlay, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartUsePowerup, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEndUsePowerup, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIHealthTransfer, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingStarted, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.FirstBlockingStarted, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEnterScope, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerLeaveScope, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerChangeScope, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.ChangeBlocking, this);
		GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BlockingFinished, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraStarted, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraFinished, this);
    }

    /// <summary>
    /// Adds the transferred amount then caps at MaxHealth; when capping, the setter and
    /// HealthChangedDelegate run twice.
    /// </summary>
    void OnAIHealthTransfer(float healthTransfer)
    {
        SingletonMonoBehaviour<PlayerRoot>.Instance.Health += healthTransfer;
        if (SingletonMonoBehaviour<PlayerRoot>.Instance.Health > MainSingleton.PlayerData.MaxHealth)
        {
            SingletonMonoBehaviour<PlayerRoot>.Instance.Health = MainSingleton.PlayerData.MaxHealth;
        }
    }

    /// <summary>
    /// Blends default and weapon sway by zoomInPercent; Update passes only 1 (scoped with sway
    /// enabled) or 0, so one or the other is used. Sway is left untouched when no weapon data is
    /// available.
    /// </summary>
    private void ApplySway(float zoomInPercent)
    {
        if (SingletonMonoBehaviour<CameraRoot>.Exists)
        {
            PlayerWeaponData weaponData = null;
            if (SingletonMonoBehaviour<PlayerWeaponRoot>.Exists && (PlayerWeaponRoot.CurrentWeaponBehaviour != null))
            {
                weaponData = PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData as PlayerWeaponData;
            }

            if (weaponData != null)
            {
                CameraRoot.Sway = (1f - zoomInPercent) * CameraRoot.DefaultSway +
                                  zoomInPercent * weaponData.Sway;
            }
        }
    }

    PowerupEnergyDrink _energyDrink;

    /// <summary>
    /// Runs after ApplySway each frame, so it scales the sway value just set.
    /// </summary>
    private void ApplyEnergyDrink(PowerupEnergyDrink energyDrink)
    {
        if (energyDrink != null && SingletonMonoBehaviour<CameraRoot>.Exists)
        {
            CameraRoot.Sway *= energyDrink.SwayScalar;
        }
    }

    bool _isPlayerInScope;
    public bool IsPlayerInScope { get { return _isPlayerInScope; } }

    void OnPlayerEnterScope()
    {
        _isPlayerInScope = true;
    }

    void OnPlayerLeaveScope()
    {
        _isPlayerInScope = false;
    }
    /// <summary>
    /// Only while scoped, the camera FOV is bound to the scope camera binding for the current
    /// vantage point's cover type and the given scope value.
    /// </summary>
    void OnPlayerChangeScope(float scope)
    {
        if (_isPlayerInScope)
        {
            CameraRoot.BindCameraFOV(_behaviour.Params.CameraBindForCurrentPoseAndCoverType(EPose.SCOPE, _behaviour.CurrentVP.CoverType).FOV, scope);
        }
    }

    /// <summary>
    /// An air strike runs immediately; an energy drink is stored so Update scales sway until its
    /// end message arrives.
    /// </summary>
    void OnPlayerStartUsePowerup(PowerupBase powerup)
    {
        if (powerup is PowerupAirStrike)
        {
            (powerup as PowerupAirStrike).Execute();
        }
        else if (powerup is PowerupEnergyDrink)
        {
            _energyDrink = powerup as PowerupEnergyDrink;
        }
    }

    void OnPlayerEndUsePowerup(PowerupBase powerup)
    {
        var energyDrink = powerup as PowerupEnergyDrink;
        if (energyDrink != null)
        {
            _energyDrink = null;
        }
    }

    /// <summary>
    /// Sets the flag read by IsBlockingWork and PointThatEnemyWillAim.
    /// </summary>
    void OnCurrentBlockingStarted()
    {
        if (SingletonMonoBehaviour<PlayerRoot>.Instance)
        {
            SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.IsBlockingWork = true;
        }
    }

    void OnBlockingFinished()
    {
        if (SingletonMonoBehaviour<PlayerRoot>.Instance)
        {
            SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.IsBlockingWork = false;
        }
    }

    /// <summary>
    /// Nothing here runs before gameplay starts, including sway, regeneration and the revive
    /// countdown.
    /// </summary>
    void Update()
    {
        if (LevelRoot.IsGameplayStarted)
        {
            UpdateInput();
            UpdateLowHealth();
            UpdateRevive();
            UpdateHealthRegeneration();
            ApplySway(_isPlayerInScope && _swayEnabled ? 1.0f : 0.0f);
            ApplyEnergyDrink(_energyDrink);
        }
    }

    /// <summary>
    /// Regeneration runs only while alive and only on the frames Util.DoRarely allows for the key
    /// H_REG; a bonus of 30 adds 0.5 health each time, clamped between MinHealth and MaxHealth.
    /// </summary>
    void UpdateHealthRegeneration()
    {
        var hrScalar = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.HEALTH_REGEN_RATE);
        if (hrScalar > 0 && IsAlive)
        {
            if (Util.DoRarely(this, "H_REG", 1f))
            {
                var regeneratePercent = hrScalar*1f/60f;
                Health = Mathf.Clamp(Health + regeneratePercent, _minHealth, MainSingleton.PlayerData.MaxHealth);

            }
        }
    }

    /// <summary>
    /// When the countdown expires PlayerImmortal is cleared, even if another handler set it
    /// meanwhile.
    /// </summary>
    void UpdateRevive()
    {
        if (_remainPlayerImmortalTime > 0f)
        {
            _remainPlayerImmortalTime -= Time.deltaTime;

            if (_remainPlayerImmortalTime <= 0f)
            {
                PlayerImmortal = false;
            }
        }
    }

    /// <summary>
    /// Skipped while paused so the effect does not toggle during pauses. The camera effect enabled
    /// here is cleared in Init, not when health recovers.
    /// </summary>
    void UpdateLowHealth()
    {
        if (GameplayTimeManager.IsGamePaused)
        {
			return;
		}
		
        if (HealthPercentage < PlayerHelper.Config.MinHealthPercentage)
        {
            // Entering low health starts the post effect every time, but the warning sound and
            // low-pass only while alive.
            if (!_lowHealth)
            {
                CameraRoot.EnableCustomSpecialEffect(typeof(LowHealthPostEffect));
                if (IsAlive)
                {
                    MainSingleton.SoundManager.PlaySound(_audioSource, SoundManager.SOUND_PLAYER_LOW_HEALTH, 1f);
                    MainSingleton.SoundManager.StartIntervalLowPass();
                }
                _lowHealth = true;
            }
        }
        else if(_lowHealth)
        {
            _lowHealth = false;
            _audioSource.Stop(1f);
            MainSingleton.SoundManager.StopIntervalLowPass();
        }
    }

	private void UpdateInput()
	{
		// Acts on the button release; a dead player cannot use medkits.
		if (GameInput.GetButtonUp(GameInput.Buttons.Medkit))
		{
			if (!IsAlive)
			{
				return;
			}
			
			if (CanPlayerUseMedkit())
			{
				UseMedkit();
			}
			else
			{
				// With no medkits the in-mission store opens with UseMedkit as its callback, so a
				// purchase is used straight away.
				var inMissionStorePopup = InMissionStorePopup.Open();
				inMissionStorePopup.Init( Zenmetor.Localization.Strings.GetString("In Mission Store"),
					new InMissionStoreContext("medkits_3", "medkits_15"),
					UseMedkit);
			}
		}
	}

    private void TryUseMedkit()
    {
        if (CanPlayerUseMedkit())
        {
            UseMedkit();
        }
    }

    private bool CanPlayerUseMedkit()
    {
        return MainSingleton.PlayerData.MedkitsAmount > 0;
    }

    public static bool ReadyToChanngeCover
    {
        get
        {
            if (SingletonMonoBehaviour<PlayerRoot>.Exists && SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour != null)
            {
                return SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.ReadyToChanngeCover;
            }

            return false;
        }
    }
	
    /// <summary>
    /// Does nothing at full health, so no medkit is spent. Example: health 70, restore 50, max 100
    /// gives min(120, 100) = 100.
    /// </summary>
    private void UseMedkit()
    {
        bool isigAlreadyMaxHealth = Mathf.Approximately(Health, MainSingleton.PlayerData.MaxHealth);
        if (!isigAlreadyMaxHealth)
        {
            MainSingleton.PlayerData.MedkitsAmount--;
            var medkitData = Utils.FindPlayerMedkitData();
            float restored = Health + medkitData.RestoreHealthAmount;
            Health = restored < MainSingleton.PlayerData.MaxHealth ? restored : MainSingleton.PlayerData.MaxHealth;
            
            GameAnalytics.ConsumableUsed("medkits");
            GameStatistic.AddValue("medkit_used_amount", 1);
            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_MEDKIT_USE);
            AchievementsManager.MedkitUsed();
        }
    }

	public static void CameraReset()
	{
		SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.OnResetCamera();
	}
	
	/// <summary>
	/// Arrival is triggered before the camera reset and the model is shown last.
	/// </summary>
	public static void ShowAfterTransition()
    {
        TriggerArriveToVP();
		CameraReset();
		ShowModel();
    }

	public static void TriggerArriveToVP()
	{
		SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.TriggerArriveToVP();
	}
	
	public static void PlaceTransformToGeneralVantagePoint()
	{
		SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.PlaceTransformToGeneralVantagePoint();
	}
	
	public static PlayerBehaviour_Parameters PlayerBehaviourParams()
	{
		return SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.Params;
	}
	
	/// <summary>
	/// Hides the animated model and turns off every renderer under the behaviour's object;
	/// ShowModel reverses both.
	/// </summary>
	public static void HideModel()
	{
		SingletonMonoBehaviour<PlayerRoot>.Instance.animatedModelInstance.SetActive(false);
		
        Renderer[] renderers = SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.GetComponentsInChildren<Renderer>();
        for (int rendererIndex = 0; rendererIndex < renderers.Length; rendererIndex++)
		{
            renderers[rendererIndex].enabled = false;
		}

	}
	
	public static void ShowModel()
	{
		SingletonMonoBehaviour<PlayerRoot>.Instance.animatedModelInstance.SetActive(true);
		
        Renderer[] renderers = SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.GetComponentsInChildren<Renderer>();
        for (int rendererIndex = 0; rendererIndex < renderers.Length; rendererIndex++)
		{
            renderers[rendererIndex].enabled = true;
		}
        // Re-caches vertex lighting once the renderers are back on.
        SingletonMonoBehaviour<PlayerRoot>.Instance.GetComponent<VertexLightSync>().Cache();
	}
	
	public static void SetPlayerIdleInCoverForce()
	{
		SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.DoIdleInCoverForce();
	}
	
	/// <summary>
	/// Material instances given the invulnerability keywords; null when the effect is not shown.
	/// </summary>
	List<Material> objectsThatShowInvulnerability;

	/// <summary>
	/// Each fixed update sets the effect to the square root of the remaining share, e.g. 1 of 4
	/// seconds left gives 0.5, until the revive timer runs out.
	/// </summary>
	IEnumerator InvulnerabilityCoroutine()
    {
        ShowInvulnerability();

        if (objectsThatShowInvulnerability != null)
        {
            while (_remainPlayerImmortalTime > 0)
            {
                foreach (var material in objectsThatShowInvulnerability)
                {
                    material.SetFloat("_InvulnerabilityEffectAmount",
                                      Mathf.Sqrt(_remainPlayerImmortalTime/PlayerHelper.Config.ImmortalTimeAfterRevive));
                }

                yield return new WaitForFixedUpdate();
            }
        }

        HideInvulnerability();
    }

    /// <summary>
    /// Reading Renderer.material gives each renderer its own material instance, so the keyword swap
    /// affects only this player's renderers.
    /// </summary>
    void ShowInvulnerability()
    {
        objectsThatShowInvulnerability = new List<Material>();

        foreach (var r in this.GetComponentsInChildren<Renderer>())
        {
            if (r.material != null)
            {
                objectsThatShowInvulnerability.Add(r.material);

                List<string> keywords = new List<string>(r.material.shaderKeywords)
                {
                    "INVULNERABILITY_ENABLED"
                };

                keywords.Remove("INVULNERABILITY_DISABLED");
                r.material.shaderKeywords = keywords.ToArray();

            }
        }
    }

    /// <summary>
    /// Restores the disabled keyword, zeroes the effect and forgets the list; does nothing when the
    /// effect is not shown.
    /// </summary>
    void HideInvulnerability()
    {
        if (objectsThatShowInvulnerability == null)
            return;

        foreach (var material in objectsThatShowInvulnerability)
        {
            if (material != null)
            {
                material.SetFloat("_InvulnerabilityEffectAmount", 0);

                List<string> keywords = new List<string>(material.shaderKeywords)
                {
                    "INVULNERABILITY_DISABLED"
                };

                keywords.Remove("INVULNERABILITY_ENABLED");
                material.shaderKeywords = keywords.ToArray();
            }
        }

        objectsThatShowInvulnerability = null;
    }
    void OnLastBlockingComplete()
    {
        Health = MainSingleton.PlayerData.MaxHealth;
    }

    /// <summary>
    /// Full health, a fresh immunity timer and the fading shader effect, which UpdateRevive and the
    /// coroutine end together.
    /// </summary>
    void OnPlayerRevive()
    {
        Health = MainSingleton.PlayerData.MaxHealth;
        _remainPlayerImmortalTime = PlayerHelper.Config.ImmortalTimeAfterRevive;
        PlayerImmortal = true;

        StartCoroutine(InvulnerabilityCoroutine());
    }
	
	/// <summary>
	/// Immunity spans the blocking change until CurrentBlockingSwitched clears it.
	/// </summary>
	void OnChangeBlocking()
	{
		PlayerImmortal = true;
	}
	
	void OnCurrentBlockingSwitched()
	{
		PlayerImmortal = false;
	}
	
	/// <summary>
	/// Immunity spans the bullet camera until it finishes.
	/// </summary>
	void OnBulletCameraStarted()
	{
		PlayerImmortal = true;
	}
	
	void OnBulletCameraFinished()
	{
		PlayerImmortal = false;
	}
	
	/// <summary>
	/// When enabled exactly one of the human and tank models is active, chosen by the installed
	/// weapon type; when disabled both are hidden along with the behaviour.
	/// </summary>
	void SetAllEnabled(bool enable)
	{
		_animatedModel.gameObject.SetActive(enable && !(PlayerWeaponRoot.Type == WeaponType.TANK));
		_tankModel.gameObject.SetActive(enable && PlayerWeaponRoot.Type == WeaponType.TANK);
        _behaviour.enabled = enable;
        if (enable && PlayerWeaponRoot.Type != WeaponType.TANK)
        {
            _animatedModel.RagdollRevive();
        }
    }
	
    void OnPlayerDontRevive()
    {
        SetAllEnabled(false);
	}
	
	/// <summary>
	/// Stationary guns are not bound here. Tank weapons attach to the tank model, which also loads
	/// the destroyed model; other weapons attach to the human weapon dummy.
	/// </summary>
	void OnWeaponInstalled(PlayerWeaponBehaviour weaponBehaviour)
	{
		if (weaponBehaviour as StationaryGun == null)
		{
			if (MainSingleton.PlayerData.CurrentWeapon.Type == WeaponType.TANK)
			{
				weaponBehaviour.BindTo(_tankModel.transform);
				_tankModel.Init(weaponBehaviour.WeaponData.WeaponData.destroyedModelPath);
			}
			else
			{
				weaponBehaviour.BindTo(_animatedModel.WeaponDummy);
			}

			// When the weapon supplies FOV parameters, both scope camera bindings take them.
			var fovp = weaponBehaviour.PlayerWeaponData.GetCameraFovParameters();
			if (fovp != null)
			{
				BehaviourParameters.ScopeShootingCameraBinding.FOV = fovp;
				BehaviourParameters.ScopeShootingLeftCameraBinding.FOV = fovp;
			}
		}
	}
	
	/* debug methods */
	public static void Kill()
	{
		// Subtracting twice the current health always goes below zero, so the setter clamps to 0
		// unless MinHealth is set.
		SingletonMonoBehaviour<PlayerRoot>.Instance.Health -= SingletonMonoBehaviour<PlayerRoot>.Instance.Health * 2f;
	}
	
	public static void DebugIncreaseHealth()
	{
		// Adds a tenth of MaxHealth and caps at MaxHealth.
		SingletonMonoBehaviour<PlayerRoot>.Instance.Health += MainSingleton.PlayerData.MaxHealth / 10f;
        if (SingletonMonoBehaviour<PlayerRoot>.Instance.Health > MainSingleton.PlayerData.MaxHealth)
        {
            SingletonMonoBehaviour<PlayerRoot>.Instance.Health = MainSingleton.PlayerData.MaxHealth;
        }
	}
	
	public static void DebugDecreaseHealth()
	{
		SingletonMonoBehaviour<PlayerRoot>.Instance.Health -= MainSingleton.PlayerData.MaxHealth / 10f;
	}
	
	public static void DebugDecreaseArmor()
	{
	}
	/* ==================== */

    void OnDrawGizmos()
    {
        // Draws a 0.7 by 2 by 0.7 box centred 1 unit above the player, plus two slightly smaller
        // boxes inside it.
        const float PlayerHeight = 2f;
        const float PlayerWidth = 0.7f;

        Gizmos.color = Color.green;
        Vector3 emulaSize = new Vector3(PlayerWidth, PlayerHeight, PlayerWidth);
        Gizmos.DrawWireCube(transform.position + PlayerHeight/2f*Vector3.up, emulaSize);
        Gizmos.DrawWireCube(transform.position + PlayerHeight/2f * Vector3.up, 0.98f * emulaSize);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position + PlayerHeight / 2f * Vector3.up, 0.99f * emulaSize);
    }

    void OnSetTypeGamePlay(EGamePlayType gameplayType)
	{
	}
	
	/// <summary>
	/// The first blocking shows the model and enables models and behaviour together.
	/// </summary>
	void OnFirstBlockingStarted()
	{
		ShowModel();
		SetAllEnabled(true);
	}

    /// <summary>
    /// False when there is no player or no behaviour.
    /// </summary>
    public static bool IsInCover
    {
        get
        {
            if (SingletonMonoBehaviour<PlayerRoot>.Exists && SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour != null)
            {
                return SingletonMonoBehaviour<PlayerRoot>.Instance._behaviour.IsInCover();
            }

            return false;
        }
    }
}
