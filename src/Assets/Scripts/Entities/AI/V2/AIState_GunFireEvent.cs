/*
 * Serializable gun-fire settings (target type, whether to turn the turret, a maximum turret turn
 * angle) and a viewer holding them.
 */
using Normandy.AITank;
using System;
using UnityEngine;

namespace Normandy.AITank
{
    [Serializable]
    public class AIState_GunFireInfo
    {
        public TargetTypeFire targetType;
        public bool turnTurret = true;
        public float maxAngleTurnTurret = 10f;
    }

    public class AIState_GunFireViewer : IViewer
    {
        public AIState_GunFireInfo Info;
    }
}
