/*
 * Reads profiler data for the last second or since the last reset, either as a return value or
 * written into a ref argument.
 */
namespace Zenmetor.NativeProfiler
{
	public interface INativeProfiler
	{
		ProfilerData GetProfilerDataLastSecond ();
		void UpdateProfilerDataLastSecond (ref ProfilerData pd);
		ProfilerData GetProfilerDataSinceLastReset ();
		void UpdateProfilerDataSinceLastReset (ref ProfilerData pd);
		void ResetValues ();
	}
}
