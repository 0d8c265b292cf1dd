/*
 * Has the same three members as IDownloadResult but does not derive from it.
 */
namespace Zenmetor.DownloadableFiles
{
	public interface IFileCheckResult
	{
		FileStatus onlineStatus { get; }
		long? size { get; }
		string eTag { get; }
	}
}
