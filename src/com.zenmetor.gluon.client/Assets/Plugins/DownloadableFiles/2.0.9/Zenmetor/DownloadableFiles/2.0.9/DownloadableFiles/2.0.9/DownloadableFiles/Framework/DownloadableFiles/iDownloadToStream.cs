using Zenmetor.AsyncOperations;

namespace Zenmetor.DownloadableFiles
{
	public interface IDownloadToStream : IAsyncFunc<IDownloadProgress, IDownloadToStreamResult>
	{
	}
}
