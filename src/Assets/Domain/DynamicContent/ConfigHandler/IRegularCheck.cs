/*
 * Contract for a repeating check that can be paused, stopped and queried.
 */
namespace DynamicContent
{
	public interface IRegularCheck
	{
		ICheckResult lastCheckResult { get; }

		bool paused { get; set; }

		void Stop();
	}
}
