namespace Zenmetor.DownloadableFiles
{
	public class DownloadToFileResult : IDownloadToFileResult
	{
		public DownloadToFileResult(FileStatus onlineStatus, long? size, string eTag, string filePath)
		{
			this.onlineStatus = onlineStatus;
			this.size = size;
			this.eTag = eTag;
			this.filePath = filePath;
		}

		public FileStatus onlineStatus { get; private set; }

		public long? size { get; private set; }

		public string eTag { get; private set; }

		public string filePath { get; private set; }
	}
}
