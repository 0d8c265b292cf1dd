/*
 * Base for transition conditions: each instance gets a sequential ID from a static counter, holds
 * the state it leads to, and by default never fires. AIStateMachine.Load links conditions to
 * states by these IDs, and its constructor calls ResetIDs so numbering restarts at 1.
 */
using UnityEngine;

namespace Normandy.AITank
{
    public class AICondition_Base : IAICondition
    {
        public int ID;
        protected IAIState _targetState;

        private static int currentFreeID = 0;

        public AICondition_Base()
        {
            // Pre-increment makes the first ID after a reset 1, not 0.
            ID = ++currentFreeID;
        }

        public static void ResetIDs()
        {
            currentFreeID = 0;
        }

        public int GetID()
        {
            return ID;
        }

        /// <summary>
        /// Derived conditions override this; returning true with newState set asks the state
        /// machine to switch.
        /// </summary>
        public virtual bool Processed(IAIState state, out IAIState newState)
        {
            newState = null;
            return false;
        }

        public void SetTargetState(IAIState newState)
        {
            _targetState = newState;
        }

        public IAIState GetTargetState()
        {
            return _targetState;
        }

        public virtual string GetDebugName()
        {
            return "Base";
        }

        public virtual IViewer GetViewer()
        {
            return null;
        }
    }
}
