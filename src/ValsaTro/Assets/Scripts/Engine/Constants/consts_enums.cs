/*
 * Shared game enums and two structs covering HUD interpolation, weapon owners and hit types,
 * body-part wounds, rewards, missions, result conditions, suit attributes and pieces, TCC
 * parameters, tagging, timers and tips.
 */
using UnityEngine;
using UnityTest;

using System;

#region HUD

public enum InterpolateType : int { InterpolateTime, LineMove }
#endregion

public enum WeaponOwner
{
	None,
	Player,
	Ally,
	EnemyHuman,
	EnemyTank,
	EnemyAirPlane,
	LandMine,
	Decoration
}

public enum WeaponHitType { NONE, FLAMETHROWER, ANTI_TANK, COMMON, KILL_ALL, TESLA, TESLA_STUN };

#region Minigun
/// <summary>
/// NUMBER trails the real values and equals 4, the count of values before it.
/// </summary>
public enum PartOfBodyWoundedType { NONE, HEAD_SHOT, CHEST_SHOT, LIMB_SHOT, NUMBER };
#endregion  // Minigun

#region Common stuff

public enum RewardType
{
	/// <summary>
	/// UNDEF is 0, so a default RewardType reads as undefined.
	/// </summary>
	UNDEF=0,
	SC,
	HC,
	GC,
	CONSUMABLE,
	WEAPON,
	MYSTERYBOX,
	SUIT,
	PACK,
	SUBSCRIPTION
}

public enum MissionClass
{
	GRIND = 0,
	LADDER,
	STORY,
	HEROIC_DAILY,
	HEROIC_ELITE,
	CUSTOM,
	/// <summary>
	/// NUMBER equals 6, the count of mission classes before it.
	/// </summary>
	NUMBER
}

public enum MissionCondition { WIN, LOSE, ALWAYS };

public enum PlacementType { NONE, PLAYHAVEN, MOPUB };

public enum ResultConditionType
{
	MissionWin,
	MissionFailedPlayerDead,
	MissionFailed,
	MissionEndlessFinishedWaveGroup
}

public enum SuitAttributeType
{
	/// <summary>
	/// NONE is 0, so a default attribute value is NONE.
	/// </summary>
	NONE = 0,
	ENERGY_MAX,
	ENERGY_REGEN_PERIOD,
	HEALTH_MAX,
	DAMAGE_REDUCTION,
	DAMAGE_BONUS,
	DAMAGE_BONUS_1,
	DAMAGE_BONUS_2,
	RATE_OF_FIRE_BONUS,
	SC_BONUS,
	HC_BONUS,
	GC_BONUS,
	GRENADE_DAMAGE,
	GRENADE_RADIUS,
	HEALTH_REGEN_RATE,
	FLAMETHROWER_IMMOLATION_CHANCE,
	FLAMETHROWER_IMMOLATION_DURATION,
	DAMAGE_REDUCTION_RIFLE,
	DAMAGE_REDUCTION_MG,
	DAMAGE_REDUCTION_TANK,
	DAMAGE_REDUCTION_GRENADE,
	BAZOOKA_RADIUS,
	BAZOOKA_DAMAGE,
	SMG_ACCURACY,
	SMG_RECOIL,
	RIFLE_ACCURACY,
	RIFLE_RECOIL,
	TIMER_BONUS
}

public enum SuitPieceType { HELMET, HEAD, CHEST, LEGS, OUTFIT };

public enum TCCParamFunctionType { Sin_1, Sin_2 };

public enum TCCParamType { None, MoveVert, MoveHor, Roll, Pitch, Yaw };

public enum TaggingType { NONE, TAGGING_SCOPE, TAGGING_ALWAYS, SHOW_SPECIAL_TARGET };

public enum TimerShowType { None, HUD_PeaceTime, HUD_ShowInHUDText, HUD_ShowInHUDIcon };

#region Tips
/// <summary>
/// Tip data: weapon and power figures, text and color, the requirement kind, the shop item and a
/// refresh delegate.
/// </summary>
public struct TipInfo
{
	public WeaponType wType;
	public float powerCurrentWeapon;
	public float powerRequirement;
	public string text;
	public Color color;
	public RequirementType requirementType;
	public CommonShopItem item;
	/// <summary>
	/// A delegate field, so it is null until assigned.
	/// </summary>
	public Action refresh;
}
#endregion
#endregion
