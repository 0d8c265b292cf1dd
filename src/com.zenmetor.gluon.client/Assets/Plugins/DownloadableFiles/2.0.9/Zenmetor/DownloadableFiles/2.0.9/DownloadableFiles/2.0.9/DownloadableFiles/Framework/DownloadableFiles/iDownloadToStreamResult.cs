/*
 * Adds the downloaded data, as a Stream, to the common download result.
 */
using System.IO;

namespace Zenmetor.DownloadableFiles
{
	public interface IDownloadToStreamResult : IDownloadResult
	{
		Stream downloadedData { get; }
	}
}
