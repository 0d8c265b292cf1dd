using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
	public interface IPackListHandlerLoadFromCacheOrDownload : IAsyncFunc<ILoadFromCacheOrDownloadProgress, IList<IPack>>
	{
	}
}
