using Zenmetor.AsyncOperations;

namespace DynamicContent
{
	public interface ILoadAllReadyPacks : IAsyncOperation
	{
	}
}
