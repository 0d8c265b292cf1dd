/// <summary>
/// Where a GameAction is in its life, in order: a released action has finished or was dropped.
/// </summary>
public enum ActionState
{
	Created,
	Started,
	Finished,
	Released
}
