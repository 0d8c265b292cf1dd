/*
 * Runs one human AI combatant. Awake finds the animated model, builds the weapon and armour
 * through factories and attaches them to model dummies. It also adds a disabled NavMeshAgent and a
 * state machine. OnSpawn resets per-spawn data: AI type from the request or Params, placement from
 * the spawner, health scaled by the hivemind multiplier, and the starting state. Hits pass through
 * CanApplyHit as a friendly-fire filter, then ApplyAddDamage for body-part multipliers, then
 * ApplyHit for armour, hivemind reporting, health, kill statistics, tutorial analytics and helmet
 * loss. While attached, LateUpdate pins the body to the current fire point.
 */
using System;
using System.Text;
using UnityEngine;

namespace Normandy.AIHuman
{
  public class AIHumanBehaviour : AIBehaviour
  {
    public EnemyAIType EnemyAIType;
    [HideInInspector]
    public AIHumanSpawner ParentSpawner;
    internal AIHumanFirePoint_Base CurrentFP;
    private NavMeshAgent _navAgent;
    private AIAnimatedModel_Human _model;
    private ArmorBehaviour _armor;
    private AIWeaponBehaviour _weapon;
    private AIHumanStateMachine _stateMachine;
    public AIHumanParameters Params;
    public AIHumanShootingParameters ShootingParameters;
    public AIHumanDamagingParameters DamagingParameters;
    public AIHumanHalo Halo = new AIHumanHalo();
    public AIHumanSpeechTiming SpeechTiming = new AIHumanSpeechTiming();
    private Transform _headTransform;
    private Transform _aimBoneTransform;
    /// <summary>
    /// The new modifier hides an inherited member; this cached transform is assigned in Awake and
    /// used by OnSpawn, OnTest and LateUpdate.
    /// </summary>
    public new Transform _transform;
    /// <summary>
    /// Set by AttachToCurrentFirePoint and cleared by DetachFromCurrentFirePoint; LateUpdate reads
    /// it every frame.
    /// </summary>
    private bool _attachedToCurrentFirePoint;

    public override ISpawner SpawnObject
    {
      get
      {
        return (ISpawner) ParentSpawner;
      }
      set
      {
        ParentSpawner = value as AIHumanSpawner;
      }
    }

    internal AIHivemind Hivemind
    {
      get
      {
        // Null when the agent belongs to no blocking, so callers test Hivemind before use.
        if (ParentBlocking == null)
          return null;
        return ParentBlocking.Hivemind;
      }
    }

    internal NavMeshAgent NavAgent
    {
      get
      {
        return _navAgent;
      }
    }

    public AIAnimatedModel_Human Model
    {
      get
      {
        return _model;
      }
    }

    public AIWeaponBehaviour Weapon
    {
      get
      {
        return _weapon;
      }
    }

    internal AIHumanStateMachine StateMachine
    {
      get
      {
        return _stateMachine;
      }
    }

    private void Awake()
    {
      _model = GetComponentInChildren<AIAnimatedModel_Human>();
      // The out argument overwrites ShootingParameters with the parameters of the created weapon.
      this._weapon = WeaponFactory.Create(Params.WeaponId, out ShootingParameters);
      _armor = EquipmentFactory.InstallArmor(Params.EnemyArmorDataImpl);
      PutOnWeapon();
      PutOnArmor();
      _navAgent = gameObject.AddComponent<NavMeshAgent>();
      _navAgent.radius = 0.2f;
      _navAgent.angularSpeed = 0.1f;
      _navAgent.updateRotation = true;
      // The agent is created disabled, so it does not move the body until something enables it.
      _navAgent.enabled = false;
      _stateMachine = gameObject.AddComponent<AIHumanStateMachine_Wrapper>();
      // The Park state is entered only when neither test component is present, which leaves test
      // setups to choose their own state.
      if (!gameObject.GetComponent<AIHumanAnimationTest>() && !gameObject.GetComponent<AIHumanStateTest>())
        _stateMachine.ChangeState(new AIHumanState_Park());
      this._transform = transform;
    }

    /// <summary>
    /// Restores full health, switches every child renderer to the Unlit/Texture shader and
    /// recentres the model.
    /// </summary>
    public void OnTest()
    {
      _health = MaxHealth;
      Shader shader = Shader.Find("Unlit/Texture");
      Array.ForEach(_transform.GetComponentsInChildren<Renderer>(), (Action<Renderer>) (r => r.material.shader = shader));
      Model.Model.transform.localPosition = Vector3.zero;
    }

    public override void OnSpawn(IBlocking parentBlocking, ISpawner parentSpawner, EnemySetting request, bool prespawn)
    {
      base.OnSpawn(parentBlocking, parentSpawner, request, prespawn);
      // request.EnemyAI is used only if it exactly matches an EnemyAIType name, so Enum.Parse
      // cannot fail; otherwise Params supplies the type.
      if (!string.IsNullOrEmpty(request.EnemyAI) && Array.Find(Enum.GetNames(typeof (EnemyAIType)), (Predicate<string>) (n => n.Equals(request.EnemyAI))) != null)
        EnemyAIType = (EnemyAIType) Enum.Parse(typeof (EnemyAIType), request.EnemyAI);
      else
        EnemyAIType = Params.EnemyAIType;
      DamagingParameters = new AIHumanDamagingParameters(request.NeedKillToPart);
      if (parentSpawner != null)
      {
        _transform.position = parentSpawner.StartTransform.position;
        // The spawner's start rotation is turned a further 90 degrees about the up axis.
        _transform.rotation = Quaternion.AngleAxis(90f, Vector3.up) * parentSpawner.StartTransform.rotation;
        // If the spawner is not itself an AIHumanSpawner, one is fetched from its GameObject,
        // which requires the spawner to be a MonoBehaviour.
        if ((UnityEngine.Object) (parentSpawner as AIHumanSpawner) == (UnityEngine.Object)null)
          parentSpawner = (parentSpawner as MonoBehaviour).GetComponent<AIHumanSpawner>();
        ParentSpawner = parentSpawner as AIHumanSpawner;
        CurrentFP = ParentSpawner.DefaultFirePoint;
      }
      ParentBlocking = parentBlocking;
      // Example: Params.MaxHealth 100 with hivemind multiplier 1.5 gives MaxHealth 150, and health
      // starts full.
      float multiplier = GetHPMultiplier();
      MaxHealth = (Params.MaxHealth * multiplier);
      _health = MaxHealth;
      if (prespawn)
        StateMachine.ChangeState(new AIHumanState_Prespawned());
      else
        StateMachine.ChangeState(new AIHumanState_JustSpawned());
      SetActiveDefaultCollider(true);
      // The weapon and armour are reattached because LosingWeapon and LosingArmor may have
      // detached them during a previous life.
      PutOnWeapon();
      PutOnArmor();
      Model.HideBurningReaction();
      SpeechTiming.Init((AIHumanBehaviour_Wrapper) this);
    }

    public override void Activate()
    {
      StateMachine.ChangeState(new AIHumanState_JustSpawned());
    }

    private void LateUpdate()
    {
      // Unity's bool conversion also treats a destroyed fire point as absent.
      if (!_attachedToCurrentFirePoint || !CurrentFP)
        return;
      _transform.position = CurrentFP.transform.position;
      _transform.rotation = CurrentFP.transform.rotation;
    }

    public override void OnPark()
    {
      // The fire point goes back to the hivemind only if the agent is still alive when parked.
      if (IsAlive && (bool) (UnityEngine.Object) Hivemind)
        Hivemind.ReleaseFirepoint(CurrentFP);
      StateMachine.ChangeState(new AIHumanState_Park());
      base.OnPark();
    }

    private float GetDamageMultiplier()
    {
      // Example: hivemind multiplier 1.2 gives 1.2 for an enemy, but 0 for an ally while
      // DebugRoot.AlliesDamage is off; with no hivemind the base is 1.
      return (Hivemind ? Hivemind.CurrentDamageMultiplier : 1f) * (Ally && !DebugRoot.AlliesDamage ? 0 : 1);
    }

    private float GetHPMultiplier()
    {
      return Hivemind ? Hivemind.CurrentHPMultiplier : 1f;
    }

    public void PerformSingleShot(Ray shootRay)
    {
      Weapon.PerformSingleShot(shootRay, GetDamageMultiplier(), null);
    }

    public void PerformSingleShot(Ray shootRay, string tag, int layerMask)
    {
      Weapon.PerformSingleShot(shootRay, GetDamageMultiplier(), tag, layerMask);
    }

    public bool HasGoodProtection
    {
      get
      {
        // Allies, and enemies without a fire point, always report good protection.
        if (CurrentFP != null && !Ally)
          return CurrentFP.HasGoodProtection;
        return true;
      }
    }

    private void Harm(float damage)
    {
      // Health is clamped to 0..MaxHealth, so negative damage heals only up to the maximum.
      _health = Mathf.Clamp(_health - damage, 0.0f, MaxHealth);
    }

    private float GetDamageByPartOfBody(float damage, HitDescriptor hitDescriptor, PartOfBodyWoundedType woundedType)
    {
      // Head shots stack two factors: 50 damage with headShotKoef 2 and HeadMultiplier 1.5 gives
      // 150; heavy enemies use the Heavy multipliers instead.
      if (woundedType == PartOfBodyWoundedType.HEAD_SHOT)
        damage = damage * hitDescriptor.headShotKoef;
      if (hitDescriptor.modifier != null)
      {
        if (woundedType == PartOfBodyWoundedType.HEAD_SHOT)
          damage = damage * (Params.IsHeavy ? hitDescriptor.modifier.HeavyHeadMultiplier : hitDescriptor.modifier.HeadMultiplier);
        else if (woundedType == PartOfBodyWoundedType.LIMB_SHOT)
          damage = damage * (Params.IsHeavy ? hitDescriptor.modifier.HeavyLimbMultiplier : hitDescriptor.modifier.LimbMultiplier);
        else
          damage = damage * (Params.IsHeavy ? hitDescriptor.modifier.HeavyBodyMultiplier : hitDescriptor.modifier.BodyMultiplier);
      }
      return damage;
    }

    public override float ApplyAddDamage(float damage, HitDescriptor hitDescriptor)
    {
      // ApplyHit and the helmet checks later read the LastWoundedPart recorded here.
      DamagingParameters.LastWoundedPart = Model.GetPartOfBodyWoundedType(hitDescriptor.colliders);
      DamagingParameters.DebugHitAllParts = hitDescriptor.debugHitAllParts;
      damage = GetDamageByPartOfBody(damage, hitDescriptor, DamagingParameters.LastWoundedPart);
      return damage;
    }

    public override bool WillDead(HitDescriptor hitDescriptor)
    {
      float damageImpact = RecalculateDamage(hitDescriptor);
      if(_armor != null)
      {
        _armor.GetAbserbedDamage(damageImpact);
      }
      // Death is predicted when damage at least equals current health; for example, 30 damage
      // against 30 health is lethal.
      bool result = damageImpact >= (double) _health;
      return result;
    }

    public override bool CanApplyHit(HitDescriptor hitDescriptor)
    {
      // A hit is rejected if it is null, if the target is dead or escaped, if an ally is hit by
      // ally or player fire, or if an enemy is hit by enemy human, tank or aircraft fire.
      bool res = true;
      if (hitDescriptor == null)
      {
        res = false;
      }
      else
      {
        if (!IsAlive || Escaped)
        {
          res = false;
        }
        else
        {
          if (Ally)
          {
            if (hitDescriptor.projectileOwner == WeaponOwner.Ally || hitDescriptor.projectileOwner == WeaponOwner.Player)
            {
              res = false;
            }
          }
          if (!Ally)
          {
            if (hitDescriptor.projectileOwner == WeaponOwner.EnemyHuman || hitDescriptor.projectileOwner == WeaponOwner.EnemyTank || hitDescriptor.projectileOwner == WeaponOwner.EnemyAirPlane)
            {
              res = false;
            }
          }
        }
      }
      return res;
    }

    public void ApplyHit(HitDescriptor hitDescriptor)
    {
      float damageImpact = RecalculateDamage(hitDescriptor);
      // The helmet takes the raw hitDescriptor.damage only from head shots with headShotKoef above
      // 1, and only while it is intact.
      if (_armor != null && !_armor.IsBroken && (DamagingParameters.LastWoundedPart == PartOfBodyWoundedType.HEAD_SHOT && hitDescriptor.headShotKoef > 1f))
      {
        _armor.DoDamage(hitDescriptor.damage);
      }
      // Only enemies report damage to the hivemind.
      if (!Ally && (bool) (UnityEngine.Object) Hivemind)
        Hivemind.EnemyGetDamage(hitDescriptor, damageImpact);
      Harm(damageImpact);
      if (!IsAlive)
      {
        // numKills counts kills made by this one hit descriptor, so a player shot that kills a
        // second enemy adds a multi_kill statistic.
        hitDescriptor.numKills++;
        if (hitDescriptor.projectileOwner == WeaponOwner.Player)
        {
          GameStatistic.AddValue("killed_human_enemies", 1);
          if (hitDescriptor.numKills == 2)
            GameStatistic.AddValue("multi_kill", 1);
        }
        CheckForDead();
        if (_armor != null && !_armor.IsBroken)
        {
          _armor.EnablePhysics(false);
        }
        // The body-part message and statistic apply only to player kills with a rifle or machine
        // gun and a known wounded part.
        if (DamagingParameters.LastWoundedPart != PartOfBodyWoundedType.NONE && hitDescriptor.projectileOwner == WeaponOwner.Player)
        {
          if (hitDescriptor.weaponType == WeaponType.RIFLE || hitDescriptor.weaponType == WeaponType.MACHINE_GUN)
          {
            string key = AIAnimatedModel_Human.GetTextByBodyWoundedType(DamagingParameters.LastWoundedPart);
            HUD_Controller.ShowMessage(HUD_Message.MessagePriority.LOW, Zenmetor.Localization.Strings.GetString(key), 1f);
            GameStatistic.AddValue(DamagingParameters.LastWoundedPart == PartOfBodyWoundedType.HEAD_SHOT ? "killed_human_enemies_headshots"
              : DamagingParameters.LastWoundedPart == PartOfBodyWoundedType.LIMB_SHOT ? "killed_human_enemies_limbshots" : "killed_human_enemies_chestshots", 1);
          }
        }
        // A tutorial step completes only when the recorded step is the one just before it; the
        // checks are tried in order, so one kill completes at most one step.
        if (!TutorialRoot.IsMainCompleted() && hitDescriptor.projectileOwner == WeaponOwner.Player)
        {
          if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ENEMY_IS_SNIPED"))
          {
            GameAnalytics.TutorialStepCompleted("ENEMY_IS_SNIPED");
          }
          else 
          {
            if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ENEMY_IS_KILLED_1"))
            {
              GameAnalytics.TutorialStepCompleted("ENEMY_IS_KILLED_1");
            }
            else if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ENEMY_IS_KILLED_2"))
            {
              GameAnalytics.TutorialStepCompleted("ENEMY_IS_KILLED_2");
            }
            else if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ENEMY_IS_KILLED_3"))
            {
              GameAnalytics.TutorialStepCompleted("ENEMY_IS_KILLED_3");
            }
            else if (GameStatisticAnalytics.TutorialStepName == TutorialSteps.GetPreviousStep("ENEMY_IS_KILLED_4"))
            {
              GameAnalytics.TutorialStepCompleted("ENEMY_IS_KILLED_4");
            }
          }
        }
      }
			// A head shot that leaves the enemy alive, with health below the armour data's
			// maxHealth, knocks the helmet off.
			if (_armor != null && IsAlive && (DamagingParameters.LastWoundedPart == PartOfBodyWoundedType.HEAD_SHOT && _health < Params.EnemyArmorDataImpl.maxHealth))
			{
				LosingArmor(hitDescriptor);
			}
    }

    public override bool killedRight
    {
      get
      {
        return DamagingParameters.KilledRight;
      }
    }

    public override TargetInfo PointThatEnemyWillAim()
    {
      return new TargetInfo()
      {
        point = Model.GetAimingBoneLocation(), 
        health = Health,
        notReady = !PlayerRoot.IsBlockingWork()
      };
    }

    public override TargetInfo PointThatPlayerWillAim()
    {
      // The head bone is looked up by name once and then cached.
      if (!_aimBoneTransform)
      {
        string firstBoneOfHead = "Bip01 Head";
        _aimBoneTransform = Utils.FindTransform(Model.transform, firstBoneOfHead);
      }
      return new TargetInfo()
      {
        point = _aimBoneTransform.position, 
        health = Health
      };
    }


    public override Vector3 GetHintPosition()
    {
      // The first name in HeadBoneName is resolved once and cached for later calls.
      if (!_headTransform)
        _headTransform = Utils.FindTransform(transform, Model.HeadBoneName[0]);
      return _headTransform.position;
    }

    public void AttachToCurrentFirePoint()
    {
      if (!CurrentFP)
        return;
      _attachedToCurrentFirePoint = true;
    }

    public void DetachFromCurrentFirePoint()
    {
      if (!CurrentFP)
        return;
      // Detaching also returns the fire point to the hivemind, if one exists.
      _attachedToCurrentFirePoint = false;
      if (Hivemind)
        Hivemind.ReleaseFirepoint(CurrentFP);
    }

    public void PutOnArmor()
    {
      if (this._armor == (UnityEngine.Object) null)
        return;
      this._armor.BindTo(_model.HelmetDummy);
      this._armor.EnablePhysics(false);
    }

    public void CreateSnapshot()
    {
      if (!NormandyQualityRenderSettings.UseDeadBodiesSnapshot)
        return;
      Model.LateUpdate();
      Model.CreateSnapshot();
    }

    public void LosingArmor(HitDescriptor hitDescriptor)
    {
			// The helmet comes off only while bound; it flies along the direction from the shot's
			// source to its hit point, or straight up when there is no hit.
			if (this._armor == null || !this._armor.Binded())
				return;
			this._armor.BindTo((Transform)null);
			if (hitDescriptor != null)
			{
				var direction = (hitDescriptor.position - hitDescriptor.sourcePosition).normalized;
				this._armor.DoHelmetFlyOff(direction);
			}
			else 
			{
				this._armor.DoHelmetFlyOff(Vector3.up);
			}
    }

    public void PutOnWeapon()
    {
      if (!_weapon)
        return;
      _weapon.BindTo(_model.WeaponDummy);
      _weapon.SwitchPhysics(false);
    }

    public void LosingWeapon()
    {
      if (!_weapon)
        return;
      _weapon.BindTo(null);
      _weapon.SwitchPhysics(true);
    }

    public void SwitchRagdoll(bool ragdoll)
    {
      if ((bool) _model)
        _model.SwitchRagdoll(ragdoll);
      // Turning the ragdoll on also drops the weapon with physics enabled; turning it off leaves
      // the weapon where it is.
      if (!ragdoll)
        return;
      LosingWeapon();
    }

    public void SetVisible(bool visible)
    {
      if ((bool) _model)
        _model.Visible = visible;
      if ((bool) this._armor)
        this._armor.Visible = visible;
      if ((bool) _weapon)
        _weapon.Visible = visible;
    }

    public bool IsVehicleSitters()
    {
      return _stateMachine.IsVehicleSitters();
    }

    public override Transform BurningTransform()
    {
      return Model.EffectBoneTransform;
    }

    public override void SetActiveDefaultCollider(bool active)
    {
      Model.SetActiveDefaultCollider(active);
    }
  }
}
