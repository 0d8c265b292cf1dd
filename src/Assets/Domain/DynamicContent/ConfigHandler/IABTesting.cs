using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface IABTesting : IAsyncFunc<IABTestingResult>
	{
	}
}
