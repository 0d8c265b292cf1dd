/*
 * Applies a timed burn to the AI object it is attached to. Init builds the burn settings from
 * flame weapon data, the incoming hit and suit bonuses. Reset and Fire start the affector timer
 * and spawn the fire effect. While it plays, each frame sends a damage hit up the object's
 * hierarchy and rolls a chance to check nearby bodies. StopAffector detaches the effect and hands
 * it back to EffectsRoot.
 */
using UnityEngine;

public class BurningAffector : BaseEffectAffector
{
    /// <summary>
    /// Stays null unless Init received WeaponFlameData and a hit descriptor; Reset then does
    /// nothing.
    /// </summary>
    private BurnProjectileLaunchParameters _launchParameters;

    /// <summary>
    /// One descriptor is reused for every per-frame hit, with only its damage rewritten each frame.
    /// </summary>
    private HitDescriptor _hitDescriptor = new HitDescriptor();
    
    public override AffectorType affectorType
    {
        get { return AffectorType.BURNING; }
    }

    public override void Init(AIBehaviour aiBehaviour, IAdditionalData addData, HitDescriptor hitDescriptor)
    {
        base.Init(aiBehaviour, addData, hitDescriptor);

        // Without an AI behaviour, the transform keeps whatever the base Init left in it.
        if (aiBehaviour != null)
            _parentTransform = aiBehaviour.BurningTransform();

        WeaponFlameData _data = addData as WeaponFlameData;
        if (_data != null && hitDescriptor != null)
        {
            _launchParameters = new BurnProjectileLaunchParameters();
            _launchParameters.selfDamage = _data.immolateDamage;
            _launchParameters.aoe = _data.immolatePlagueAOE;
            _launchParameters.duration = _data.immolateDuration;
            _launchParameters.plagueDamage = _data.immolatePlagueDamage;
            _launchParameters.plagueDuration = _data.immolatePlagueDuration;
            _launchParameters.plagueChance = _data.immolatePlagueChance;
            _launchParameters.WeaponType = hitDescriptor.weaponType;
            _launchParameters.Owner = hitDescriptor.projectileOwner;
            
            if (MainSingleton.Exists)
            {
                int chanceBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.FLAMETHROWER_IMMOLATION_CHANCE);
                // Only positive bonuses count; the bonus is added as is, in plagueChance's own
                // units.
                if (chanceBonus > 0)
                    _launchParameters.plagueChance += chanceBonus;
                
                int durationBonus = MainSingleton.PlayerData.GetSuitBonus(SuitAttributeType.FLAMETHROWER_IMMOLATION_DURATION);
                // The bonus is a percentage, and 100f keeps the division from being integer
                // division, so a bonus of 25 turns a duration of 4 into 4 * 1.25 = 5.
                if (durationBonus > 0)
                    _launchParameters.plagueDuration *= (1 + durationBonus / 100f);
            }
        }
    }

    public override void Reset()
    {
        if (_launchParameters == null)
            return;

        // An active burn is neither restarted nor given a second effect.
        if (IsAffectorPlay())
            return;

        StartAffector(_launchParameters.duration);
        InstantiateEffect("fire_human_hit");
    }

    public override void Fire()
    {
        // Unlike Reset, Fire restarts the timer even when the burn is already active. It refreshes
        // the hit fields here, and damage is filled in each frame.
        StartAffector(_launchParameters.duration);
        _hitDescriptor.colliders = null;
        _hitDescriptor.headShotKoef = 1f;
        _hitDescriptor.sourcePosition = _parentTransform.position;
        _hitDescriptor.projectileOwner = _launchParameters.Owner;
        _hitDescriptor.weaponType = _launchParameters.WeaponType;
        _hitDescriptor.tag = _launchParameters.Tag;
        InstantiateEffect("fire_human_hit");
    }
    
    public override void StopAffector()
    {
        base.StopAffector();
        
        if (_effectObject != null)
        {
            // Unparenting first stops the effect from following or being removed with the burning
            // object.
            _effectObject.transform.parent = null;
            EffectsRoot.ReleaseSFXEffect("fire_human_hit", _effectObject);
        }
        _effectObject = null;
    }

    public override void UpdatePlaying()
    {
        // Damage per second is scaled to this frame: selfDamage 10 at deltaTime 0.02 gives 0.2 per
        // frame, about 10 per second.
        _hitDescriptor.damage = _launchParameters.selfDamage * Time.deltaTime;
        // DontRequireReceiver keeps Unity from logging an error when no object up the chain
        // handles OnHit.
        _parentTransform.SendMessageUpwards("OnHit", _hitDescriptor, SendMessageOptions.DontRequireReceiver);
        
        UpdatePlague();
    }

    private void UpdatePlague()
    {
        // Random.value lies in [0, 1], so this is a per-frame roll worth about plagueChance per
        // second: 0.5 at deltaTime 0.02 is a 0.01 chance. Products of 1 or more pass every frame.
        if (UnityEngine.Random.value < _launchParameters.plagueChance * Time.deltaTime)
        {
            Collider[] sphereCollider = Physics.OverlapSphere(_parentTransform.position, _launchParameters.aoe);
            foreach (Collider coll in sphereCollider)
            {
                AIHumanBehaviour_Wrapper comp = coll.gameObject.GetComponentInParent<AIHumanBehaviour_Wrapper>();
                // A human has several colliders, and only its body colliders are considered.
                if (comp == null || comp.Model == null || !comp.Model.IsBodyCollider(coll.gameObject))
                    continue;

                // Targets that are already burning or dead are skipped, as are allies below.
                if (comp.HasAffector(AffectorType.BURNING) || !comp.IsAlive)
                    continue;

                if (comp.Ally)
                    continue;
            }
        }
    }
}
