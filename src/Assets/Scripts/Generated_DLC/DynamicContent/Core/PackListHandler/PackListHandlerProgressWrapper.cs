/*
 * Turns the staged progress of a load-from-cache-or-download operation into one 0 to 1 figure plus
 * byte counts. Stages get fixed shares, check 0.1, download 0.7, decompress 0.1 and load 0.1:
 * completed stages count in full and the current stage adds its share times its own progress. When
 * the download total is unknown, the byte total falls back to the number given to the constructor.
 */
namespace DynamicContent
{
	using Zenmetor.AssetBundles;

	public class PackListHandlerProgressWrapper : IPackListHandlerProgressWrapper
	{
		/// <summary>
		/// The four shares add up to 1.0.
		/// </summary>
		private const float _checkShare = 0.1f;
		private const float _downloadShare = 0.7f;
		private const float _decompressShare = 0.1f;
		private const float _loadShare = 0.1f;

		private long _fakeBytesToDownload;
		private readonly IPackListHandlerLoadFromCacheOrDownload _operationToWrap;


		public PackListHandlerProgressWrapper(long fakeBytesToDownload, IPackListHandlerLoadFromCacheOrDownload operationToWrap)
		{
			this._fakeBytesToDownload = fakeBytesToDownload;
			this._operationToWrap = operationToWrap;
		}


		public ILoadFromCacheOrDownloadProgress wrappedProgress
		{
			get
			{
				return _operationToWrap.progress;
			}
		}
		public float aggregatedProgress
		{
			get
			{
				if (wrappedProgress != null)
				{
					// Example: DownloadInProgress at 0.5 gives 0.1 + 0.7 × 0.5 = 0.45, and
					// LoadInProgress at 0.5 gives 0.9 + 0.1 × 0.5 = 0.95.
					switch (wrappedProgress.currentState)
					{
						case SharedPackState.Unknown:
						case SharedPackState.Absent:
						// Unknown also covers a failed operation, since Fail sets it.
						case SharedPackState.AvailableOnline:
							return 0.0f;
						case SharedPackState.CheckInProgress:
							if (wrappedProgress.checkProgress == null || !wrappedProgress.checkProgress.progress.HasValue)
							{
								return 0.0f;
							}
							return _checkShare * wrappedProgress.checkProgress.progress.Value;
						case SharedPackState.DownloadInProgress:
						// Compressed counts toward the download stage and Ready toward the
						// decompress stage, each scaled by that stage's progress.
						case SharedPackState.Compressed:
							if (wrappedProgress.downloadProgress == null || !wrappedProgress.downloadProgress.progress.HasValue)
							{
								return _checkShare;
							}
							return _checkShare + _downloadShare * wrappedProgress.downloadProgress.progress.Value;
						case SharedPackState.DecompressionInProgress:
						case SharedPackState.Ready:
							if (wrappedProgress.decompressProgress == null || !wrappedProgress.decompressProgress.progress.HasValue)
							{
								return _checkShare + _downloadShare;
							}
							return (_checkShare + _downloadShare) + _decompressShare * wrappedProgress.decompressProgress.progress.Value;
						case SharedPackState.LoadInProgress:
							if (wrappedProgress.loadProgress == null || !wrappedProgress.loadProgress.progress.HasValue)
							{
								return (_checkShare + _downloadShare) + _decompressShare;
							}
							return ((_checkShare + _downloadShare) + _decompressShare) + _loadShare * wrappedProgress.loadProgress.progress.Value;
						case SharedPackState.Loaded:
							return 1.0f;
						default:
							return 0.0f;
					}
				}
				return 0.0f;
			}
		}
		public long bytesDownloaded
		{
			get
			{
				if (wrappedProgress != null
					&& wrappedProgress.downloadProgress != null
					&& wrappedProgress.downloadProgress.bytesDownloaded.HasValue)
				{
					return wrappedProgress.downloadProgress.bytesDownloaded.Value;
				}
				return 0L;
			}
		}
		public long bytesToDownload
		{
			get
			{
				if (wrappedProgress != null)
				{
					if (wrappedProgress.downloadProgress != null && wrappedProgress.downloadProgress.bytesToDownload.HasValue)
					{
						return wrappedProgress.downloadProgress.bytesToDownload.Value;
					}
					// Used while there is no download stage or no known total, such as before the
					// download starts or when no download is needed.
					return this._fakeBytesToDownload;
				}
				return 0L;
			}
		}
		public SharedPackState currentState
		{
			get
			{
				if (wrappedProgress != null)
				{
					return wrappedProgress.currentState;
				}
				return SharedPackState.Unknown;
			}
		}
	}
}
