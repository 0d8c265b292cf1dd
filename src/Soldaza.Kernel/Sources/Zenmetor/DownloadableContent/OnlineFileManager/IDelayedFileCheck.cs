using Zenmetor.DownloadableFiles;

namespace DownloadableContent.OnlineFileManager
{
	public interface IDelayedFileCheck : IFileCheck, IDelayedOperation
	{
	}
}
