using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface ISharedPackCheck : IAsyncFunc<ISharedPackCheckResult>
	{
	}
}
