/*
 * Damage multiplier powerup; the nested comparer treats two instances as equal when action time
 * and multiplier match exactly, and hashes the XOR of both values cut to int.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PowerupExtraDamage : PowerupBase
{
	public float MultiplierDamage;
	
	public PowerupExtraDamage()
	{
		MultiplierDamage = 0;
	}
	
	public PowerupExtraDamage(int multiplierDamage, int actionTime) : base(actionTime)
	{	
		// The int argument is stored in the float field.
		MultiplierDamage = multiplierDamage;
	}
	
	public class ExtraDamageEquialityCompared : IEqualityComparer<PowerupExtraDamage>
	{
		#region IEqualityComparer[PowerupExtraDamage] implementation
		
		public bool Equals(PowerupExtraDamage a, PowerupExtraDamage b)
		{
			return a.ActionTime == b.ActionTime && a.MultiplierDamage == b.MultiplierDamage;
		}
	
		public int GetHashCode(PowerupExtraDamage extraDamage)
		{
			return ((int)extraDamage.ActionTime ^ (int)extraDamage.MultiplierDamage).GetHashCode();
		}
		
		#endregion
	}
}
