using System;
using System.Collections;
using System.IO;

namespace Zenmetor.DownloadableFiles
{
	// Downloads a file to a path; a download that fails leaves no file there.
	public class DownloadToFile : IDownloadToFile
	{
		private readonly string _url;
		private readonly string _filePath;
		private Action<IDownloadToFile> _onFinish;
		private FileStream _file;
		private IDownloadToStream _download;

		public DownloadToFile(string url, string filePath, Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> downloadToStreamFactory, Action<IDownloadToFile> onFinish)
		{
			_url = url;
			_filePath = filePath;
			_onFinish = onFinish;
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));
				_file = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
				IDownloadToStream download = downloadToStreamFactory(url, _file, OnDownloadFinished);
				if (!isFinished)
				{
					_download = download;
				}
			}
			catch (Exception e)
			{
				Finish(null, e);
			}
		}

		private void OnDownloadFinished(IDownloadToStream download)
		{
			_download = download;
			IDownloadToFileResult fileResult = null;
			Exception error = download.exception;
			if (error == null && download.result != null)
			{
				fileResult = new DownloadToFileResult(download.result.onlineStatus, download.result.size, download.result.eTag, _filePath);
			}
			else if (error == null)
			{
				error = new NullReferenceException("Download to " + _filePath + " has neither result nor exception");
			}
			Finish(fileResult, error);
		}

		private void Finish(IDownloadToFileResult fileResult, Exception error)
		{
			if (isFinished)
			{
				return;
			}
			try
			{
				if (_file != null)
				{
					_file.Dispose();
					_file = null;
				}
				if (error != null || fileResult == null || fileResult.onlineStatus != FileStatus.Available)
				{
					File.Delete(_filePath);
				}
			}
			catch (Exception e)
			{
				error = error ?? e;
			}
			result = fileResult;
			exception = error;
			isFinished = true;
			Action<IDownloadToFile> onFinish = _onFinish;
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
