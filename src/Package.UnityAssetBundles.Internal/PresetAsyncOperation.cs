/*
 * Completes an operation with a preset outcome, either the exception given to the constructor or
 * none, and does so at once or after a wait. With no delay, the constructor finishes it
 * synchronously, so isFinished is already true and onFinished has already been called when the
 * constructor returns. With a delay, a coroutine started through the ICoroutineStarter checks
 * elapsed UTC time each frame and then finishes the operation. Cancel only sets a flag, which the
 * wait loop and OnTimeoutFinished read to turn the outcome into AsyncOperationCancelledException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles.Internal
{
	public class PresetAsyncOperation : IAsyncOperation
	{
		private double? _delay;
		private ICoroutineStarter _coroutineStarter;
		private object _coroutine;
		private Action<IAsyncOperation> _onFinished;
		private DateTime _time0;
		private float? _frozenProgress;
		private bool _isCancelled;
		private bool _isFinished;
		private Exception _exception;
		
		public PresetAsyncOperation(Exception exception, ICoroutineStarter coroutineStarter, double? delay, Action<IAsyncOperation> onFinished)
		{
			// Only a delayed run needs a coroutine, so a null starter is accepted when delay is
			// null.
			if ((coroutineStarter == null) && (delay != null)) {
				throw new ArgumentException("ICoroutineStarter is null while delay is not");
			}
			
			_exception = exception;
			_coroutineStarter = coroutineStarter;
			_delay = delay;
			_onFinished = onFinished;
			
			OnConstructorFinished();
		}
		
		void IAsyncOperation.Cancel() {
			if (!_isFinished && !_isCancelled)
			{
				_isCancelled = true;
			}
		}
		
		/// <summary>
		/// Yields the running coroutine once so an outer coroutine can wait on it; once finished,
		/// it yields nothing.
		/// </summary>
		IEnumerator IAsyncOperation.GetEnumerator() {
			if (!_isFinished) {
				yield return (_coroutine);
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
		
		public override string ToString() {
			return (MicroAsyncOperationExtensions.DumpToString(this,
				new Dictionary<string, object>() {
					{"delay", _delay}
				}
			));
		}
		
		private void OnConstructorFinished()
		{
			// Stays true on the immediate path and when anything throws, so the finally block
			// finalizes; it becomes false only once the coroutine is responsible for finishing.
			var wasYield = true;
			try {
				// The start time is taken before the coroutine starts, so the wait counts from
				// construction.
				_time0 = DateTime.UtcNow;
				if (_delay == null) {
					OnTimeoutFinished();
				}
				else {
					_coroutine = _coroutineStarter.StartCoroutine(HandleOperationRoutine());
					if (_coroutine == null) {
						throw (new NullReferenceException("ICoroutineStarter.StartCoroutine is null"));
					}
					
					wasYield = false;
				}
			}
			catch (Exception ep) {
				Helper.RaiseException(ref _exception, ep);
			}
			finally {
				if (wasYield) {
					FinalizeOperation();
				}
			}
		}
		
		private IEnumerator HandleOperationRoutine()
		{
			if (_delay != null)
			{
				var delay = _delay;
				if (delay != null) {
					// A failing preset waits a random fraction of the delay: delay 2 with
					// NextDouble 0.25 gives 0.5 seconds. A successful preset waits the full delay.
					delay = (_exception == null ? 1 : (new Random().NextDouble())) * delay.Value;
				}
				while ((delay != null) && (DateTime.UtcNow - _time0).TotalSeconds < delay)
				{
					// Cancel ends the wait early; OnTimeoutFinished then records the cancellation.
					if (_isCancelled) {
						break;
					}
					yield return (null);
				}
			}
			OnTimeoutFinished();
			
			yield break;
		}
		
		private void OnTimeoutFinished()
		{
			try {
				if (_isCancelled) {
					Helper.RaiseException(ref _exception, new AsyncOperations.AsyncOperationCancelledException());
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
			// Makes finishing happen only once, even if more than one path reaches here.
			if (!_isFinished)
			{
				try {
					_isFinished = true;
					
					_coroutineStarter = null;
					_coroutine = null;
				}
				catch (Exception ep) {
					Helper.RaiseException(ref _exception, ep);
				}
				
				try {
					if (_onFinished != null) {
						// The delegate is cleared after the call so subscribers are released and
						// never called twice; exceptions thrown by subscribers are swallowed and
						// do not change the outcome.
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
				SetLoggerName("Package.AssetBundles.Internal.PresetAsyncOperations.Operation");
			}
		}
	}
}
