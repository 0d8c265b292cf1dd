using System.IO;

namespace Zenmetor.DownloadableFiles
{
	public class WebRequestDownloadResult : IDownloadToStreamResult
	{
		public WebRequestDownloadResult(FileStatus onlineStatus, Stream downloadedData, long? size, string eTag)
		{
			this.onlineStatus = onlineStatus;
			this.downloadedData = downloadedData;
			this.size = size;
			this.eTag = eTag;
		}

		public FileStatus onlineStatus { get; private set; }

		public Stream downloadedData { get; private set; }

		public long? size { get; private set; }

		public string eTag { get; private set; }
	}
}
