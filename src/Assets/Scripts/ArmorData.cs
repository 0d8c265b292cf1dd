/*
 * Declares an abstract, cloneable description of an armor piece: prefab and model names, health
 * figures, damage reduction, durability, scoring and damage bonuses, bonus entries, and purchase
 * and equip state. Concrete subclasses supply every value, and Purchase and Clone are the only
 * operations.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
public abstract class ArmorData : ICloneable
{
	public abstract string Id { get; }
	public abstract string FullPrefab { get; }
	public abstract string ReducedPrefab { get; }
	public abstract string StorePrefab { get; }
	public abstract string ArmorModel { get; }
	public abstract string ArmorPhysicModel { get; }
	public abstract string SFXModel { get; }
	public abstract float BonusHealth { get; }
	/// <summary>
	/// Health and MaxHealth are the only settable members; every other value is read-only to
	/// callers.
	/// </summary>
	public abstract float Health { get; set; }
	public abstract float MaxHealth { get; set; }
	public abstract float BaseMaxHealth { get; }
	public abstract float ConstantMaxHealth { get; }
	public abstract float ConstantDamageReduction { get; }
	public abstract float Durability { get; }
	public abstract BrokenType BrokenType { get; }
	public abstract float ScoringBonus { get; }
	public abstract float DamageBonus { get; }
	public abstract List<ArmorBonusInfo> ArmorBonusInfos{ get; }
	public abstract bool Purchased { get; }
	public abstract bool Equipped { get; }
	public abstract void Purchase();
	public abstract object Clone();
}
