/*
 * Declares a state machine with an Init that takes an IContext and a parameterless Process step.
 */
using UnityEngine;

namespace Normandy.AITank
{
    public interface IAIStateMachine
    {
        void Init(IContext context);
		void Process();
    }
}
