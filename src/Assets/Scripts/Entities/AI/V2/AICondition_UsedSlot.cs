/*
 * Transition condition keyed on the human slots of the tank's vehicle parameters. With useSlot set
 * it fires when no free slot of the configured blocking type is left; with useSlot cleared it
 * fires when at least one such free slot exists. Its settings live in a serializable info object
 * that a viewer can expose.
 */
using System;
using UnityEngine;

namespace Normandy.AITank
{
    [Serializable]
    public class AICondition_UsedSlotInfo
    {
        public EmptySlotBlokingType block;
        public bool useSlot;
    }

    public class AICondition_UsedSlotViewer : IViewer
    {
        public AICondition_UsedSlotInfo Info;
    }

    public class AICondition_UsedSlot : AICondition_Base
    {
        public AICondition_UsedSlotInfo _info = new AICondition_UsedSlotInfo();

        public AICondition_UsedSlot()
        { }

        public override IViewer GetViewer()
        {
            // The viewer gets the same info instance, not a copy, so edits made through it change
            // this condition.
            AICondition_UsedSlotViewer viewer = ScriptableObject.CreateInstance(typeof(AICondition_UsedSlotViewer)) as AICondition_UsedSlotViewer;
            viewer.Info = _info;
            return viewer;
        }

        public override bool Processed(IAIState state, out IAIState newState)
        {
            newState = null;
            IContext context = state.GetContext();
            if (context == null)
                return false;

            AITankBehaviour behaviour = context.GetAITankBehaviour();
            if (behaviour == null)
                return false;

            var slots = behaviour.vehicleParameters.HumanSlots;
            if (_info.useSlot)
            {
                // Null or empty slot lists count as no free slot. Example: block A with slots [A
                // used, A free] finds a free A slot, so this branch does not fire, while the
                // useSlot-false branch would.
                if (slots == null || slots.Count == 0 ||
                    slots.Find(slot => slot.BlockingType == _info.block && !slot.Used) == null)
                {
                    newState = _targetState;
                    return true;
                }
            }
            else if (slots != null && slots.Count >= 0 &&
                     slots.Find(slot => slot.BlockingType == _info.block && !slot.Used) != null)
            {
                newState = _targetState;
                return true;
            }
            return false;
        }

        public override string GetDebugName()
        {
            return "UsedSlot";
        }
    }
}
