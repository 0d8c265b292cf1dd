/*
 * Checks whether a compressed bundle at a streaming assets URL can be read, by running a WWWCache
 * over it and turning the outcome into an ILocalCheckResult. The constructor starts WWWCache with
 * OnWWWCacheFinished as its callback. That callback sets the result or the exception, and
 * FinalizeOperation then marks the check finished and calls onFinished. Cancel sets a flag and
 * also cancels the inner WWWCache, whose completion then reports cancellation. GetEnumerator
 * forwards the inner operation's steps so a caller's coroutine can wait on this check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles.Internal
{
	public sealed class StreamingAssetsRepositoryCheckCompressedBundle : IAsyncFunc<ILocalCheckResult>
	{
		private string _url;
		private ICoroutineStarter _coroutineStarter;
		private Action<IAsyncFunc<ILocalCheckResult>> _onFinished;
		private IAsyncAction<IProgress> _wwwOperation;
		private bool _isCancelled;
		private bool _isFinished;
		private ILocalCheckResult _localCheckResult;
		private Exception _exception;
		
		public StreamingAssetsRepositoryCheckCompressedBundle(string url, ICoroutineStarter coroutineStarter, Action<IAsyncFunc<ILocalCheckResult>> onFinished)
		{
			if (url == null)
				throw new ArgumentNullException("Url is null");
			if (coroutineStarter == null)
				throw new ArgumentNullException("ICoroutineStarter is null");
			
			_url = url;
			_coroutineStarter = coroutineStarter;
			_onFinished = onFinished;
			
			OnConstructorFinished();
		}
		
		void IAsyncOperation.Cancel() {
			// Calling Cancel after the check has finished, or a second time, does nothing.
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
				// When the inner operation yields no step, one null is yielded so the loop waits a
				// frame instead of spinning.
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
		
		ILocalCheckResult IAsyncFunc<ILocalCheckResult>.result {
			get {
				return (_localCheckResult);
			}
		}
		
		public override string ToString() {
			return (MicroAsyncOperationExtensions.DumpToString(this,
				new Dictionary<string, object>() {
					{"url", _url}
				}
			));
		}
		
		private void OnConstructorFinished()
		{
			// If constructing WWWCache throws, the exception is kept and the check finishes at
			// once; otherwise WWWCache's callback finishes it.
			var wasYield = true;
			try {
				_wwwOperation = new WWWCache(_url, _coroutineStarter, OnWWWCacheFinished);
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
		
		private void OnWWWCacheFinished(IAsyncAction<IProgress> wwwOperation)
		{
			try {
				if (wwwOperation == null) {
					throw (new NullReferenceException("WWWCache passed to callback handler is null"));
				}
				
				// A cancelled check reports cancellation even if the load itself succeeded.
				if (_isCancelled) {
					Helper.RaiseException(ref _exception, new AsyncOperations.AsyncOperationCancelledException());
				}
				else {
					if (wwwOperation.exception == null) {
						// A load that succeeded means the bundle is Ready; no size is reported.
						_localCheckResult = new LocalCheckResult(LocalBundleState.Ready, null);
					}
					else if (wwwOperation.exception.Message.Contains("java.io.FileNotFoundException")) {
						_localCheckResult = new LocalCheckResult(LocalBundleState.Absent, null);
					}
					else {
						Helper.RaiseException(ref _exception, wwwOperation.exception);
					}
				}
			}
			catch (Exception ep) {
				Helper.RaiseException(ref _exception, ep);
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
				SetLoggerName("Package.AssetBundles.Repositories.StreamingAssetsRepository.CheckCompressed");
			}
		}
	}
}
