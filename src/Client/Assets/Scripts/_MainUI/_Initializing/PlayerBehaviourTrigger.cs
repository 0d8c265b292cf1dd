/// <summary>
/// The name of the player behaviour that the level's triggers run (set when the level is created).
/// </summary>
public static class PlayerBehaviourTrigger
{
	public static string CurrentBehaviour { get; private set; }

	public static void SetPlayerBehaviour(string behaviourName)
	{
		CurrentBehaviour = behaviourName;
	}
}
