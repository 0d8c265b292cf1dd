/*
 * Viewer type carrying an idle state's settings object.
 */
using UnityEngine;

namespace Normandy.AITank
{
    public class AIState_IdleViewer : IViewer
    {
        public AIState_IdleInfo Info;

    }

}
