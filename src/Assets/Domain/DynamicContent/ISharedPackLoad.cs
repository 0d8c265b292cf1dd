using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
	public interface ISharedPackLoad : IAsyncFunc<IProgress, IPack>
	{
	}
}
