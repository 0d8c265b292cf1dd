using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface IETaggedFileCheck : IAsyncFunc<IETaggedFileCheckResult>
	{
	}
}
