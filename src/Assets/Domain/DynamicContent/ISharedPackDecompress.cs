using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
	public interface ISharedPackDecompress : IAsyncAction<IProgress>
	{
	}
}
