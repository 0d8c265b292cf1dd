/*
 * Unconditional transition: Processed always reports true with _targetState.
 */
namespace Normandy.AITank
{
    public class AICondition_Empty : AICondition_Base
    {
        public AICondition_Empty()
        { }

        public override bool Processed(IAIState state, out IAIState newState)
        {
            // With no target set this returns true with null, which ends the state's condition
            // scan while the state still ticks.
            newState = _targetState;
            return true;
        }

        public override string GetDebugName()
        {
            return "Empty";
        }
    }
}
