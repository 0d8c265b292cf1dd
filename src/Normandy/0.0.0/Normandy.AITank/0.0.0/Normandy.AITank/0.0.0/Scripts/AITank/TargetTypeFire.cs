/*
 * Selects a fire target for IContext.GetTargetFireByType; PLAYER is 0, the default.
 */
namespace Normandy.AITank
{
	public enum TargetTypeFire
	{
		PLAYER,
		FAKE_TARGET,
		ALLY
	}
}
