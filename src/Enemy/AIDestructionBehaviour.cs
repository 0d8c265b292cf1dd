/*
 * A destructible object driven by health. OnSpawn places and activates it, repairs its cover parts
 * and resets health. OnHit filters each hit by enable state, blocking, life, owner type and state,
 * then subtracts the damage. UpdateVisualByHealth then applies every LevelOfDestruction whose
 * MinHealth the health has fallen to, either hiding a cover part or replacing the model. At zero
 * health the object explodes and OnPark deactivates it. The Destructions entries are shared state:
 * their IsDestroyed flags record which levels have been applied, and RepairCoverParts clears them.
 */
using System.Collections.Generic;

using UnityEngine;

public class AIDestructionBehaviour : AIBehaviour
{
    public enum OwnerType
    {
        Player,
        Enemy
    }

    enum State
    {
        Prespawned,
        Normal
    }

    ISpawner _spawnObject;

    public GameObject AnihilateEffect;
    public float MinPerceptibleDamage;
    public float ExplosionRadius;
    public float ExplosionDamage;

    [SerializeField]
    OwnerType _ownerType = OwnerType.Enemy;

    [SerializeField]
    List<WeaponOwner> _damageRecievers = null;

    public override ISpawner SpawnObject
    {
        get
        {
            return _spawnObject;
        }
        set
        {
            _spawnObject = value;
        }
    }

    public OwnerType TypeOwner
    {
       get { return _ownerType; }
       set { _ownerType = value; }
    }

    public LevelOfDestruction[] Destructions;
    AIDestructionBehaviour.State _state;

    bool _wantToSendAIDied = false;
    bool _indestructible = false;

    public float HintUpPosition = 1.0f;

    /// <summary>
    /// An object without a parent starts deactivated and stays so until OnSpawn calls
    /// EnableDestruction(true).
    /// </summary>
    void Awake()
    {
        LevelBuilderUtility.ReplaceBoxMeshesWithColliders(transform, null);

        if (transform.parent == null)
        {
            EnableDestruction(false);
        }

        _state = State.Normal;

        // Awake puts the hierarchy on the destructible layer, and OnSpawn later moves it to the
        // enemy tank layer.
        Utils.ChangeLayersRecursively(transform, Const.DestructibleObjectLayer);

        RootResponder rootResponder = Util.GetOrAddComponent<RootResponder>(gameObject);
        if (rootResponder != null)
        {
            rootResponder.RootObject = this.gameObject;
        }


        var animations = gameObject.GetComponentsInChildren<Animation>(true);
        foreach (Animation anim in animations)
        {
            // Autoplay is turned off so that animations start only through PlayAnimationDestroy
            // when a model is replaced.
            anim.playAutomatically = false;
        }

        if (Destructions != null)
        foreach (var i in Destructions)
	    {
            // When a child named CoverPartName exists, it becomes that level's ReplaceObject.
            // Entries whose part is not found keep whatever ReplaceObject was assigned.
            var t = Utils.FindTransform(transform, i.CoverPartName);
            if (t == null) continue;
            
            i.ReplaceObject = t.gameObject;
	    }

        // An object with a Construction component still loses health and changes visuals, but
        // UpdateVisualByHealth does not park it at zero health.
        _indestructible = GetComponent<Construction>() != null;
    }

    /// <summary>
    /// Toggles the GameObject, this component and the root renderer together, so a deactivated
    /// object neither updates nor draws.
    /// </summary>
    public void EnableDestruction(bool enableDestruction)
    {
        gameObject.SetActive(enableDestruction);
        this.enabled = enableDestruction;
        if (gameObject.renderer)
        {
            gameObject.renderer.enabled = enableDestruction;
        }
    }

    void Start()
    {
        _health = MaxHealth;
    }

    public void SetHealth(float health)
    {
        this.MaxHealth = _health = health;
    }

    /// <summary>
    /// A prespawned object stays in the Prespawned state, which makes OnHit ignore hits until
    /// Activate sets Normal. Setting _wantToSendAIDied lets a later OnPark forward to base.OnPark.
    /// </summary>
    public override void OnSpawn(IBlocking parentBlocking, ISpawner parentSpawner, EnemySetting setting, bool prespawned)
    {
        base.OnSpawn(parentBlocking, parentSpawner, setting, prespawned);

        this.ParentBlocking = parentBlocking;
        this.SpawnObject = parentSpawner;

        _wantToSendAIDied = true;

        if (parentSpawner != null)
        {
            transform.position = parentSpawner.StartTransform.position;
            // The spawner's start rotation is turned a further 90 degrees about the vertical axis.
            transform.rotation = parentSpawner.StartTransform.rotation * Quaternion.AngleAxis(90, Vector3.up);
        }
        EnableDestruction(true);

        RepairCoverParts();
        EnableCoverColliders(true);

        _state = (prespawned) ? State.Prespawned : State.Normal;

        Utils.ChangeLayersRecursively(transform, Const.EnemyTankLayer);
    }

    public override void Activate()
    {
        _state = State.Normal;
    }

	/// <summary>
	/// Predicts death without applying damage. With health 30 and recalculated damage 30 it returns
	/// true, because the comparison is &gt;=.
	/// </summary>
	public override bool WillDead(HitDescriptor hitDescriptor)
	{
        float damage = RecalculateDamage(hitDescriptor);
        bool willFrag = damage >= _health;
		return willFrag;
	}

	public override string GetTargetInfo()
    {
        return IsSpecialTarget() ? UIUtil.ToNGUIString(Color.red) + Zenmetor.Localization.Strings.GetString("KILL ON SIGHT") : string.Empty;
    }

   public override Vector3 GetHintPosition()
    {
        return this.transform.position + Vector3.up * HintUpPosition;
    }

    public override TargetInfo PointThatEnemyWillAim()
    {
        return new TargetInfo() { point = this.transform.position, health = Health };
    }

    public override TargetInfo PointThatPlayerWillAim()
    {
        return new TargetInfo() { point = this.transform.position, health = Health };
    }

    /// <summary>
    /// Returns the not-yet-destroyed level with the highest MinHealth, which is the next one health
    /// will reach. With levels at 75, 50 and 0 and the 75 level applied, it returns the 50 level.
    /// It returns null once all levels are destroyed. Because the search starts at -1 with a strict
    /// &gt;, a level whose MinHealth is -1 or lower is never returned.
    /// </summary>
    LevelOfDestruction CurrentLevelOfDestruction()
    {
        float maxMinHealth = -1;
        LevelOfDestruction currentLevelOfDestruction = null;
        foreach (var levelDestruction in Destructions)
        {
            if (levelDestruction.IsDestroyed == false)
            {
                if (levelDestruction.MinHealth > maxMinHealth)
                {
                    currentLevelOfDestruction = levelDestruction;
                    maxMinHealth = levelDestruction.MinHealth;
                }
            }
        }    
        return currentLevelOfDestruction;       
    }

    void DestroyCoverPart(string partName)
    {
        Transform child = Utils.FindTransform(this.gameObject.transform, partName);
        if (child != null)
        {
            child.gameObject.SetActive(false);
        }
    }

    void RepairCoverPart(string partName)
    {
        // Unlike DestroyCoverPart, this passes an extra true to FindTransform when looking up the
        // part to reactivate.
        Transform child = Utils.FindTransform(this.gameObject.transform, partName, true);
        if (child != null)
        {
            child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only direct children are touched; colliders on the root or on deeper descendants keep their
    /// state.
    /// </summary>
    void EnableCoverColliders(bool enable)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).collider)
            {
                transform.GetChild(i).collider.enabled = enable;
            }
        }
    }

    public void DestroyCoverParts()
    {
        // Every direct child is destroyed except one named "damage_03", which keeps its object and
        // loses only its collider.
        for(int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name != "damage_03")
            {
                LevelBuilderUtility.DestroySafe(transform.GetChild(i).gameObject);
            }
            else
            {
                LevelBuilderUtility.DestroySafe(transform.GetChild(i).collider);
            }
        }
    }

    void RepairCoverParts()
    {
        // Restores full health and clears every IsDestroyed flag, so all levels can trigger again.
        this._health = this.MaxHealth;

        foreach (var levelDestruction in Destructions)
        {
            RepairCoverPart(levelDestruction.CoverPartName);
            levelDestruction.IsDestroyed = false;
        }
    }

    /// <summary>
    /// True while a level is still pending and it is not the last array entry. With three levels,
    /// once the first two are applied the next one is Destructions[2], so this becomes false.
    /// </summary>
    public bool OffersGoodProtection
    {
        get
        {
            var currentLevelOfDestruction = CurrentLevelOfDestruction();
            return (currentLevelOfDestruction != null && Destructions != null && Destructions.Length > 0 && currentLevelOfDestruction != Destructions[Destructions.Length - 1]);
        }
    }

    void OnHit(HitDescriptor hitDescr)
    {
        if (!enabled)
        {
            return;
        }

        if (!IsOnCurrentBlocking())
            return;

        if (!IsAlive)
        {
            return;
        }

        if (TypeOwner == OwnerType.Player)
        {
            return;
        }

        if (_state != State.Normal)
        {
            return;
        }

        // For enemy-owned objects, hits are ignored unless the projectile belongs to Ally or
        // Player.
        if (((TypeOwner == OwnerType.Player) && (hitDescr.projectileOwner == WeaponOwner.Ally || hitDescr.projectileOwner == WeaponOwner.Player)) ||
            (TypeOwner == OwnerType.Enemy) && (hitDescr.projectileOwner != WeaponOwner.Ally && hitDescr.projectileOwner != WeaponOwner.Player))
        {
            return;
        }

        float damage = RecalculateDamage(hitDescr);
        // Hits at or below MinPerceptibleDamage change neither health nor visuals.
        if (damage > MinPerceptibleDamage)
        {
            // A null receiver list accepts damage from every owner. Otherwise only listed owners
            // reduce health, but the visuals are still re-evaluated.
            if (_damageRecievers == null || _damageRecievers.Contains(hitDescr.projectileOwner))
            {
                if (damage > 0)
                {
                    // The clamp stops health at zero. With health 40 and damage 55, health becomes
                    // 0.
                    _health = Mathf.Clamp(_health - damage, 0, _health);
                }
            }

            UpdateVisualByHealth();

            if (!IsAlive)
            {
                ApplyExplosion();
            }
        }

        // Flamethrower hits add their affector even when the damage was below the threshold, as
        // long as the earlier filters passed.
        if (hitDescr.weaponType == WeaponType.FLAMETHROWER)
        {
            AddAffector(hitDescr.additionalData, hitDescr);
        }
    }

    void ApplyExplosion()
    {
        // The explosion is fired as Player-owned, with both damages equal to ExplosionDamage and
        // both ranges set to twice ExplosionRadius. A radius of 5 gives ranges of 10.
        GameObject go = new GameObject("DestructibleObjectExplosion", typeof(Explosion));
        go.transform.position = transform.position;
        Explosion explosion = go.GetComponent<Explosion>();
        explosion.explosionType = EffectsRoot.ExplosionType.None;
        SerializableProjectileLaunchParameters launchParams = new SerializableProjectileLaunchParameters();
        launchParams.Owner = WeaponOwner.Player;
        launchParams.Damage1 = ExplosionDamage;
        launchParams.Damage2 = ExplosionDamage;
        launchParams.Range1 = ExplosionRadius * 2;
        launchParams.Range2 = ExplosionRadius * 2;
        launchParams.FirePosition = transform.position;
        launchParams.EndPosition = transform.position;
        launchParams.PowerExplosion = 100;
        launchParams.WeaponType = WeaponType.DESTRUCTIBLE_OBJECT_EXPLOSION;
        explosion.Fire(launchParams);
    }

    public void UpdateVisualByHealth()
    {
        bool isChanged = false;

        foreach (var levelDestruction in Destructions)
        {
            // Every pending level whose MinHealth is at or above health applies in the same call,
            // so one large hit can pass several thresholds at once. A level with neither flag set
            // is never marked destroyed and matches again on each call.
            if (levelDestruction.IsDestroyed == false && levelDestruction.MinHealth >= Health)
            {
                // DoClearPart takes precedence: a level with both flags only hides its part.
                if (levelDestruction.DoClearPart)
                {
                    DestroyCoverPart(levelDestruction.CoverPartName);
                    levelDestruction.IsDestroyed = true;
                    isChanged = true;
                }
                else
                if (levelDestruction.DoReplaceModel)
                {
                    levelDestruction.IsDestroyed = true;
                    // The current children are removed and the root renderer hidden before the
                    // replacement model is placed at this position.
                    Utils.DestroyChildren(transform);
                    if (gameObject.renderer)
                    {
                        gameObject.renderer.enabled = false;
                    }

                    GameObject newGO = Instantiate(levelDestruction.ReplaceObject) as GameObject;
                    newGO.transform.position = transform.position;
                    // The object's rotation is combined with the replacement prefab's own local
                    // rotation.
                    newGO.transform.rotation = transform.rotation * newGO.transform.localRotation;
                    
                    LevelBuilderUtility.ReplaceBoxMeshesWithColliders(newGO.transform, null);
                    
                    isChanged = true;

                    HideColliderDecoration(newGO);
                    PlayAnimationDestroy(newGO);

                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_ROCKET_EXPLOSION, newGO.transform.position);
                }

                // Any MeshCombine above this object is marked dirty for each level reached,
                // whether or not a flag was set.
                MeshCombine meshCombine = Util.FindComponentInParents<MeshCombine>(gameObject);
                if (meshCombine != null)
                {
                    meshCombine.MakeDirty();
                }
            }
        }

        if (!IsAlive && !_indestructible)
        {
            OnPark();
        }

        // At most one annihilate effect spawns per call, however many levels changed.
        if (isChanged && AnihilateEffect != null)
        {
            Instantiate(AnihilateEffect, transform.position, transform.rotation);
        }
    }

    public override void OnPark()
    {
        CheckForDead();
        
        // base.OnPark runs only after an OnSpawn has set _wantToSendAIDied.
        if (_wantToSendAIDied)
        {
            base.OnPark();
        }

        EnableCoverColliders(false);
        EnableDestruction(false);
    }

    void PlayAnimationDestroy(GameObject _go)
    {
        Animation InnerAnimation = _go.GetComponentInChildren<Animation>();
        if (InnerAnimation != null)
        {
            InnerAnimation.Play();
        }
    }

    /// <summary>
    /// Walks the hierarchy depth-first from the last child. It deactivates every child whose name
    /// contains "collider" and that has a MeshFilter, and does not descend into the children it
    /// hides.
    /// </summary>
    void HideColliderDecoration(GameObject DecorationObject)
    {
        for (int i = DecorationObject.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = DecorationObject.transform.GetChild(i);

            if (child.name.Contains("collider") && child.GetComponent<MeshFilter>())
            {
                child.gameObject.SetActive(false);
            }
            else
            {
                HideColliderDecoration(child.gameObject);
            }
        }
    }
}
