/*
 * Serializable settings holding an idle state's timeout value.
 */
using System;

namespace Normandy.AITank
{
	[Serializable]
    public class AIState_IdleInfo
    {
        public float TimeOut;

    }
}
