/*
 * Adds the saved file path to the common download result.
 */
namespace Zenmetor.DownloadableFiles
{
	public interface IDownloadToFileResult : IDownloadResult
	{
		string filePath { get; }
	}
}
