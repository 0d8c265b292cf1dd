/*
 * Two exit kinds, IDLE and BAZOOKA_IDLE; IDLE is 0 and the default value.
 */
namespace Normandy.Player
{	
	public enum EChangeVPExitType
	{
		IDLE,
		BAZOOKA_IDLE
	}
}
