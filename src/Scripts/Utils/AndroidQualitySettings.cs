using UnityEngine;

/// <summary>
/// The class of this Android device, judged once from its memory and processor cores; BaseQualitySettings maps it
/// to a quality category of DQ.txt.
/// </summary>
public static class AndroidQualitySettings
{
	private static bool _detected;

	private static AndroidQuality _quality;

	public static AndroidQuality Quality
	{
		get
		{
			if (!_detected)
			{
				_quality = Detect(SystemInfo.systemMemorySize, SystemInfo.processorCount);
				_detected = true;
			}
			return _quality;
		}
	}

	private static AndroidQuality Detect(int memoryMB, int cores)
	{
		if (memoryMB <= 0 || cores <= 0)
		{
			return AndroidQuality.Unknown;
		}
		if (memoryMB < 512)
		{
			return AndroidQuality.SUPER_LOW;
		}
		if (memoryMB < 768)
		{
			return AndroidQuality.Basic;
		}
		if (memoryMB < 1024 || cores < 2)
		{
			return AndroidQuality.Low;
		}
		if (memoryMB < 1536)
		{
			return AndroidQuality.Medium;
		}
		if (memoryMB < 3072 || cores < 4)
		{
			return AndroidQuality.High;
		}
		return AndroidQuality.Ultra;
	}
}
