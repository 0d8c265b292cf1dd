/*
 * Puts a bundle at a URL into Unity's cache without keeping it loaded: it runs
 * WWWLoadFromCacheOrDownload and unloads any bundle that run produces. While the inner operation
 * runs, progress is read from it and also stored in _frozenProgress, so the last value can still
 * be read after the inner reference is cleared. Completion flows from
 * OnWWWLoadFromCacheOrDownloadFinished through FinalizeOperation, which marks the operation
 * finished once and calls every onFinished subscriber. Cancel flags the operation and cancels the
 * inner one; any bundle still produced is unloaded, and the outcome becomes
 * AsyncOperationCancelledException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles.Internal
{
	public sealed class WWWCache : IAsyncAction<IProgress>
	{
		private string _url;
		private ICoroutineStarter _coroutineStarter;
		private Action<IAsyncAction<IProgress>> _onFinished;
		private IAsyncFunc<IDownloadProgress, IBundle> _wwwOperation;
		private IProgress _frozenProgress;
		private bool _isCancelled;
		private bool _isFinished;
		private Exception _exception;
		
		public WWWCache(string url, ICoroutineStarter coroutineStarter, Action<IAsyncAction<IProgress>> onFinished)
		{
			if (url == null)
				throw new ArgumentNullException("URL is null");
			if (coroutineStarter == null)
				throw new ArgumentNullException("ICoroutineStarter is null");
			
			_url = url;
			_coroutineStarter = coroutineStarter;
			_onFinished = onFinished;
			
			OnConstructorFinished();
		}
		
		void IAsyncOperation.Cancel() {
			if (!_isFinished && !_isCancelled)
			{
				_isCancelled = true;
				
				if (_wwwOperation != null) {
					_wwwOperation.Cancel();
				}
			}
		}
		
		IEnumerator IAsyncOperation.GetEnumerator() {
			while (!_isFinished) {
				var wasYield = false;
				foreach (var step in Helper.GetTestableEnumerable(_wwwOperation)) {
					yield return (step);
					wasYield = true;
				}
				if (!wasYield) {
					yield return (null);
				}
			}
			
			yield break;
		}
		
		bool IAsyncOperation.isFinished {
			get {
				return (_isFinished);
			}
		}
		
		Exception IAsyncOperation.exception {
			get {
				return (_exception);
			}
		}
		
		IProgress IAsyncAction<IProgress>.progress {
			get {
				// Each read also refreshes the frozen copy, which is what later reads return once
				// the inner operation is gone.
				return (_frozenProgress = GetProgress());
			}
		}
		
		public override string ToString() {
			return (MicroAsyncOperationExtensions.DumpToString(this,
				new Dictionary<string, object>() {
					{"url", _url}
				}
			));
		}
		
		/// <summary>
		/// The order is: live inner progress, else the last frozen value, else 0. For example, with
		/// the inner operation at 0.4 this returns 0.4; after finishing, the inner reference is
		/// null, so the frozen value is returned.
		/// </summary>
		private IProgress GetProgress() {
			if (_wwwOperation != null) {
				return (new PresetProgress(_wwwOperation.progress.progress));
			}
			else if (_frozenProgress != null) {
				return (_frozenProgress);
			}
			return (new PresetProgress(0.0f));
		}
		
		private void OnConstructorFinished()
		{
			var wasYield = true;
			try {
				// Seeds the frozen progress with 0, because the inner operation does not exist yet
				// at this point.
				_frozenProgress = GetProgress();
				
				_wwwOperation = new WWWLoadFromCacheOrDownload(_url, _coroutineStarter, OnWWWLoadFromCacheOrDownloadFinished);
				wasYield = false;
			}
			catch (Exception exception) {
				Helper.RaiseException(ref _exception, exception);
			}
			finally {
				if (wasYield) {
					FinalizeOperation();
				}
			}
		}
		
		private void OnWWWLoadFromCacheOrDownloadFinished(IAsyncFunc<IDownloadProgress, IBundle> wwwOperation)
		{
			try {
				if (wwwOperation == null) {
					throw (new NullReferenceException("WWWLoadFromCacheOrDownload passed to callback handler is null"));
				}
				
				// Captures the final inner progress before FinalizeOperation sets _wwwOperation to
				// null.
				_frozenProgress = GetProgress();
				if (_isCancelled) {
					// A cancelled run still unloads whatever bundle arrived, so it is not left
					// loaded.
					if (wwwOperation.result != null) {
						wwwOperation.result.Unload(true);
					}
					Helper.RaiseException(ref _exception, new AsyncOperations.AsyncOperationCancelledException());
				}
				else {
					if (wwwOperation.exception == null) {
						// Only the caching side effect matters, so a successfully loaded bundle is
						// unloaded right away; a success with no bundle is reported as
						// NotSupportedException.
						if (wwwOperation.result != null) {
							wwwOperation.result.Unload(true);
						}
						else {
							Helper.RaiseException(ref _exception, new NotSupportedException("WWWLoadFromCacheOrDownload both result and exception is null"));
						}
					}
					Helper.RaiseException(ref _exception, wwwOperation.exception);
				}
			}
			catch (Exception exception) {
				Helper.RaiseException(ref _exception, exception);
			}
			finally {
				FinalizeOperation();
			}
		}
		
		private void FinalizeOperation()
		{
			if (!_isFinished)
			{
				try {
					_isFinished = true;
					
					// After finishing, ToString shows a null url.
					_url = null;
					_coroutineStarter = null;
					_wwwOperation = null;
				}
				catch (Exception ep) {
					Helper.RaiseException(ref _exception, ep);
				}
				
				try {
					if (_onFinished != null) {
						Helper.IterateOverInvocationList(_onFinished, this);
						_onFinished = null;
					}
				}
				catch (Exception) {
				}
			}
		}
		
		private sealed class Logger : LoggerSingleton<Logger>
		{
			public Logger() {
				SetLoggerName("Package.AssetBundles.Internal.WWW.Cache");
			}
		}
	}
}
