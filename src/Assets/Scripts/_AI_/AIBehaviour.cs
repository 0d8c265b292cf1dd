/*
 * Base class for AI-controlled units. It holds health, target-type and activation flags, turns
 * incoming hits into damage, and keeps a list of effects per unit called affectors. OnSpawn runs
 * on each reuse: it resets the flags, looks up the target name and creates a fresh affector list.
 * OnPark later stops and destroys every affector, sends AIParked through GameMessenger and hands
 * the object back to AIFactory. Hits go through RecalculateDamage, which applies player suit
 * bonuses, the hit's modifier and then the overridable ApplyAddDamage. WillDead uses that same
 * figure to predict a kill.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using UnityEngine;


public abstract class AIBehaviour : MonoBehaviour
{
    /// <summary>
    /// Created by OnSpawn, or lazily by AddAffector; it holds at most one affector per
    /// AffectorType.
    /// </summary>
    protected List<BaseAffector> _affectors;

	private IBlocking _parentBlocking;
	public IBlocking ParentBlocking {
		get { return _parentBlocking; }
		set { _parentBlocking = value; }
	}

	public virtual ISpawner SpawnObject {
		get { return null; }
		set { }
	}
		
	public bool				FromGlobalList;

	public bool				Ally				= false;

	public abstract TargetInfo PointThatEnemyWillAim();
	public abstract TargetInfo PointThatPlayerWillAim();
	public float			MaxHealth			= 100;
	protected bool				_activated			= false;
	public bool				Activated			{ get { return _activated; } set { _activated = value; } }
	protected bool				_escaped			= false;
	public bool					Escaped				{ get { return _escaped; }			set { _escaped = value; } }
	protected bool				_surrendered		= false;
	public bool					Surrendered			{ get { return _surrendered; }		set { _surrendered = value; } }

	private EnemyTargetType		_enemyTargetType	= EnemyTargetType.COMMON_TARGET;
	public EnemyTargetType		enemyTargetType		{ get { return _enemyTargetType; } set { _enemyTargetType = value; } }
	/// <summary>
	/// Running and special targets both count as special, so GetTargetInfo shows them as
	/// kill-on-sight.
	/// </summary>
	public bool					IsSpecialTarget()	{ return _enemyTargetType == EnemyTargetType.RUNNING_TARGET || _enemyTargetType == EnemyTargetType.SPECIAL_TARGET; }

	private string				_enemyTargetName	= string.Empty;
	public string				GetTargetName()		{ return _enemyTargetName; }
	
	/// <summary>
	/// Returns an NGUI colour prefix followed by a localized label: red for special targets and
	/// white for all others.
	/// </summary>
	public virtual string		GetTargetInfo()		{ return IsSpecialTarget() ? UIUtil.ToNGUIString( Color.red ) + Zenmetor.Localization.Strings.GetString( "KILL ON SIGHT" ) : UIUtil.ToNGUIString( Color.white ) + Zenmetor.Localization.Strings.GetString( "NOT A TARGET" ); }

	// states
	protected float				_health;
	/// <summary>
	/// Ensures CheckForDead sends AIDied once per spawn; OnSpawn clears it again.
	/// </summary>
	private bool				_isDead				= false;

	/// <summary>
	/// SetCanBeTagged stores its argument here unchanged, and OnSpawn resets it to true.
	/// </summary>
	private bool				_cantBeTagged		= true;

	// info
	public virtual bool			killedRight			{ get { return true; } }

	
	public virtual void			SetActiveDefaultCollider( bool active ) { }		


	protected AIBehaviour() {
		}

	public virtual void OnSpawn( IBlocking parentBlocking, ISpawner parentSpawner, EnemySetting setting, bool prespawn ) {
		_enemyTargetType	= setting.EnemyTargetType;
		_escaped			= false;
		_surrendered		= false;

		// The target name is resolved once per spawn and cached; GetTargetName returns it without
		// another lookup.
		_enemyTargetName	= Singleton<AIConfiguration>.Instance.GetTargetName( setting, false, false );
		_isDead				= false;
		_cantBeTagged		= true;

		Activated			= true;
		// A new list replaces whatever was left, so effects from a previous spawn never carry
		// over.
		_affectors			= new List<BaseAffector>();
		}

	public void SetCanBeTagged( bool tagget ) {
		_cantBeTagged				= tagget;
		}

	public bool CantBeTagged() {
		return _cantBeTagged;
		}

	protected void CheckForDead() {
		// Later calls after the first are ignored until the next OnSpawn, so listeners never see a
		// double death.
		if ( !_isDead ) {
			_isDead = true;
			GameMessenger.Send( GameMessenger.Messages.AIDied, this );
			}
		}
		

	public virtual void OnSelect() {
		}
	
	public virtual void OnPark() {
        // Needs the list created by OnSpawn or AddAffector; each affector is stopped before its
        // component is destroyed.
        foreach ( BaseAffector affector in _affectors ) {
            affector.StopAffector();
            Destroy( affector );
		}
        _affectors.Clear();
		
		GameMessenger.Send( GameMessenger.Messages.AIParked, this );
		
		// Sent last, after cleanup and the AIParked message, because the factory may hand this
		// object out again.
		AIFactory.Free( this );
		}

	public float Health {
		get { return _health; }
		}

	public float HealthPercentage {
		// For example, 25 health with MaxHealth 100 gives 0.25.
		get { return Health / MaxHealth; }
		}

	public void RemoveHealth() {
		_health = 0;
		}

	public string GetId() {
        // The name must contain "(", as Unity clone names do (for example "Soldier(Clone)" gives
        // "Soldier"); otherwise IndexOf returns -1 and Substring throws.
        return name.Substring(0, name.IndexOf("("));
		}

	public virtual bool IsAlive {
		get { return _health > 0; }
		}

	public virtual Vector3 GetHintPosition() { return Vector3.zero; }

    public class AIBehaviourCompared : IEqualityComparer<AIBehaviour> {
		public bool Equals(AIBehaviour a, AIBehaviour b) {
			// Units compare by Unity instance ID, so sets and dictionaries using this comparer
			// treat each scene object as one entry.
			return a.GetInstanceID() == b.GetInstanceID();
			}

		public int GetHashCode(AIBehaviour behaviour) {
			return behaviour.GetInstanceID().GetHashCode();
			}
		}

	public virtual void Activate() {
		Activated = true;
		}

	public virtual bool IsOnCurrentBlocking() {
		// A unit with no parent blocking counts as being on the current one.
		return ParentBlocking == null || LevelRoot.CurrentBlocking == ParentBlocking;
		}

	public virtual bool WillDead( HitDescriptor hitDescriptor ) {
		float desiredDamage = RecalculateDamage( hitDescriptor );
		
		// Uses the fully boosted damage, so suit bonuses and modifiers can turn a hit into a
		// predicted kill.
		bool result = desiredDamage >= Health;
		return result;
		}

    public virtual bool CanApplyHit(HitDescriptor hitDescriptor) {
		return true;
		}

	public virtual void SetPause( bool pause ) { }

	// affectors realization
	public bool HasAffector( AffectorType afType ) {
		if (_affectors == null || _affectors.Count == 0)
			return false;
		
		var affector = _affectors.Find( a => a.affectorType == afType );
		// An affector that exists but is no longer playing reports false.
		return affector != null && affector.IsAffectorPlay();
		}

    public void AddAffector( IAdditionalData addData, HitDescriptor hitDescriptor ) {
        if ( addData == null || hitDescriptor == null ) {
            return;
        }

        if ( _affectors == null ) {
            _affectors = new List<BaseAffector>();
		}

        var affector = _affectors.Find( a => a.affectorType == addData.GetAffectorType() );
        // A repeated hit of the same type restarts the existing affector instead of stacking a
        // second one.
        if ( affector != null ) {
            affector.Reset();
            return;
		}

        affector = addData.CreateAffector( this );
        affector.Init( this, addData, hitDescriptor );
        _affectors.Add( affector );

        // Fire is called only after Init and after the affector is added to the list, so
        // HasAffector can already see it.
        affector.Fire();
    }

	public virtual Transform BurningTransform() {
		return transform;
		}

	public float RecalculateDamage( HitDescriptor hitDescriptor ) {
        
		// raw damage
		float try_damage	= hitDescriptor.damage;

        if( Ally )
        {
            // Allied units skip every player bonus and modifier and take raw damage.
            return try_damage;
        }

		// weapon bonus
		if (hitDescriptor.weaponType == WeaponType.ROCKET_LAUNCHER)
		{
			int bazookaBonus = MainSingleton.PlayerData.GetSuitBonus( SuitAttributeType.BAZOOKA_DAMAGE );
			// Example: 50 damage with a 20% bazooka bonus becomes 50 × 1.2 = 60.
			if ( bazookaBonus > 0 ) 
				try_damage *= ( 1 + bazookaBonus / 100.0f );
		}

		// suit bonus
		SuitAttributeType suitAttr	= this is AITankBehaviour_Wrapper ? SuitAttributeType.DAMAGE_BONUS_2 : SuitAttributeType.DAMAGE_BONUS_1;
		// Tank wrappers use the second damage bonus and every other unit uses the first; the
		// general DAMAGE_BONUS adds to either one.
		int				  bonusDmg	= MainSingleton.PlayerData.GetSuitBonus( suitAttr );
		bonusDmg					+= MainSingleton.PlayerData.GetSuitBonus( SuitAttributeType.DAMAGE_BONUS );
		// Example: 60 damage with bonuses of 10 and 5 becomes 60 × 1.15 = 69; with a modifier
		// multiplier of 2 it becomes 138 before ApplyAddDamage.
		if ( bonusDmg > 0 ) 
			try_damage *= ( 1 + bonusDmg / 100.0f );
		
		// base multiplier
		if ( hitDescriptor.modifier != null ) {
			try_damage *= hitDescriptor.modifier.BaseDamageMultiplier;
			}

		// affector damage
		try_damage = ApplyAddDamage( try_damage, hitDescriptor );
		
		return try_damage;
		}

	public virtual float ApplyAddDamage( float damage, HitDescriptor hitDescriptor ) {
		// Subclasses override this to add damage; the base version returns the value unchanged.
		return damage; 
		}
    
    }
