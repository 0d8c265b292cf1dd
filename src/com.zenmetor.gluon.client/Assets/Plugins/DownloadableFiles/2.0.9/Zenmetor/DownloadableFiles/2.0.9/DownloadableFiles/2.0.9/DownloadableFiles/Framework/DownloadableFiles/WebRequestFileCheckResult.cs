namespace Zenmetor.DownloadableFiles
{
	public class WebRequestFileCheckResult : IFileCheckResult
	{
		public WebRequestFileCheckResult(FileStatus onlineStatus, long? size, string eTag)
		{
			this.onlineStatus = onlineStatus;
			this.size = size;
			this.eTag = eTag;
		}

		public FileStatus onlineStatus { get; private set; }

		public long? size { get; private set; }

		public string eTag { get; private set; }
	}
}
