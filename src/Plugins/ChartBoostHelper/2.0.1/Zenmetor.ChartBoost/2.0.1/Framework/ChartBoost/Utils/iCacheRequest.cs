/*
 * Declares one method that returns a text description for debug output.
 */
namespace Zenmetor.ChartBoost.Utils
{
	public interface ICacheRequest
	{
		string DebugDescription ();
	}
}
