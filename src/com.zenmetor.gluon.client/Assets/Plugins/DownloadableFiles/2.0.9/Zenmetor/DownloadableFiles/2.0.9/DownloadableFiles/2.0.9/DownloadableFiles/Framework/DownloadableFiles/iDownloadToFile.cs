using Zenmetor.AsyncOperations;

namespace Zenmetor.DownloadableFiles
{
	public interface IDownloadToFile : IAsyncFunc<IDownloadProgress, IDownloadToFileResult>
	{
	}
}
