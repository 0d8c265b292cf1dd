using System;
using System.Collections;
using System.IO;

namespace Zenmetor.DownloadableFiles
{
	// Downloads to a cache file first and moves it to its path only when the download is complete.
	public class TransactionalDownloadToFile : ITransactionalDownloadToFile
	{
		private readonly string _localPath;
		private readonly string _cachePath;
		private Action<ITransactionalDownloadToFile> _onFinish;
		private IDownloadToFile _download;

		public TransactionalDownloadToFile(string url, string localPath, string cachePath, Func<string, string, Action<IDownloadToFile>, IDownloadToFile> downloadToFileFactory, Action<ITransactionalDownloadToFile> onFinish)
		{
			_localPath = localPath;
			_cachePath = cachePath;
			_onFinish = onFinish;
			IDownloadToFile download = downloadToFileFactory(url, cachePath, OnDownloadFinished);
			if (!isFinished)
			{
				_download = download;
			}
		}

		private void OnDownloadFinished(IDownloadToFile download)
		{
			_download = download;
			IDownloadToFileResult fileResult = null;
			Exception error = download.exception;
			try
			{
				if (error == null)
				{
					IDownloadToFileResult downloaded = download.result;
					if (downloaded.onlineStatus == FileStatus.Available)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(_localPath));
						File.Copy(_cachePath, _localPath, true);
					}
					fileResult = new DownloadToFileResult(downloaded.onlineStatus, downloaded.size, downloaded.eTag, _localPath);
				}
			}
			catch (Exception e)
			{
				error = e;
			}
			finally
			{
				try
				{
					File.Delete(_cachePath);
				}
				catch (Exception)
				{
				}
			}
			result = fileResult;
			exception = error;
			isFinished = true;
			Action<ITransactionalDownloadToFile> onFinish = _onFinish;
			_onFinish = null;
			if (onFinish != null)
			{
				onFinish(this);
			}
		}

		public IDownloadProgress progress
		{
			get { return _download != null ? _download.progress : null; }
		}

		public IDownloadToFileResult result { get; private set; }

		public bool isFinished { get; private set; }

		public Exception exception { get; private set; }

		public void Cancel()
		{
			if (_download != null && !isFinished)
			{
				_download.Cancel();
			}
		}

		public IEnumerator GetEnumerator()
		{
			while (!isFinished)
			{
				yield return null;
			}
		}
	}
}
