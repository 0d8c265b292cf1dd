using Zenmetor.AsyncOperations;

namespace Zenmetor.DownloadableFiles
{
	public interface IFileCheck : IAsyncFunc<IFileCheckResult>
	{
	}
}
