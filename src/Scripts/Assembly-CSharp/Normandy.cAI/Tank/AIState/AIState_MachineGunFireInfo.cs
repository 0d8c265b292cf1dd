/*
 * Serializable machine-gun state settings: target kind, tower rotation, burst seconds.
 */
using System;

namespace Normandy.AITank
{
	[Serializable]
	public class AIState_MachineGunFireInfo
	{
		public TargetTypeFire targetType;
		public bool fullRotation;
		public float time = 5;
	}
}
