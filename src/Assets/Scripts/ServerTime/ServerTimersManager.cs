using System.Collections.Generic;

/// <summary>
/// The game's server timers by id, kept in the save. A timer asked for while the server time is unknown starts
/// in Handle_Update once it is known.
/// </summary>
public class ServerTimersManager
{
	private const string SAVE_KEY = "ServerTimers";

	private readonly List<ServerTimer> _timers;

	public ServerTimersManager()
	{
		_timers = StorageHelper.ReadXml(SAVE_KEY, new List<ServerTimer>());
	}

	public ServerTimer GetTimer(string id)
	{
		return _timers.Find(timer => timer.Id == id);
	}

	public ServerTimer StartTimer(long durationTicks, string id)
	{
		_timers.RemoveAll(timer => timer.Id == id);
		ServerTimer newTimer = new ServerTimer { Id = id, Duration = durationTicks };
		if (ServerTimeHelper.ServerTimeIsAvailable)
		{
			newTimer.Start(ServerTimeHelper.GetUtcTime().Ticks);
		}
		_timers.Add(newTimer);
		Save();
		return newTimer;
	}

	public void RestartTimer(ServerTimer timer, long startTicks, long durationTicks)
	{
		timer.Duration = durationTicks;
		timer.Start(startTicks);
		Save();
	}

	public void RemoveTimer(string id)
	{
		if (_timers.RemoveAll(timer => timer.Id == id) > 0)
		{
			Save();
		}
	}

	public void Handle_Update()
	{
		if (!ServerTimeHelper.ServerTimeIsAvailable)
		{
			return;
		}
		bool started = false;
		foreach (ServerTimer timer in _timers)
		{
			if (!timer.IsStarted)
			{
				timer.Start(ServerTimeHelper.GetUtcTime().Ticks);
				started = true;
			}
		}
		if (started)
		{
			Save();
		}
	}

	private void Save()
	{
		StorageManagerCached.WriteCached(SAVE_KEY, _timers);
	}
}
