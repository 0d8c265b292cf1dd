/*
 * Selects a move target for IContext.GetTargetPositionByType; FIRST_POINT is 0, the default.
 */
namespace Normandy.AITank
{
	public enum TargetTypeMove
	{
		FIRST_POINT,
		CURRENT_TARGET,
		NEAREST_POINT,
		LAST_POINT,
		FIRE_POINT,
		PLAYER,
		FAKE_TARGET
	}
}
