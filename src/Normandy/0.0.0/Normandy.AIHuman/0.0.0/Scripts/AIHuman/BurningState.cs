/*
 * Names two phases, Work and Finishing; Work is 0 and therefore the default value.
 */
namespace Normandy.AIHuman
{
	internal enum BurningState
	{
		Work,
		Finishing
	}
}
