/*
 * Reasons for a dismissal, passed to DismissHandler; Unknown is 0 and the default.
 */
namespace PlayHaven
{
	public enum DismissType
	{
		Unknown,
		NoContent,
		BackButton,
		Emergency,
		Launch,
		NoThanks,
		OptIn,
		Purchase,
		Reward,
		SelfClose
	}
}
