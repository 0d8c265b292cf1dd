using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;

namespace DynamicContent.SharedOperations
{
	public interface ISharedLoadOperationInternal : ISharedOperation<IAsyncFunc<IProgress, IPack>>
	{
	}
}
