using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Zenmetor.AsyncOperations;
using Zenmetor.DynamicContentPipeline;

namespace Zenmetor.DownloadableFiles.HttpWebRequestImplementation
{
	// Asks the server about a file (HTTP HEAD) on a worker thread; onFinish is called on that thread. A server that
	// cannot be reached gives NoConnection, a missing file NotAvailable.
	public class WebRequestCheck : IWebRequestCheck
	{
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		private readonly Action<IWebRequestCheck> _onFinish;

		public WebRequestCheck(string url, Action<IWebRequestCheck> onFinish)
		{
			_onFinish = onFinish;
			status = FileStatus.NoConnection;
			headers = new WebHeaderCollection();
			Task.Run(() => Run(url));
		}

		public FileStatus status { get; private set; }

		public WebHeaderCollection headers { get; private set; }

		public long? size { get; private set; }

		public Exception exception { get; private set; }

		public void Cancel()
		{
			_cancel.Cancel();
		}

		private async Task Run(string url)
		{
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, ContentLayout.Resolve(url)))
				using (HttpResponseMessage response = await _client.SendAsync(request, _cancel.Token))
				{
					status = WebRequestStatus.Of(response);
					headers = WebRequestStatus.HeadersOf(response);
					size = response.Content.Headers.ContentLength;
				}
			}
			catch (Exception e)
			{
				status = FileStatus.NoConnection;
				if (_cancel.IsCancellationRequested)
				{
					exception = new AsyncOperationCancelledException();
				}
				else if (!WebRequestStatus.IsConnectionFailure(e))
				{
					exception = e;
				}
			}
			if (_onFinish != null)
			{
				_onFinish(this);
			}
		}
	}
}
