/*
 * Loads a bundle by name from Unity's cache through a file URL and keeps it as the result,
 * forwarding progress and cancellation to an inner WWWLoadFromCacheOrDownload. The constructor
 * builds the URL and starts the inner operation. Its callback stores either the bundle or an
 * exception, and FinalizeOperation then marks the operation finished once, clears inner references
 * and calls every onFinished subscriber. A cancelled load unloads any bundle it still received and
 * reports AsyncOperationCancelledException.
 */
using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using System.Collections;
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal
{
	public sealed class UnityCacheLoadBundle : IAsyncFunc<IProgress, IBundle>
	{
		private string _bundleName;
		private ICoroutineStarter _coroutineStarter;
		private Action<IAsyncFunc<IProgress, IBundle>> _onFinished;
		private IAsyncFunc<IDownloadProgress, IBundle> _wwwOperation;
		private bool _isCancelled;
		private bool _isFinished;
		private IProgress _frozenProgress;
		private IBundle _bundle;
		private Exception _exception;
		
		public UnityCacheLoadBundle(string bundleName, ICoroutineStarter coroutineStarter, Action<IAsyncFunc<IProgress, IBundle>> onFinished)
		{
			if (bundleName == null)
				throw new ArgumentNullException("Asset bundle name is null");
			if (coroutineStarter == null)
				throw new ArgumentNullException("ICoroutineStarter is null");
			
			_bundleName = bundleName;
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
		
		/// <summary>
		/// Forwards the inner operation's steps; when it yields none, a single null is yielded so a
		/// waiting coroutine advances one frame per pass.
		/// </summary>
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
		
		IProgress IAsyncFunc<IProgress, IBundle>.progress {
			get {
				// Reading progress also stores it, so the value stays readable after the inner
				// operation is released.
				return (_frozenProgress = GetProgress());
			}
		}
		
		/// <summary>
		/// Null until a load succeeds, and stays null on cancellation or failure.
		/// </summary>
		IBundle IAsyncFunc<IProgress, IBundle>.result {
			get {
				return (_bundle);
			}
		}
		
		public override string ToString() {
			return (MicroAsyncOperationExtensions.DumpToString(this,
				new Dictionary<string, object>() {
					{"bundleName", _bundleName }
				}
			));
		}
		
		/// <summary>
		/// Returns live inner progress, else the last frozen value, else 0; an inner operation at
		/// 0.7 gives 0.7.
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
		
		private void OnConstructorFinished() {
			var wasYield = true;
			try {
				_frozenProgress = GetProgress();
				var url = "file://" + _bundleName + ".unity3d";
				_wwwOperation = new WWWLoadFromCacheOrDownload(url, _coroutineStarter, OnWWWLoadFromCacheOrDownloadFinished);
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
		
		private void OnWWWLoadFromCacheOrDownloadFinished(IAsyncFunc<IDownloadProgress, IBundle> wwwOperation) {
			try {
				if (wwwOperation == null) {
					throw (new NullReferenceException("WWWLoadFromCacheOrDownload passed to callback handler is null"));
				}
				
				// Captures the final inner progress before FinalizeOperation clears _wwwOperation.
				_frozenProgress = GetProgress();
				if (_isCancelled) {
					// The bundle will not be handed out as the result, so it is unloaded here.
					if (wwwOperation.result != null) {
						wwwOperation.result.Unload(true);
					}
					Helper.RaiseException(ref _exception, new AsyncOperations.AsyncOperationCancelledException());
				}
				else {
					if (wwwOperation.exception == null) {
						if (wwwOperation.result != null) {
							// From here on the bundle belongs to whoever reads result; this class
							// never unloads it after a successful load.
							_bundle = wwwOperation.result;
						}
						else {
							// A success that carries neither a bundle nor an exception is treated
							// as an error.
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
					
					// After finishing, ToString shows a null bundleName.
					_bundleName = null;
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
				SetLoggerName("Package.AssetBundles.Repositories.UnityCache.Load");
			}
		}
	}
}
