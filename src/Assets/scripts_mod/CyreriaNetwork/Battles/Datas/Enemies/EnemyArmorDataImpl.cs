/*
 * Implements ArmorData for enemies as a plain health pool. Current health is changed through the
 * Health setter and floors at zero, max health comes from a public field, and Durability is their
 * ratio. The id, shop, bonus and prefab members return fixed values. Clone goes through the copy
 * constructor, so copies keep the current health.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EnemyArmorDataImpl : ArmorData
{
    public string armorModel;
    public string physicModel;
    public float maxHealth = 1;
    public string sfxModel = String.Empty;

    /// <summary>
    /// Current health is kept apart from maxHealth and is bounded only from below.
    /// </summary>
    private float _health = 1;

    public EnemyArmorDataImpl()
    {
        // Field initializers run before this body, so _health starts at maxHealth's initial value
        // of 1. Assigning maxHealth later does not change _health.
        _health = maxHealth;
    }

    /// <summary>
    /// Copies through the overridden properties, which read the fields directly, so the new object
    /// matches the source's health, max health and three model strings.
    /// </summary>
    public EnemyArmorDataImpl(EnemyArmorDataImpl other)
    {
        _health = other.Health;
        maxHealth = other.MaxHealth;
        armorModel = other.ArmorModel;
        sfxModel = other.SFXModel;
        physicModel = other.ArmorPhysicModel;
    }

    public override string Id
    {
        get { return String.Empty; }
    }

    public override float Health
    {
        get { return _health; }
        set
        {
            // For example, setting -5 stores 0; values above MaxHealth are kept as given.
            _health = value;
            if (_health <= 0)
                _health = 0;
        }
    }

    public override float MaxHealth
    {
        get
        {
            return maxHealth;
        }
        // Assignments through this property are ignored; only the maxHealth field changes the
        // maximum.
        set { }
    }

    public override float BaseMaxHealth
    {
        get
        {
            return maxHealth;
        }
    }

    public override float Durability
    {
        // For example, 25 / 100 gives 0.25. This is float division, so a maxHealth of 0 yields NaN
        // or infinity instead of throwing.
        get { return Health / MaxHealth; }
    }

    public override BrokenType BrokenType
    {
        get { return BrokenType.HEALTH_BROKEN_TYPE; }
    }

    public override float BonusHealth
    {
        get { return 0; }
    }

    public override float ConstantMaxHealth
    {
        get { return 0; }
    }

    public override float ConstantDamageReduction
    {
        get { return 0; }
    }

    public override string FullPrefab
    {
        get { return null; }
    }

    public override string ReducedPrefab
    {
        get { return null; }
    }

    public override string StorePrefab
    {
        get { return null; }
    }

    public override string ArmorModel
    {
        get { return armorModel; }
    }

    public override string ArmorPhysicModel
    {
        get { return physicModel; }
    }

    public override string SFXModel
    {
        get { return sfxModel; }
    }

    public override void Purchase() {}

    public override bool Purchased
    {
        get { return false; }
    }

    public override bool Equipped
    {
        get { return false; }
    }

    /// <summary>
    /// Returns a new object built by the copy constructor, so later damage to either object does
    /// not affect the other.
    /// </summary>
    public override object Clone()
    {
        return new EnemyArmorDataImpl(this);
    }

    public override List<ArmorBonusInfo> ArmorBonusInfos
    {
        get { return null; }
    }

    public override float ScoringBonus
    {
        get { return 1; }
    }

    public override float DamageBonus
    {
        get { return 1; }
    }
}
