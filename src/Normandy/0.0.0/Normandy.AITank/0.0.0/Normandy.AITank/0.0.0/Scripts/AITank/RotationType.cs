/*
 * Three rotation modes; ROTATION_FORWARD is 0 and so is the default value.
 */
namespace Normandy.AITank
{
	public enum RotationType
	{
		ROTATION_FORWARD,
		ROTATION_BACK,
		ROTATION_FAST
	}
}
