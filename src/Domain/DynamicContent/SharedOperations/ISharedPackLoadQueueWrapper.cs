using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public interface ISharedPackLoadQueueWrapper : ISharedPackLoad, ISharedOperationQueueItem<IAsyncFunc<IProgress, IPack>>
	{
	}
}
