using Zenmetor.AsyncOperations;

namespace Zenmetor.DownloadableFiles
{
	// A download to a file that appears at its path only once it is complete.
	public interface ITransactionalDownloadToFile : IAsyncFunc<IDownloadProgress, IDownloadToFileResult>
	{
	}
}
