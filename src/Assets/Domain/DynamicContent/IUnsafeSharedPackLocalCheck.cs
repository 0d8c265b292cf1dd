using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface IUnsafeSharedPackLocalCheck : IAsyncFunc<ISharedPackCheckResult>
	{
	}
}
