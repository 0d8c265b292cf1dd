/*
 * Three currency sink kinds; HC_SINK is 0 and the default value.
 */
namespace Zenmetor.ZenmetorAnalytic
{
	public enum CurrencySinkType
	{
		HC_SINK,
		SC_SINK,
		TC_SINK
	}
}
