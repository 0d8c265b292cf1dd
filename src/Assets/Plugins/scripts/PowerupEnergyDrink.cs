/*
 * Energy drink powerup that adds a sway scalar to the base action time; the nested comparer treats
 * two drinks as equal when both values match within Mathf.Approximately tolerance.
 */
using System.Collections.Generic;

using UnityEngine;

public class PowerupEnergyDrink : PowerupBase
{
	public float SwayScalar;
	
	public PowerupEnergyDrink() : base()
	{
	}

	public PowerupEnergyDrink(float swayScalar, float actionTime) : base(actionTime)
	{
		SwayScalar = swayScalar;	
	}
	
	public class EnergyDrinkEquialityCompared : IEqualityComparer<PowerupEnergyDrink>
	{
		#region IEqualityComparer[PowerupEnergyDrink] implementation
		
		public bool Equals(PowerupEnergyDrink a, PowerupEnergyDrink b)
		{
			return Mathf.Approximately(a.ActionTime, b.ActionTime) && Mathf.Approximately(a.SwayScalar, b.SwayScalar);
		}
	
		public int GetHashCode(PowerupEnergyDrink energyDrink)
		{
			// Both floats are cut to int before the XOR, so ActionTime 5.7 and SwayScalar 2.2 hash
			// as 5 ^ 2 = 7.
			return ((int)energyDrink.ActionTime ^ (int)energyDrink.SwayScalar).GetHashCode();
		}
		
		#endregion
	}
}
