using System.Collections.Generic;
using System.Reflection;
using Normandy.AIHuman;
using Normandy.AITank;
using UnityEngine;

/// <summary>
/// Watches the level's AI and writes its life to the log: who spawns where, the states a soldier or tank goes through, who
/// dies, escapes or is parked, and how many enemies were killed and escaped so far. An enemy that got away (a running
/// target parked at its escape point, a plane gone after its flight, a tank off its trajectory) counts once as
/// escaped, not as killed.
/// </summary>
public class AIWatcher : MonoBehaviour
{
    private int _killed;
    private int _escaped;
    private readonly HashSet<AIBehaviour> _escapedNow = new HashSet<AIBehaviour>();
    private readonly Dictionary<Component, string> _states = new Dictionary<Component, string>();
    // A tank's state machine keeps its state to itself: the watcher reads it as a debugger would.
    private static readonly FieldInfo TankMachine = typeof(AITankBehaviour).GetField("_stateMachine", BindingFlags.Instance | BindingFlags.NonPublic);
    private static readonly FieldInfo MachineState = typeof(Normandy.AITank.AIStateMachine).GetField("_state", BindingFlags.Instance | BindingFlags.NonPublic);

    public int KilledCount
    {
        get { return _killed; }
    }

    public int EscapedCount
    {
        get { return _escaped; }
    }

    private void Awake()
    {
        GameMessenger.Subscribe(GameMessenger.Messages.AISpawned, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIEscape, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIParked, this);
    }

    private void OnDestroy()
    {
        GameMessenger.Unsubscribe(GameMessenger.Messages.AISpawned, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIEscape, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIParked, this);
    }

    private static string Describe(AIBehaviour beh)
    {
        return (beh.Ally ? "ally " : "enemy ") + beh.GetId() + " at " + beh.transform.position;
    }

    private void LateUpdate()
    {
        foreach (AIHumanStateMachine machine in FindObjectsOfType<AIHumanStateMachine>())
        {
            LogState(machine, machine.DebugLabel().Split(' ', '\n', '.')[0]);
        }
        foreach (AITankBehaviour tank in FindObjectsOfType<AITankBehaviour>())
        {
            object machine = TankMachine.GetValue(tank);
            object state = machine != null ? MachineState.GetValue(machine) : null;
            LogState(tank, state != null ? state.GetType().Name.Replace("AIState_", "") : "StateNull");
        }
    }

    private void LogState(Component unit, string state)
    {
        string last;
        if (state == "StateNull" || (_states.TryGetValue(unit, out last) && last == state))
        {
            return;
        }
        _states[unit] = state;
        Debug.Log("AI state: " + unit.name + " " + state + " at " + unit.transform.position);
    }

    private void OnAISpawned(AIBehaviour beh)
    {
        _escapedNow.Remove(beh);
        Debug.Log("AI spawned: " + Describe(beh));
    }

    private void OnAIDied(AIBehaviour beh)
    {
        if (beh.Escaped)
        {
            CountEscape(beh);
            return;
        }
        if (!beh.Ally)
        {
            _killed++;
        }
        Debug.Log("AI died: " + Describe(beh) + " (enemies killed: " + _killed + ")");
    }

    private void OnAIEscape(AIBehaviour beh)
    {
        CountEscape(beh);
    }

    private void OnAIParked(AIBehaviour beh)
    {
        if (beh.Escaped)
        {
            CountEscape(beh);
        }
        Debug.Log("AI parked: " + Describe(beh));
    }

    private void CountEscape(AIBehaviour beh)
    {
        if (!_escapedNow.Add(beh))
        {
            return;
        }
        if (!beh.Ally)
        {
            _escaped++;
        }
        Debug.Log("AI escaped: " + Describe(beh) + " (enemies escaped: " + _escaped + ")");
    }
}
