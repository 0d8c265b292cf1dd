/*
 * Four aiming modes; NotAmming is 0, so a field that is never set reads NotAmming.
 */
namespace Normandy.AITank
{
    enum AimingType
	{
		NotAmming,
		PreAmming,
		LeftAmming,
		RightAmming
	}
}
