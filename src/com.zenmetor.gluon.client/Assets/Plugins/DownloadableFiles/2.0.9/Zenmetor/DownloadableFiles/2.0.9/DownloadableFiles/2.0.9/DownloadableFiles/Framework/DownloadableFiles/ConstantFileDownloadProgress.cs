namespace Zenmetor.DownloadableFiles
{
	public class ConstantFileDownloadProgress : IDownloadProgress
	{
		public ConstantFileDownloadProgress(long bytesDownloaded, long? bytesToDownload)
		{
			this.bytesDownloaded = bytesDownloaded;
			this.bytesToDownload = bytesToDownload;
		}

		public long bytesDownloaded { get; private set; }

		public long? bytesToDownload { get; private set; }
	}
}
