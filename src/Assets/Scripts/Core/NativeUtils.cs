using System.Diagnostics;

/// <summary>
/// Figures of the app's process that Unity does not give.
/// </summary>
public static class NativeUtils
{
	// The memory the app's process holds now (its resident set), in bytes.
	public static long GetCurrentMemoryBytes()
	{
		using (Process process = Process.GetCurrentProcess())
		{
			return process.WorkingSet64;
		}
	}
}
