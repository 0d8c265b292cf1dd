/*
 * Air strike powerup that stores a damage value. Execute creates a new GameObject with an
 * AirStrike component, hands it that damage and reports the use to achievements; the nested
 * comparer matches two strikes by exact action time and damage.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class PowerupAirStrike : PowerupBase
{
	public float StrikeDamage;
	
	public PowerupAirStrike()
	{
		StrikeDamage = 0;
	}
	
	public PowerupAirStrike(float damage, float actionTime) : base(actionTime)
	{
		StrikeDamage = damage;
	}
	
	public void Execute()
	{
		GameObject airStrikeObject = new GameObject("AirStrike", typeof(AirStrike));
		AirStrike airStrike = airStrikeObject.GetComponent<AirStrike>();

		airStrike.Damage = StrikeDamage;
		AchievementsManager.AirStrikeUsed();
	}
	
	public class AirStrikeEquialityCompared : IEqualityComparer<PowerupAirStrike>
	{
		#region IEqualityComparer[PowerupAirStrike] implementation
		
		public bool Equals(PowerupAirStrike a, PowerupAirStrike b)
		{
			return a.ActionTime == b.ActionTime && a.StrikeDamage == b.StrikeDamage;
		}
	
		public int GetHashCode(PowerupAirStrike airStrike)
		{
			// The XOR of the truncated ints is cast to float before hashing.
			return ((float)((int)airStrike.ActionTime ^ (int)airStrike.StrikeDamage)).GetHashCode();
		}
		
		#endregion
	}
}
