/*
 * Runs one tank's AI as a graph of states and transition conditions loaded from XML. Load
 * deserializes each state with the condition IDs it owns and each condition with the state ID it
 * leads to, then wires them by ID and makes state ID 1 current. Init must follow to hand the
 * context to the current state. Each Process call then either takes the first firing transition or
 * ticks the current state. Because IDs come from static counters, the constructor resets them
 * before any state or condition is built.
 */
using Normandy.AITank;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Normandy.AITank
{
    public class AIStateMachine:IAIStateMachine
    {
        IAIState _state;
        IContext _unitInfo;


        public AIStateMachine()
        {
            // Resetting here means the states and conditions XmlSerializer creates in Load are
            // numbered from 1 unless the XML sets their public ID fields.
            AIState_Base.ResetIDs();
            AICondition_Base.ResetIDs();
        }

        public void Init(IContext unitInfo)
        {
            _unitInfo = unitInfo;
            if (_state != null)
            _state.Init(_unitInfo);
        }

        public void Process()
        {
            if (_state == null) return;

            IAIState newState;
            // A condition that fires with a null target leaves the current state in place, and it
            // still ticks.
            if (_state.ProcessedConditions(out newState) && newState != null)
            {
                // Returning here skips Tick, so a newly entered state first ticks on the next
                // Process call.
                ChangeState(newState);
                return;
            }


            _state.Tick();
        }

        public void ChangeState(IAIState newState)
        {
            if (_state != null)
                _state.Exit();

            _state = newState;
            // Clearing the finished flag before entering keeps AICondition_Finished from firing on
            // a flag left by the previous state; _unitInfo must already be set by Init.
            _unitInfo.GetAITankBehaviour().ResetStateFinished();
            _state.Init(_unitInfo);
            _state.Enter();
        }

        public void Load(XmlReader xmlReader)
        {
            Dictionary<IAIState, List<int>> states = new Dictionary<IAIState, List<int>>();
            Dictionary<IAICondition, int> conditions = new Dictionary<IAICondition, int>();
            XmlSerializerNamespaces nameSpace = new XmlSerializerNamespaces();
            nameSpace.Add(String.Empty, String.Empty);

            // Expected layout: StateMachine holding States, then Conditions. Each State or
            // Condition element has a Type attribute that Type.GetType must resolve, followed by
            // the serialized object and then either the state's list of condition IDs or the
            // condition's target state ID.
            xmlReader.ReadStartElement("StateMachine");

            xmlReader.ReadStartElement("States");
            bool isEnd = false;
            // Read runs once more after the closing States tag sets isEnd, so the reader moves
            // past that tag before the loop stops and ReadStartElement expects Conditions next.
            while (xmlReader.Read() && !isEnd)
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (xmlReader.Name == "State")
                        {
                            string s_stateType = xmlReader.GetAttribute("Type");

                            Type stateType = Type.GetType(s_stateType);
                            XmlSerializer stateSerializer = new XmlSerializer(stateType);
                            // Steps from the State wrapper to its first child, the element the
                            // typed serializer reads.
                            xmlReader.Read();//read to actual state
                            AIState_Base state = stateSerializer.Deserialize(xmlReader) as AIState_Base;//state info
                            XmlSerializer stateConditionsSerializer = new XmlSerializer(typeof(List<int>));
                            states[state] = stateConditionsSerializer.Deserialize(xmlReader) as List<int>;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xmlReader.Name == "States")
                        {
                            isEnd = true;
                        }
                        break;

                }
            }

            xmlReader.ReadStartElement("Conditions");
            isEnd = false;
            while (xmlReader.Read() && !isEnd)
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (xmlReader.Name == "Condition")
                        {
                            string s_condType = xmlReader.GetAttribute("Type");
                            Type conditionType = Type.GetType(s_condType);
                            XmlSerializer conditionSerializer = new XmlSerializer(conditionType);
                            xmlReader.Read();//read to actual condition
                            IAICondition condition = conditionSerializer.Deserialize(xmlReader) as IAICondition; // condition info
                            XmlSerializer transitionStateIDSerializer = new XmlSerializer(typeof(int));
                            int targetStateID = (int)transitionStateIDSerializer.Deserialize(xmlReader);//transition state id
                            // A target ID of -1 drops the condition, so it is attached to no
                            // state.
                            if (targetStateID != -1)
                            {
                                conditions[condition] = targetStateID;
                            }

                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xmlReader.Name == "Conditions")
                        {
                            isEnd = true;
                        }
                        break;

                }
            }

            // Closes the StateMachine element opened at the start.
            xmlReader.ReadEndElement();

            //build state machine
            foreach (KeyValuePair<IAIState, List<int>> state in states)
            {
                foreach (int conditionID in state.Value)
                {
                    // Root selection sits inside the condition loop, so state 1 becomes current
                    // only if it lists at least one condition ID; any state already current is
                    // exited first.
                    if (state.Key.GetID() == 1)
                    {
                        if(_state != null)
                        _state.Exit();
                        _state = state.Key;
                    }
                    foreach (KeyValuePair<IAICondition, int> cond in conditions)
                    {
                        // Example: a state listing [2, 5] gets the conditions with IDs 2 and 5 in
                        // that order, which is the order ProcessedConditions checks them.
                        if (conditionID == cond.Key.GetID())
                        {
                            state.Key.AddCondition(cond.Key);
                            break;
                        }
                    }
                }
            }

            foreach (KeyValuePair<IAICondition, int> cond in conditions)
            {
                foreach (KeyValuePair<IAIState, List<int>> state in states)
                {
                    // Each condition points at the first state found with its target ID; with no
                    // matching ID it keeps a null target.
                    if (cond.Value == state.Key.GetID())
                    {
                        cond.Key.SetTargetState(state.Key);
                        break;
                    }
                }
            }

        }



    }
}
