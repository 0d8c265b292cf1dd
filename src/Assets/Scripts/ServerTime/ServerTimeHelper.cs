using System;
using UnityEngine;

/// <summary>
/// The server's UTC time, known once the online service has told it (GetServerTimeAction) and advanced with the
/// real time since then. Until then GetUtcTime answers DateTime.MinValue, and the "safely" form the device's clock.
/// </summary>
public static class ServerTimeHelper
{
	private static DateTime _serverUtcTime = DateTime.MinValue;

	private static float _realtimeAtServerTime;

	public static bool ServerTimeFromZenmetorOn
	{
		get { return true; }
	}

	public static bool ServerTimeIsAvailable
	{
		get { return _serverUtcTime != DateTime.MinValue; }
	}

	public static bool UseServerTime()
	{
		return ServerTimeFromZenmetorOn;
	}

	public static void InitServerTime()
	{
		_serverUtcTime = DateTime.MinValue;
	}

	public static void SetServerTime(DateTime utcTime)
	{
		_serverUtcTime = utcTime;
		_realtimeAtServerTime = Time.realtimeSinceStartup;
	}

	public static DateTime GetUtcTime()
	{
		if (!ServerTimeIsAvailable)
		{
			return DateTime.MinValue;
		}
		return _serverUtcTime.AddSeconds(Time.realtimeSinceStartup - _realtimeAtServerTime);
	}

	public static DateTime GetUtcTimeSafely()
	{
		return ServerTimeIsAvailable ? GetUtcTime() : DateTime.UtcNow;
	}

	public static DateTime GetCurrentLocalTime()
	{
		return GetUtcTimeSafely().ToLocalTime();
	}
}
