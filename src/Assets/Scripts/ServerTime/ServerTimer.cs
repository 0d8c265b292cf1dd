using System;
using System.Xml.Serialization;

/// <summary>
/// A countdown on the server's clock (energy regeneration, upgrades). It starts when the server time is known.
/// </summary>
public class ServerTimer
{
	public string Id { get; set; }

	public long Duration { get; set; }

	public long FinishTime { get; set; }

	public bool IsStarted { get; set; }

	[XmlIgnore]
	public bool IsDone
	{
		get { return IsStarted && ServerTimeHelper.GetUtcTime().Ticks >= FinishTime; }
	}

	[XmlIgnore]
	public bool IsWorking
	{
		get { return IsStarted && !IsDone; }
	}

	[XmlIgnore]
	public TimeSpan RestTime
	{
		get
		{
			if (!IsStarted)
			{
				return new TimeSpan(Duration);
			}
			long rest = FinishTime - ServerTimeHelper.GetUtcTime().Ticks;
			return new TimeSpan(Math.Max(0L, rest));
		}
	}

	public void Start(long startTicks)
	{
		FinishTime = startTicks + Duration;
		IsStarted = true;
	}
}
