using Zenmetor.DownloadableFiles;

namespace DownloadableContent.OnlineFileManager
{
	public interface IDelayedDowloadToFile : IDownloadToFile, IDelayedOperation
	{
	}
}
