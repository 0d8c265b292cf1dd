/*
 * Bytes downloaded so far; the total is nullable, so a percentage needs a null check first.
 */
namespace Zenmetor.DownloadableFiles
{
	public interface IDownloadProgress
	{
		long bytesDownloaded { get; }
		long? bytesToDownload { get; }
	}
}
