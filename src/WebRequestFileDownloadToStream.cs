/*
 * Wraps a web-request download to a stream as an async operation. The constructor creates the
 * download through the factory and registers OnDownloadFinished as its callback. That callback
 * turns the finished download into a result or an exception, then posts CallOnFinish to the main
 * thread through the pump. CallOnFinish marks the operation finished and invokes onFinish.
 */
namespace Zenmetor.DownloadableFiles
{
	using Zenmetor.AsyncOperations;
	using Zenmetor.DownloadableFiles.HttpWebRequestImplementation;
	using System;
	using System.Collections;
	using System.IO;
	using System.Net;
	
	public class WebRequestFileDownloadToStream : IAsyncOperation, IDownloadToStream, IAsyncFunc<IDownloadProgress, IDownloadToStreamResult>
	{
		private string _url;
		private IMainThreadCallbackPump _callbackpump;
		private Action<IDownloadToStream> _onFinish;

		private IWebRequestDownload _webRequestDownload;
		private DownloadProgress _progress;

		/// <summary>
		/// Volatile because the download callback and the main thread each read or write these
		/// flags.
		/// </summary>
		private volatile bool _isFinished;
		private volatile bool _wasCancelled;

		public WebRequestFileDownloadToStream(
			string url,
			Stream writeTo,
			IMainThreadCallbackPump callbackpump,
			Func<string, Stream, Action<IWebRequestDownload>, IWebRequestDownload> webRequestDownloadFactory,
			Action<IDownloadToStream> onFinish)
		{
			_url = url;

			_callbackpump = callbackpump;
			_onFinish = onFinish;

			_webRequestDownload = webRequestDownloadFactory(url, writeTo, OnDownloadFinished);

			_progress = new DownloadProgress(this);
		}

		/// <summary>
		/// A cancellation raises AsyncOperationCancelledException here, so a cancelled download
		/// ends with that exception even if the bytes arrived.
		/// </summary>
		private void OnDownloadFinished(IWebRequestDownload webRequestDownload)
		{
			try
			{
				this.ThrowIfCanceled();

				if (webRequestDownload.exception == null)
				{
					if (webRequestDownload != null)
					{
						long? size = null;
						string lastModified = null;

						if (webRequestDownload.status == FileStatus.Available)
						{
							size = webRequestDownload.size;

							// The version tag is the ETag when present. Otherwise it is built from
							// the URL and the Last-Modified header, e.g. "URL: u, LastModifiedData
							// d" for URL u and header d.
							if (!String.IsNullOrEmpty(webRequestDownload.headers[HttpResponseHeader.ETag]))
							{
								lastModified = webRequestDownload.headers[HttpResponseHeader.ETag];
							}
							else
							{
								lastModified = String.Format("URL: {0}, LastModifiedData {1}", _url, webRequestDownload.headers[HttpResponseHeader.LastModified]);
							}
						}

						result = new WebRequestDownloadResult(
							webRequestDownload.status,
							webRequestDownload.downloadedData,
							size,
							lastModified);
					}
					else
					{
						throw new Exception("Unexpected exception has been caught");
					}
				}
				else
				{
					result = null;
					// After a failure progress reads null, so callers must check it before use.
					_progress = null;

					exception = webRequestDownload.exception;
				}
			}
			catch (Exception ex)
			{
				result = null;
				_progress = null;
				exception = ex;
			}

			// Posted on success and on failure alike, so completion is always observed on the main
			// thread.
			_callbackpump.CallOnMainThread(() => this.CallOnFinish());
		}

		#region IDownloadToStream Implementation

		public IDownloadProgress progress
		{
			get
			{
				return _progress;
			}
		}

		public IDownloadToStreamResult result
		{
			get;
			set;
		}
		#endregion

		#region IAsyncOperation Implementation

		public bool isFinished
		{
			get
			{
				return _isFinished;
			}
		}

		#endregion

		#region IAsyncFunc Implementation

		public void Cancel()
		{
			// Set before cancelling the download, so a finish callback that races with it still
			// sees the flag.
			_wasCancelled = true;

			_webRequestDownload.Cancel();
		}

		/// <summary>
		/// Yields null until finished, letting a coroutine wait on this operation.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			while (!isFinished)
			{
				yield return null;
			}
		}

		public Exception exception
		{
			get;
			set;
		}

		#endregion

		private void CallOnFinish()
		{
			// Marked finished before onFinish runs, so the callback sees isFinished as true;
			// exceptions thrown by the callback are swallowed.
			_isFinished = true;

			if (_onFinish != null)
			{
				try
				{
					_onFinish(this);
					_onFinish = null;
				}
				catch (Exception)
				{
				}
			}
		}

		private void ThrowIfCanceled()
		{
			if (_wasCancelled)
			{
				throw new AsyncOperationCancelledException();
			}
		}

		/// <summary>
		/// Reads live counters from the underlying download; bytesToDownload stays null while the
		/// size is unknown.
		/// </summary>
		private class DownloadProgress : IDownloadProgress
		{
			private WebRequestFileDownloadToStream _host;

			public DownloadProgress(WebRequestFileDownloadToStream host)
			{
				_host = host;
			}

			public long bytesDownloaded
			{
				get
				{
					return _host._webRequestDownload.bytesRead;
				}
			}

			public long? bytesToDownload
			{
				get
				{
					return _host._webRequestDownload.size;
				}
			}
		}
	}
}
