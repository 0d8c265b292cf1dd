using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Zenmetor.AsyncOperations;
using Zenmetor.DynamicContentPipeline;

namespace Zenmetor.DownloadableFiles.HttpWebRequestImplementation
{
	// Downloads a file (HTTP GET) into a stream on a worker thread; onFinish is called on that thread, with the stream
	// rewound; each download is logged. A server that cannot be reached gives NoConnection, a missing file NotAvailable
	// (nothing written).
	public class WebRequestDownload : IWebRequestDownload
	{
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		private readonly Action<IWebRequestDownload> _onFinish;
		private long _bytesRead;
		private volatile bool _isFinished;
		private volatile bool _timedOut;

		public WebRequestDownload(string url, Stream writeTo, Action<IWebRequestDownload> onFinish)
		{
			_onFinish = onFinish;
			status = FileStatus.NoConnection;
			headers = new WebHeaderCollection();
			downloadedData = writeTo;
			Task.Run(() => Run(url));
		}

		public bool isFinished
		{
			get { return _isFinished; }
		}

		public FileStatus status { get; private set; }

		public WebHeaderCollection headers { get; private set; }

		public long? size { get; private set; }

		public long bytesRead
		{
			get { return Interlocked.Read(ref _bytesRead); }
		}

		public Stream downloadedData { get; private set; }

		public Exception exception { get; private set; }

		public void Cancel()
		{
			_cancel.Cancel();
		}

		public void Timeout()
		{
			_timedOut = true;
			_cancel.Cancel();
		}

		private async Task Run(string url)
		{
			try
			{
				using (HttpResponseMessage response = await _client.GetAsync(ContentLayout.Resolve(url), HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
				{
					headers = WebRequestStatus.HeadersOf(response);
					size = response.Content.Headers.ContentLength;
					if (response.IsSuccessStatusCode)
					{
						using (Stream body = await response.Content.ReadAsStreamAsync())
						{
							byte[] buffer = new byte[16384];
							int read;
							while ((read = await body.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0)
							{
								downloadedData.Write(buffer, 0, read);
								Interlocked.Add(ref _bytesRead, read);
							}
						}
						downloadedData.Flush();
						if (downloadedData.CanSeek)
						{
							downloadedData.Seek(0, SeekOrigin.Begin);
						}
					}
					status = WebRequestStatus.Of(response);
				}
			}
			catch (Exception e)
			{
				status = FileStatus.NoConnection;
				if (_timedOut)
				{
					exception = new TimeoutException("Download timed out while offline: " + url);
				}
				else if (_cancel.IsCancellationRequested)
				{
					exception = new AsyncOperationCancelledException();
				}
				else if (!WebRequestStatus.IsConnectionFailure(e))
				{
					exception = e;
				}
			}
			UnityEngine.Debug.Log("Download " + url + ": " + (exception != null ? exception.Message : status + ", " + bytesRead + " bytes"));
			_isFinished = true;
			if (_onFinish != null)
			{
				_onFinish(this);
			}
		}
	}
}
