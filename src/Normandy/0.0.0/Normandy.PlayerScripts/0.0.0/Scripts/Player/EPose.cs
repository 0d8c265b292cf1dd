/*
 * Three poses; NORMAL is 0, so an unset EPose field reads NORMAL.
 */
namespace Normandy.Player
{
	public enum EPose
	{
		NORMAL,
		COVER,
		SCOPE
	}
}
