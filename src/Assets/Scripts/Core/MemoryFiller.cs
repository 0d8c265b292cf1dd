using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This singleton class is responsible for controlling "fragmented heap" and "out of memory" crashes.
/// </summary>
public class MemoryFiller : Singleton<MemoryFiller>
{
	const int KILO_STEP = 1024;
	List<byte[]> _fill = new List<byte[]>();

	/// <summary>
	/// Each entry is one 1 MB block, so Count already equals megabytes.
	/// </summary>
	private int _fillMeg { get { return _fill.Count*KILO_STEP/KILO_STEP; } }
	/// <summary>
	/// Shifting by 20 divides by 1,048,576: 3,145,728 bytes give 3.
	/// </summary>
	private int _totalMeg { get { return (int)(NativeUtils.GetCurrentMemoryBytes())>>20; } }

	public void AddMoreMemory()
	{
		int P = 1024*1024;
		byte[] bites = new byte[P];
		for(int k = 0; k < P; k++)
		{
			bites[k] = (byte)k;
		}

		_fill.Add(bites);
	}

	class Logger : LoggerSingleton<Logger> 
	{
		public Logger() 
		{
			SetLoggerName ("App.MemoryFiller");
		}
	}

}
