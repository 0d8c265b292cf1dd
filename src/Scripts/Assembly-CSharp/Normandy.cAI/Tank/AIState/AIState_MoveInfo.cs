/*
 * Serializable move state settings: speed cap, facing rule, fire and move target kinds, tower
 * tracking, and whether firing is allowed.
 */
using UnityEngine;

using System;

namespace Normandy.AITank
{
	[Serializable]
	public class AIState_MoveInfo {
		public float maxSpeed = 20.0f;
		public RotationType rotationType = RotationType.ROTATION_FAST;
		public TargetTypeFire targetTypeFire;
		public TargetTypeMove targetTypeMove;
		public bool lookAtTarget;
		public bool canFire;
    }
}
