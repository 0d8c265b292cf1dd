// An enemy the player aims at, and for how long (the tagging shows it after a while).
public class TargetAiming
{
	public AIBehaviour target;
	public float timeout;
	public bool used = true;

	public TargetAiming(AIBehaviour target)
	{
		this.target = target;
	}
}
