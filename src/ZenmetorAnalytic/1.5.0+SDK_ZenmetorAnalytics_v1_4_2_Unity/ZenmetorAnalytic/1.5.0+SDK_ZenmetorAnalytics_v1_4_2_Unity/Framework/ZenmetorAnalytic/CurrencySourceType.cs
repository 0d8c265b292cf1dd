/*
 * Three currency source kinds; HC_SOURCE is 0 and the default value.
 */
namespace Zenmetor.ZenmetorAnalytic
{
	public enum CurrencySourceType
	{
		HC_SOURCE,
		SC_SOURCE,
		TC_SOURCE
	}
}
