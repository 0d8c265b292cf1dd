using System;
using System.Collections;
using System.Net;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles.HttpWebRequestImplementation;

namespace Zenmetor.DownloadableFiles
{
	// Checks a file on the server; finishes on the main thread. Its eTag is the server's ETag, else the url and the
	// Last-Modified date, as WebRequestFileDownloadToStream gives for the same file.
	public class WebRequestFileCheck : IFileCheck
	{
		private readonly string _url;
		private readonly IMainThreadCallbackPump _callbackPump;
		private Action<IFileCheck> _onFinish;
		private IWebRequestCheck _webRequestCheck;
		private volatile bool _wasCancelled;

		public WebRequestFileCheck(string url, IMainThreadCallbackPump callbackPump, Func<string, Action<IWebRequestCheck>, IWebRequestCheck> webRequestCheckFactory, Action<IFileCheck> onFinish)
		{
			_url = url;
			_callbackPump = callbackPump;
			_onFinish = onFinish;
			_webRequestCheck = webRequestCheckFactory(url, OnCheckFinished);
		}

		private void OnCheckFinished(IWebRequestCheck check)
		{
			IFileCheckResult checkResult = null;
			Exception error = null;
			try
			{
				if (_wasCancelled)
				{
					throw new AsyncOperationCancelledException();
				}
				if (check.exception != null)
				{
					throw check.exception;
				}
				string eTag = null;
				if (check.status == FileStatus.Available)
				{
					eTag = !string.IsNullOrEmpty(check.headers[HttpResponseHeader.ETag])
						? check.headers[HttpResponseHeader.ETag]
						: string.Format("URL: {0}, LastModifiedData {1}", _url, check.headers[HttpResponseHeader.LastModified]);
				}
				checkResult = new WebRequestFileCheckResult(check.status, check.status == FileStatus.Available ? check.size : null, eTag);
			}
			catch (Exception e)
			{
				error = e;
			}
			_callbackPump.CallOnMainThread(() => Finish(checkResult, error));
		}

		private void Finish(IFileCheckResult checkResult, Exception error)
		{
			result = checkResult;
			exception = error;
			isFinished = true;
			Action<IFileCheck> onFinish = _onFinish;
			_onFinish = null;
			if (onFinish != null)
			{
				onFinish(this);
			}
		}

		public IFileCheckResult result { get; private set; }

		public bool isFinished { get; private set; }

		public Exception exception { get; private set; }

		public void Cancel()
		{
			_wasCancelled = true;
			if (_webRequestCheck != null)
			{
				_webRequestCheck.Cancel();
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
