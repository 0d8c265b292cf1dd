/*
 * NoConnection is 0, so an unset FileStatus reads NoConnection, not Available.
 */
namespace Zenmetor.DownloadableFiles
{
	public enum FileStatus
	{
		NoConnection,
		NotAvailable,
		Available
	};
}
