using Zenmetor.DownloadableFiles;

namespace DownloadableContent.OnlineFileManager
{
	public interface IDelayedDownloadToStream : IDownloadToStream, IDelayedOperation
	{
	}
}
