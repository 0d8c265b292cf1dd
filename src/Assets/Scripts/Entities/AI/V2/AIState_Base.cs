/*
 * Base for AI states: each instance gets a sequential ID from a static counter, with ID 1 marking
 * the root, keeps the context passed to Init, and holds an ordered list of outgoing conditions.
 * The state machine calls Init, then Enter, then Tick on each Process in which no condition fires,
 * and Exit on leaving. Derived states override those hooks and reach the tank through Beh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Normandy.AITank
{
    public class AIState_Base : IAIState
    {
        protected IContext _context;
        public int ID = -1;
        private List<IAICondition> _conditions = new List<IAICondition>();

        private static int currentFreeID = 0;

        public AIState_Base()
        {
            ID = ++currentFreeID;
        }

        protected AITankBehaviour_Wrapper Beh
        {
            // Null when there is no context yet or the behaviour is not an
            // AITankBehaviour_Wrapper, which is why derived states check Beh before use.
            get { return _context != null ? _context.GetAITankBehaviour() as AITankBehaviour_Wrapper : null; }
        }

        public static void ResetIDs()
        {
            currentFreeID = 0;
        }

        public bool IsRoot()
        {
            return ID == 1;
        }

        public int GetID()
        {
            return ID;
        }

        #region IAIState

        public virtual void Init(IContext context)
        {
            _context = context;
        }

        public virtual void Enter()
        {
        }

        public virtual void Tick()
        {
        }

        public bool ProcessedConditions(out IAIState newState)
        {
            newState = null;
            if (_conditions == null)
                return false;

            // Conditions are checked in the order added; the first that returns true ends the
            // scan, even if its newState is null.
            for (int i = 0; i < _conditions.Count; i++)
            {
                if (_conditions[i].Processed(this, out newState))
                    return true;
            }
            return false;
        }

        public virtual void Exit()
        {
        }

        #endregion

        public IContext GetContext()
        {
            return _context;
        }

        public void AddCondition(IAICondition newCondition)
        {
            _conditions.Add(newCondition);
        }

        public List<IAICondition> GetConditions()
        {
            // Returns the live list, so callers that add to it change what this state checks.
            return _conditions;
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
