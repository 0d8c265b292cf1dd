/*
 * Operation whose result and exception are fixed when it is built, optionally reported only after
 * a delay. Without a delay, the constructor finishes it at once, so onFinished runs before the
 * constructor returns. With a delay, a coroutine waits in HandleOperationRoutine and then calls
 * OnTimeoutFinished. Both paths end in FinalizeOperation, which freezes progress, marks the
 * operation finished and notifies subscribers once. Progress is a 0..1 fraction that the supplied
 * factory turns into OperationProgress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles.Internal {
	public class PresetAsyncFunc<OperationProgress, OperationResult> : IAsyncOperation, IAsyncFunc<OperationProgress, OperationResult> {
        /// <summary>
        /// A delay requires a coroutine starter; a starter without a delay is allowed and goes
        /// unused. The progress factory is checked only when progress is read.
        /// </summary>
        public PresetAsyncFunc(Func<float, OperationProgress> progressFactory, OperationResult result, Exception exception, ICoroutineStarter coroutineStarter, double? delay, Action<IAsyncFunc<OperationProgress, OperationResult>> onFinished) {
            if (coroutineStarter == null && delay != null) { throw new ArgumentException("ICoroutineStarter is null while delay is not"); }
            
            _progressFactory = progressFactory;
            _result = result;
            _exception = exception;
            _coroutineStarter = coroutineStarter;
            _delay = delay;
            _onFinished = onFinished;

            OnConstructorFinished();
        }

        ///////////////////////////////////////////////////////////
        
        #region Members_IAsyncOperation

        void IAsyncOperation.Cancel() {
            // Only sets a flag. The delay loop sees it on its next frame and ends early, and
            // OnTimeoutFinished then clears the result.
            if (!_isFinished && !_isCancelled) { _isCancelled = true; }
        }

        IEnumerator IAsyncOperation.GetEnumerator() {
            // While unfinished, yields once the handle returned by the coroutine starter; after
            // finishing it yields nothing.
            if (!_isFinished) { yield return _coroutine; }
        }

        bool IAsyncOperation.isFinished { get { return _isFinished; } }

        Exception IAsyncOperation.exception { get { return _exception; } }

        #endregion

        #region Members_IAsyncFunc

        OperationProgress IAsyncFunc<OperationProgress, OperationResult>.progress {
            get {
                if (_progressFactory == null) { throw new NullReferenceException("Progress factory is null"); }
                return _progressFactory((_frozenProgress = GetProgress()).Value);
            }
        }

        OperationResult IAsyncFunc<OperationProgress, OperationResult>.result { get { return _result; } }

        #endregion

        ///////////////////////////////////////////////////////////
        
        public override string ToString() {
            return this.DumpToString(new Dictionary<string, object> { { "delay", _delay } });
        }
        
        /// <summary>
        /// With a delay, the value is elapsed time over delay, capped at 1: a 4 s delay with 1 s
        /// elapsed gives 0.25. Without a delay, it is 0 when an exception is preset and 1
        /// otherwise. Once finished, the frozen value is returned.
        /// </summary>
        private float GetProgress() {
            if (!_isFinished) {
                var timeCurrent = DateTime.UtcNow;
                var timeDelta = (timeCurrent - _time0).TotalSeconds;
                if (_delay.HasValue) {
                    return _delay.HasValue && timeDelta < _delay.Value ? (float)(timeDelta / _delay.Value) : 1f;
                } else { return _exception != null ? 0f : 1f; }
            } else { return _frozenProgress ?? 0f; }
        }
        
        private void OnConstructorFinished() {
            var needToFinalize = true;
            try {
                // _time0 is set before the first progress read, so progress counts from
                // construction, including any time before the coroutine first runs.
                _time0 = DateTime.UtcNow;
                _frozenProgress = GetProgress();

                if (_delay == null) {
                    OnTimeoutFinished();
                } else {
                    _coroutine = _coroutineStarter.StartCoroutine(HandleOperationRoutine());
                    if (_coroutine == null) {
                        throw new NullReferenceException("ICoroutineStarter.StartCoroutine is null");
                    } else { needToFinalize = false; }
                }
            } catch (Exception e) { Helper.RaiseException(ref _exception, e); } finally {
                if (needToFinalize) { FinalizeOperation(); }
            }
        }
        
        private IEnumerator HandleOperationRoutine() {
            if (_delay != null) {
                // With a preset exception, the wait is a random fraction of the delay: a 2 s delay
                // with a draw of 0.25 waits 0.5 s. Otherwise the full delay is waited.
                var delay = _delay != null ? (double?)((_exception != null ? new Random().NextDouble() : 1) * _delay.Value) : null;
                var timeDelta = delay != null ? (DateTime.UtcNow - _time0).TotalSeconds : (double?)null;
                // Yields one frame at a time until the wait has elapsed or the operation is
                // cancelled.
                while (timeDelta != null && timeDelta.Value < delay.Value) {
                    if (_isCancelled) { break; }
                    yield return null;
                    timeDelta = delay != null ? (DateTime.UtcNow - _time0).TotalSeconds : (double?)null;
                }
            }
            OnTimeoutFinished();
        }

        private void OnTimeoutFinished() {
            try {
                // On cancel, the result is cleared and a cancellation exception is recorded, but a
                // preset exception is kept, since only the first is recorded. Otherwise, a null
                // result with no exception becomes a NotSupportedException. For value-type results
                // that null test is always false.
                if (_isCancelled) {
                    _result = default(OperationResult);
                    Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
                } else
                    if (_exception == null) { if (_result == null) { Helper.RaiseException(ref _exception, new NotSupportedException("PresetAsyncOperation both result and exception is null")); } }
            } catch (Exception e) { Helper.RaiseException(ref _exception, e); } finally {
                FinalizeOperation();
            }
        }

        private void FinalizeOperation() {
            if (!_isFinished) {
                try {
                    // Progress is frozen before _isFinished is set, while GetProgress still
                    // computes the live value. For an error wait that ends early, this value can
                    // be below 1.
                    _frozenProgress = GetProgress();
                    _isFinished = true;
                    
                    _coroutineStarter = null;
                    _coroutine = null;
                } catch (Exception e) { Helper.RaiseException(ref _exception, e); }

                try { if (_onFinished != null) { _onFinished.IterateOverInvocationList(this); _onFinished = null; } } catch (Exception) { }
            }
        }

        private sealed class Logger : LoggerSingleton<Logger> {
            public Logger() : base() { SetLoggerName("Package.AssetBundles.Internal.PresetAsyncOperations.Func`2"); }
        }

        private Func<float, OperationProgress> _progressFactory;
        private ICoroutineStarter _coroutineStarter;
        private double? _delay;
        private object _coroutine;
        private Action<IAsyncFunc<OperationProgress, OperationResult>> _onFinished;

        private DateTime _time0;
        private float? _frozenProgress;
        private bool _isCancelled;
        private bool _isFinished;
        private Exception _exception;
        private OperationResult _result;
    }
}
