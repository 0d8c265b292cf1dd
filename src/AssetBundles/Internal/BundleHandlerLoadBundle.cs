/*
 * Loads one named bundle by trying three sources in order: the local repository, then streaming
 * assets, then the Unity cache. The first two are checked and loaded synchronously inside the
 * constructor. Only the cache path starts an asynchronous load, and its callback,
 * OnUnityCacheLoadFinished, completes the work. Every path ends in FinalizeOperation, which marks
 * the operation finished, clears references and notifies the onFinished subscribers once. The
 * synchronous paths and all failures finalize before the constructor returns, so onFinished can
 * run before the caller holds the returned instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal {
    public sealed class BundleHandlerLoadBundle : IAsyncFunc<IProgress, IBundle> {
        /// <summary>
        /// bundleName and the three sources must be non-null, while onFinished may be null. Work
        /// starts inside the constructor, so constructing the object is also the start call.
        /// </summary>
        public BundleHandlerLoadBundle(string bundleName, ILocalRepository localRepository, IStreamingAssetsRepository streamingAssetsRepository, IUnityCache unityCache, Action<IAsyncFunc<IProgress, IBundle>> onFinished) {
            if (bundleName == null) { throw new ArgumentNullException("Asset bundle name is null"); }
            if (localRepository == null) { throw new ArgumentNullException("ILocalRepository is null"); }
            if (streamingAssetsRepository == null) { throw new ArgumentNullException("IStreamingAssetsRepository is null"); }
            if (unityCache == null) { throw new ArgumentNullException("IUnityCache is null"); }
            
            _bundleName = bundleName;
            _localRepository = localRepository;
            _streamingAssetsRepository = streamingAssetsRepository;
            _unityCache = unityCache;
            _onFinished = onFinished;
            
            OnConstructorFinished();
        }
        
        ///////////////////////////////////////////////////////////

        #region Members_IAsyncOperation

        void IAsyncOperation.Cancel() {
            // Does nothing once the operation is finished or already cancelled.
            // OnUnityCacheLoadFinished reads the flag later and discards any bundle the cache
            // still produced. On the synchronous paths the operation is already finished, so
            // cancellation never applies there.
            if (!_isFinished && !_isCancelled) {
                _isCancelled = true;
                if (_unityCacheLoadOperation != null) { _unityCacheLoadOperation.Cancel(); }
            }
        }

        IEnumerator IAsyncOperation.GetEnumerator() {
            // Each pass drains the cache load's enumerator. If there is none, or it yields
            // nothing, one null is yielded so a waiting coroutine moves on a frame instead of
            // looping without yielding until the callback sets _isFinished.
            while (!_isFinished) {
                var wasYield = false;
                foreach (var step in Helper.GetTestableEnumerable(_unityCacheLoadOperation)) {
                    yield return step; 
                    wasYield = true;
                }
                if (!wasYield) { yield return null; }
            }
        }

        bool IAsyncOperation.isFinished { get { return _isFinished; } }

        Exception IAsyncOperation.exception { get { return _exception; } }

        #endregion

        #region Members_IAsyncFunc

        IProgress IAsyncFunc<IProgress, IBundle>.progress {
            // Each read stores the result in _frozenProgress. Once finalization clears the cache
            // load reference, the getter keeps returning the last value read.
            get { return _frozenProgress = GetProgress(); }
        }

        IBundle IAsyncFunc<IProgress, IBundle>.result { get { return _bundle; } }

        #endregion
    
        ///////////////////////////////////////////////////////////

        public override string ToString() {
            return this.DumpToString(new Dictionary<string, object> { { "bundleName", _bundleName } });
        }

        private IProgress GetProgress() {
            // While the cache load is running, its progress is mirrored. Otherwise the stored
            // value is used, falling back to 0.
            return _unityCacheLoadOperation != null
                ? new PresetProgress(_unityCacheLoadOperation.progress.progress)
                : _frozenProgress ?? new PresetProgress(0f);
        }

        private void OnConstructorFinished() {
            var needToFinalize = true;
            try {
                _frozenProgress = new PresetProgress(0f);
                
                // A null check result is treated as a broken contract and recorded as the
                // operation's exception.
                var localCheckResult = _localRepository.Check(_bundleName);
                if (localCheckResult == null) {
                    throw new NotSupportedException("ILocalRepository.Check both result and exception is null");
                } else if (localCheckResult.localBundleState == LocalBundleState.Ready) {
                    _bundle = _localRepository.Load(_bundleName);
                    _frozenProgress = new PresetProgress(1f);
                } else {
                    var streamingAssetsCheckResult = _streamingAssetsRepository.CheckReady(_bundleName);
                    if (streamingAssetsCheckResult == null) {
                        throw new NotSupportedException("IStreamingAssetsRepository.CheckReady both result and exception is null");
                    } else if (streamingAssetsCheckResult.localBundleState == LocalBundleState.Ready) {
                        _bundle = _streamingAssetsRepository.Load(_bundleName);
                        _frozenProgress = new PresetProgress(1f);
                    } else {
                        var unityCacheCheckResult = _unityCache.Check(_bundleName);
                        if (unityCacheCheckResult) {
                            // Only this path leaves the operation running. needToFinalize is
                            // cleared so finalization waits for the callback.
                            _unityCacheLoadOperation = _unityCache.Load(_bundleName, OnUnityCacheLoadFinished);
                            if (_unityCacheLoadOperation == null) {
                                throw new NullReferenceException("IUnityCache.Load is null");
                            } else { needToFinalize = false; }
                        } else {
                            throw new Exception("Not found asset bundle " + _bundleName);
                        }
                    }
                }
            } catch (Exception e) { Helper.RaiseException(ref _exception, e); } finally {
                if (needToFinalize) { FinalizeOperation(); }
            }
        }

        private void OnUnityCacheLoadFinished(IAsyncFunc<IProgress, IBundle> unityCacheLoadOperation) {
            try {
                if (unityCacheLoadOperation == null) {
                    throw new NullReferenceException("IUnityCache.Load passed to callback handler is null");
                } else if (_isCancelled) {
                    if (unityCacheLoadOperation.result != null) { unityCacheLoadOperation.result.Unload(true); }
                    Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
                } else {
                    if (unityCacheLoadOperation.exception == null) {
                        if (unityCacheLoadOperation.result != null) {
                            _bundle = unityCacheLoadOperation.result;
                        } else {
                            Helper.RaiseException(ref _exception, new NotSupportedException("IUnityCache.Load both result and exception is null"));
                        }
                    }
                    // RaiseException keeps the first exception, so the inner one is recorded only
                    // when nothing was recorded before. Passing null leaves the state unchanged.
                    Helper.RaiseException(ref _exception, unityCacheLoadOperation.exception);
                }
            } catch (Exception e) { Helper.RaiseException(ref _exception, e); } finally {
                FinalizeOperation();
            }
        }

        /// <summary>
        /// The body runs only once, guarded by _isFinished. Each subscriber is invoked separately
        /// and its exceptions are swallowed. The delegate is then dropped, so the notification
        /// happens at most once.
        /// </summary>
        private void FinalizeOperation() {
            if (!_isFinished) {
                try {
                    _isFinished = true;
                    
                    _bundleName = null;
                    _localRepository = null;
                    _streamingAssetsRepository = null;
                    _unityCache = null;
                    _unityCacheLoadOperation = null;
                } catch (Exception e) { Helper.RaiseException(ref _exception, e); }

                try { if (_onFinished != null) { _onFinished.IterateOverInvocationList(this); _onFinished = null; } } catch (Exception) { }
            }
        }

        private sealed class Logger : LoggerSingleton<Logger> {
            public Logger() : base() { SetLoggerName("Package.AssetBundles.Handlers.BundleHandler.Load"); }
        }

        private string _bundleName;
        private ILocalRepository _localRepository;
        private IStreamingAssetsRepository _streamingAssetsRepository;
        private IUnityCache _unityCache;
        private Action<IAsyncFunc<IProgress, IBundle>> _onFinished;

        private IAsyncFunc<IProgress, IBundle> _unityCacheLoadOperation;

        private IProgress _frozenProgress;
        private bool _isCancelled;
        private bool _isFinished;
        private IBundle _bundle;
        private Exception _exception;
    }
}
