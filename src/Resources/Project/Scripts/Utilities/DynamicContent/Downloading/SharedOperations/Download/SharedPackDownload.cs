/*
 * Runs the handler's Download through the base wrapper's Start. Start gets a result reader, a
 * progress reader, a finish handler and a caller notification. Progress comes straight from the
 * inner download. The result is built by OnDownloadFinished from the inner pack state and size, so
 * GetResult returns null until that handler has succeeded.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Utilities;

namespace DynamicContent.SharedOperations
{
	public class SharedPackDownload: AsyncFuncWrapper<IDownloadProgress, ISharedPackCheckResult, IAsyncFunc<IDownloadProgress, IPackCheckResult>>, ISharedPackDownload
	{
		private Action<ISharedPackDownload> _onFinish;
		private ISharedPackCheckResult _result;

		public SharedPackDownload(IPackHandler handler, Action<ISharedPackDownload> onFinish)
		{
			_onFinish = onFinish;
			Start(
				handler.Download,
				GetResult,
				GetProgress,
				OnDownloadFinished,
				UserOnFinish);
		}

		private void UserOnFinish()
		{
			if (_onFinish != null)
			{
				_onFinish(this);
				// Cleared after the first call, so the caller is notified at most once.
				_onFinish = null;
			}
		}

		public ISharedPackCheckResult GetResult(IAsyncFunc<IDownloadProgress, IPackCheckResult> operation)
		{
			return _result;
		}

		public IDownloadProgress GetProgress(IAsyncFunc<IDownloadProgress, IPackCheckResult> operation)
		{
			return operation.progress;
		}

		public void OnDownloadFinished(IAsyncFunc<IDownloadProgress, IPackCheckResult> download, bool wasCancelled)
		{
			// Checked before download.result is read; rethrowing leaves the stored result null.
			if (download.exception != null) { throw download.exception; }
			SharedPackState stateResult;

			// Each pack state maps to the shared state of the same name, and any other value
			// becomes Unknown.
			switch (download.result.bundlePackState)
			{
				case PackState.Absent:
					stateResult = SharedPackState.Absent;
					break;
				case PackState.AvailableOnline:
					stateResult = SharedPackState.AvailableOnline;
					break;
				case PackState.Compressed:
					stateResult = SharedPackState.Compressed;
					break;
				case PackState.Ready:
					stateResult = SharedPackState.Ready;
					break;
				default:
					stateResult = SharedPackState.Unknown;
					break;
			}

			_result = new SharedPackCheckResult(stateResult, download.result.bundlePackSize);
		}
	}
}
