/*
 * Download outcome: online status, nullable size and an ETag string; the file and stream results
 * extend it.
 */
namespace Zenmetor.DownloadableFiles
{
	public interface IDownloadResult
	{
		FileStatus onlineStatus { get; }
		long? size { get; }
		string eTag { get; }
	}
}
