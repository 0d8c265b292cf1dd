/*
 * Takes a pack list through check, then download, decompress and load as needed, creating each
 * stage from its factory only inside the previous stage's callback. The state the check reports
 * picks the entry point: online states go to download, compressed ones to decompress, ready ones
 * straight to load, and download can skip decompression the same way. _currentState tracks the
 * stage for progress reporting, and _currentOperation the stage that Cancel forwards to. Each
 * handled path ends in Fail or Succeed, which set exception or result, mark the operation finished
 * and call onFinish once.
 */
namespace DynamicContent.PackListHandlerImpl
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Zenmetor.AssetBundles;
	using Zenmetor.AsyncOperations;



	public class PackListHandlerLoadFromCacheOrDownload : IAsyncOperation, IAsyncFunc<ILoadFromCacheOrDownloadProgress, IList<IPack>>, IPackListHandlerLoadFromCacheOrDownload
	{
		private Func<Action<IAsyncFunc<IProgress, IPackListCheckResult>>, IAsyncFunc<IProgress, IPackListCheckResult>> _checkFactory;
		private Func<long?, Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>>, IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> _downloadFactory;
		private Func<Action<IAsyncAction<IProgress>>, IAsyncAction<IProgress>> _decompressFactory;
		private Func<Action<IAsyncFunc<IProgress, IList<IPack>>>, IAsyncFunc<IProgress, IList<IPack>>> _loadFactory;
		private Action<IPackListHandlerLoadFromCacheOrDownload> _onFinish;
		/// <summary>
		/// Only replaced when a new stage is still running after its factory returns.
		/// </summary>
		private IAsyncOperation _currentOperation;
		private IAsyncFunc<IProgress, IPackListCheckResult> _checkOperation;
		private IAsyncFunc<IDownloadProgress, IPackListDownloadResult> _downloadOperation;
		private IAsyncAction<IProgress> _decompressOperation;
		private IAsyncFunc<IProgress, IList<IPack>> _loadOperation;
		private SharedPackState _currentState;
		private ILoadFromCacheOrDownloadProgress _progress;
		/// <summary>
		/// Once set, the next stage callback ends in a cancellation failure, whatever that stage
		/// produced.
		/// </summary>
		private bool _wasCancelled;


		public PackListHandlerLoadFromCacheOrDownload(Func<Action<IAsyncFunc<IProgress, IPackListCheckResult>>, IAsyncFunc<IProgress, IPackListCheckResult>> checkFactory, Func<long?, Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>>, IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> downloadFactory, Func<Action<IAsyncAction<IProgress>>, IAsyncAction<IProgress>> decompressFactory, Func<Action<IAsyncFunc<IProgress, IList<IPack>>>, IAsyncFunc<IProgress, IList<IPack>>> loadFactory, Action<IPackListHandlerLoadFromCacheOrDownload> onFinish)
		{
			_checkFactory = checkFactory;
			_downloadFactory = downloadFactory;
			_decompressFactory = decompressFactory;
			_loadFactory = loadFactory;
			_onFinish = onFinish;

			_currentState = SharedPackState.CheckInProgress;

			// A check that finishes synchronously may run OnCheckFinished inside this call, and
			// that may point _currentOperation at the next stage; the isFinished test keeps the
			// finished check from overwriting it.
			_checkOperation = _checkFactory(OnCheckFinished);
			if (!_checkOperation.isFinished)
			{
				_currentOperation = _checkOperation;
			}
		}



		private void OnCheckFinished(IAsyncFunc<IProgress, IPackListCheckResult> check)
		{
			// Checked before the result, so even a successful check ends in cancellation once
			// Cancel was called.
			if (_wasCancelled)
			{
				Fail(new AsyncOperationCancelledException());
				return;
			}
			if (check.exception == null)
			{
				switch (check.result.state)
				{
				case SharedPackState.AvailableOnline:
				case SharedPackState.DownloadInProgress:
					_currentState = SharedPackState.DownloadInProgress;
					// The size the check reported is handed to the download factory along with the
					// callback.
					_downloadOperation = _downloadFactory(check.result.size, OnDownloadFinished);
					if (!_downloadOperation.isFinished)
					{
						_currentOperation = _downloadOperation;
					}
					break;
				case SharedPackState.Compressed:
				case SharedPackState.DecompressionInProgress:
					_currentState = SharedPackState.DecompressionInProgress;
					_decompressOperation = _decompressFactory(OnDecompressFinished);
					if (!_decompressOperation.isFinished)
					{
						_currentOperation = _decompressOperation;
					}
					break;
				case SharedPackState.Ready:
				case SharedPackState.LoadInProgress:
				case SharedPackState.Loaded:
					// A pack that is already ready or loaded still goes through the load stage to
					// produce the pack list.
					_currentState = SharedPackState.LoadInProgress;
					this._loadOperation = this._loadFactory(OnLoadFinished);
					if (!_loadOperation.isFinished)
					{
						_currentOperation = _loadOperation;
					}
					break;
				case SharedPackState.Unknown:
				case SharedPackState.CheckInProgress:
					Fail(new Exception(string.Format("Check returned {0} state", check.result.state)));
					break;
				case SharedPackState.Absent:
					Fail(new NotUploadedDLCException(string.Format("Check returned {0} state", check.result.state)));
					break;
				default:
					break;
				}
			}
			else
			{
				Fail(check.exception);
			}
		}



		private void OnDownloadFinished(IAsyncFunc<IDownloadProgress, IPackListDownloadResult> download)
		{
			if (_wasCancelled)
			{
				Fail(new AsyncOperationCancelledException());
				return;
			}
			if (download.exception == null)
			{
				switch (download.result.state)
				{
				case SharedPackState.Compressed:
				case SharedPackState.DecompressionInProgress:
					_currentState = SharedPackState.DecompressionInProgress;
					_decompressOperation = _decompressFactory(OnDecompressFinished);
					if (!_decompressOperation.isFinished)
					{
						_currentOperation = _decompressOperation;
					}
					break;
				case SharedPackState.Ready:
				case SharedPackState.LoadInProgress:
				case SharedPackState.Loaded:
					_currentState = SharedPackState.LoadInProgress;
					_loadOperation = _loadFactory(OnLoadFinished);
					if (!_loadOperation.isFinished)
					{
						_currentOperation = _loadOperation;
					}
					break;
				case SharedPackState.Unknown:
				case SharedPackState.CheckInProgress:
				// A download that still reports an online or pre-download state is treated as
				// failed.
				case SharedPackState.AvailableOnline:
				case SharedPackState.DownloadInProgress:
					Fail(new Exception(string.Format("Download returned {0} state", download.result.state)));
					break;
				case SharedPackState.Absent:
					Fail(new NotUploadedDLCException(string.Format("Download returned {0} state", download.result.state)));
					break;
				default:
					break;
				}
			}
			else
			{
				Fail(download.exception);
			}
		}



		private void OnDecompressFinished(IAsyncAction<IProgress> decompress)
		{
			// On cancel this falls to the end of the method without starting the load.
			if (_wasCancelled)
			{
				Fail(new AsyncOperationCancelledException());
			}
			else if (decompress.exception == null)
			{
				this._currentState = SharedPackState.LoadInProgress;
				_loadOperation = _loadFactory(OnLoadFinished);
				if (!_loadOperation.isFinished)
				{
					_currentOperation = _loadOperation;
				}
				return;
			}
			else
			{
				Fail(decompress.exception);
				return;
			}
		}



		private void OnLoadFinished(IAsyncFunc<IProgress, IList<IPack>> load)
		{
			if (_wasCancelled)
			{
				Fail(new AsyncOperationCancelledException());
			}
			else if (load.exception == null)
			{
				Succeed(load.result);
				return;
			}
			else
			{
				Fail(load.exception);
				return;
			}
		}



		private void Fail(Exception exception)
		{
			// Unknown makes the progress wrapper report 0 after a failure.
			this._currentState = SharedPackState.Unknown;
			Finalize(null, exception);
		}



		private void Succeed(IList<IPack> result)
		{
			// Loaded makes the progress wrapper report exactly 1.0.
			this._currentState = SharedPackState.Loaded;
			Finalize(result, null);
		}



		private void Finalize(IList<IPack> result, Exception exception)
		{
			this.exception = exception;
			this.result = result;
			// Finished is set before the callback, so the callback sees final values; clearing the
			// callback stops a second Finalize from repeating it.
			this.isFinished = true;
			if (_onFinish != null)
			{
				_onFinish(this);
				_onFinish = null;
			}
		}



		public ILoadFromCacheOrDownloadProgress progress
		{
			get
			{
				// Created once and kept; it is a live view over this object's fields, not a
				// snapshot.
				if (_progress == null)
				{
					_progress = new LoadFromCacheOrDownloadProgress(this);
				}
				return _progress;
			}
		}



		public IList<IPack> result
		{
			get;
			private set;
		}



		public bool isFinished
		{
			get;
			private set;
		}



		public void Cancel()
		{
			// Forwards only on the first call and only when a stage is running; otherwise the flag
			// alone takes effect at the next stage callback.
			if (_currentOperation != null && !_wasCancelled)
			{
				_currentOperation.Cancel();
			}
			_wasCancelled = true;
		}



		/// <summary>
		/// Polls isFinished only and does not drive the stages' own enumerators.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			while (!isFinished)
			{
				yield return null;
			}
			yield break;
		}



		public Exception exception
		{
			get;
			private set;
		}



		/// <summary>
		/// Live view of the parent's stages; each stage's progress is null until that stage has
		/// been created.
		/// </summary>
		private class LoadFromCacheOrDownloadProgress : ILoadFromCacheOrDownloadProgress
		{
			private PackListHandlerLoadFromCacheOrDownload _parent;
			public LoadFromCacheOrDownloadProgress(PackListHandlerLoadFromCacheOrDownload parent)
			{
				_parent = parent;
			}



			public SharedPackState currentState
			{
				get
				{
					return _parent._currentState;
				}
			}



			public IProgress checkProgress
			{
				get
				{
					if (_parent._checkOperation != null)
					{
						return _parent._checkOperation.progress;
					}
					return null;
				}
			}



			public IDownloadProgress downloadProgress
			{
				get
				{
					if (_parent._downloadOperation != null)
					{
						return _parent._downloadOperation.progress;
					}
					return null;
				}
			}



			public IProgress decompressProgress
			{
				get
				{
					if (_parent._decompressOperation != null)
					{
						return _parent._decompressOperation.progress;
					}
					return null;
				}
			}



			public IProgress loadProgress
			{
				get
				{
					if (_parent._loadOperation != null)
					{
						return _parent._loadOperation.progress;
					}
					return null;
				}
			}
		}
	}
}
