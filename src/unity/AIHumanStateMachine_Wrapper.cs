/*
 * Empty subclass exposing AIHumanStateMachine in the global namespace; it adds no behaviour.
 */
using Normandy.AIHuman;

public class AIHumanStateMachine_Wrapper : AIHumanStateMachine
{
}
