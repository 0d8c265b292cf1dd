/*
 * Mission states reported through LogMissionResolution; MISSION_STARTED is 0, the default.
 */
namespace Zenmetor.ZenmetorAnalytic
{
	public enum MissionResolution
	{
		MISSION_STARTED,
		MISSION_COMPLETED,
		MISSION_FAILED
	}
}
