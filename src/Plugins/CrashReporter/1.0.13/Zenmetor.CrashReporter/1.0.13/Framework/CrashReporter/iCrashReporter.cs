/*
 * Declares one parameterless SendReports call, which returns no result or error value.
 */
namespace Zenmetor.CrashReporter
{
	public interface ICrashReporter
	{
		void SendReports();
	}
}
