using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
	public interface ISharedPackDownload : IAsyncFunc<IDownloadProgress, ISharedPackCheckResult>
	{
	}
}
