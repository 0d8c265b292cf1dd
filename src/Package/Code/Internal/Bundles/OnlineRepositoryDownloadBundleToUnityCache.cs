/*
 * Fetches a remote bundle through a WWWLoadFromCacheOrDownload operation run on the given
 * coroutine starter. It reports only whether the bundle was available and how many bytes were
 * downloaded. The constructor validates its arguments, snapshots progress and starts the inner
 * operation on the URL plus ".unity3d", with OnWWWLoadFromCacheOrDownloadFinished as its callback.
 * When that callback runs, any loaded bundle is unloaded right away, and the outcome becomes
 * either an Available RemoteCheckResult or an exception. FinalizeOperation then marks completion,
 * releases references and notifies onFinished once. Unlike the file-based variants, there is no
 * status mapping: a successful load always means Available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.DownloadableFiles;
using UnityEngine;

namespace Zenmetor.AssetBundles.Internal
{
    public sealed class OnlineRepositoryDownloadBundleToUnityCache : IAsyncFunc<IDownloadProgress, IRemoteCheckResult>, IAsyncOperation
    {
        private string _url;
        private ICoroutineStarter _coroutineStarter;
        private Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> _onFinished;

        /// <summary>
        /// Inner load operation; this class reads only its progress, exception and result.
        /// </summary>
        private IAsyncFunc<IDownloadProgress, IBundle> _wwwOperation;
        private IDownloadProgress _frozenDownloadProgress;
        private bool _isCancelled;
        private bool _isFinished;
        private IRemoteCheckResult _remoteCheckResult;
        private Exception _exception;

        /// <summary>
        /// url and coroutineStarter are required; onFinished may be null.
        /// </summary>
        public OnlineRepositoryDownloadBundleToUnityCache(string url,
                                                          ICoroutineStarter coroutineStarter,
                                                          Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> onFinished)
        {
            if (url == null)
            {
                throw new ArgumentNullException("URL is null");
            }

            if (coroutineStarter == null)
            {
                throw new ArgumentNullException("ICoroutineStarter is null");
            }

            _url = url;
            _coroutineStarter = coroutineStarter;
            _onFinished = onFinished;

            OnConstructorFinished();
        }

        /// <summary>
        /// The first call before completion sets the flag and cancels the inner load; the
        /// completion callback then records AsyncOperationCancelledException.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            if (!_isFinished && !_isCancelled)
            {
                _isCancelled = true;

                if (_wwwOperation != null)
                {
                    _wwwOperation.Cancel();
                }
            }
        }

        IEnumerator IAsyncOperation.GetEnumerator()
        {
            while (!_isFinished)
            {
                var wasYield = false;

                foreach (var step in Helper.GetTestableEnumerable(_wwwOperation))
                {
                    yield return step;
                    wasYield = true;
                }

                // At least one yield per pass, so waiting never spins inside a single MoveNext.
                if (!wasYield)
                {
                    yield return null;
                }
            }
        }

        bool IAsyncOperation.isFinished
        {
            get { return _isFinished; }
        }

        Exception IAsyncOperation.exception
        {
            get { return _exception; }
        }

        IDownloadProgress IAsyncFunc<IDownloadProgress, IRemoteCheckResult>.progress
        {
            // Each read also refreshes the snapshot.
            get { return _frozenDownloadProgress = GetProgress(); }
        }

        IRemoteCheckResult IAsyncFunc<IDownloadProgress, IRemoteCheckResult>.result
        {
            get { return _remoteCheckResult; }
        }

        public override string ToString()
        {
            return this.DumpToString(new Dictionary<string, object>()
                    {
                            {"url", _url},
                    }
            );
        }

        /// <summary>
        /// Returns the inner load's own progress object while it exists, otherwise the last
        /// snapshot, otherwise a zero preset (0, null, null).
        /// </summary>
        private IDownloadProgress GetProgress()
        {
            if (_wwwOperation != null)
            {
                return _wwwOperation.progress;
            }

            if (_frozenDownloadProgress != null)
            {
                return _frozenDownloadProgress;
            }

            return new PresetDownloadProgress((float?) 0f, (long?) null, (long?) null);
        }

        private void OnConstructorFinished()
        {
            var wasExceptionInTryBlock = true;

            try
            {
                _frozenDownloadProgress = GetProgress();

                // Constructed directly rather than through a factory, so no null check follows; an
                // exception from its constructor is caught and finalizes this operation.
                _wwwOperation = new WWWLoadFromCacheOrDownload(_url + ".unity3d",
                                                               _coroutineStarter,
                                                               OnWWWLoadFromCacheOrDownloadFinished);

                wasExceptionInTryBlock = false;
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref _exception, e);
            }
            finally
            {
                if (wasExceptionInTryBlock)
                {
                    FinalizeOperation();
                }
            }
        }

        private void OnWWWLoadFromCacheOrDownloadFinished(IAsyncFunc<IDownloadProgress, IBundle> wwwOperation)
        {
            try
            {
                if (wwwOperation == null)
                {
                    throw new NullReferenceException("WWWLoadFromCacheOrDownload passed to callback handler is null");
                }

                // The snapshot is taken before FinalizeOperation clears _wwwOperation, so progress
                // stays readable afterwards.
                _frozenDownloadProgress = GetProgress();

                if (_isCancelled)
                {
                    // Even when cancelled, a bundle that did load is unloaded before the
                    // cancellation is recorded.
                    if (wwwOperation.result != null)
                    {
                        wwwOperation.result.Unload(true);
                    }

                    Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
                }
                else
                {
                    if (wwwOperation.exception == null)
                    {
                        if (wwwOperation.result != null)
                        {
                            // The bundle is unloaded with Unload(true) before the result is built,
                            // and only the byte count is kept. For example, 2048 downloaded bytes
                            // gives (Available, 2048), and the size is null if the inner load has
                            // no progress.
                            wwwOperation.result.Unload(true);
                            _remoteCheckResult = new RemoteCheckResult(RemoteBundleState.Available, wwwOperation.progress != null ? wwwOperation.progress.bytesDownloaded : (long?)null);
                        }
                        else
                        {
                            Helper.RaiseException(ref _exception, new NotSupportedException("WWWLoadFromCacheOrDownload both result and exception is null"));
                        }
                    }

                    // Passes the inner load's exception on, whether or not it is null.
                    Helper.RaiseException(ref _exception, wwwOperation.exception);
                }
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref _exception, e);
            }
            finally
            {
                FinalizeOperation();
            }
        }

        /// <summary>
        /// Only the first call acts. References are cleared before listeners run, listener
        /// exceptions are swallowed, and _onFinished is dropped after use.
        /// </summary>
        private void FinalizeOperation()
        {
            if (!_isFinished)
            {
                try
                {
                    _isFinished = true;
                    _url = null;
                    _coroutineStarter = null;
                    _wwwOperation = null;
                }
                catch (Exception e)
                {
                    Helper.RaiseException(ref _exception, e);
                }

                try
                {
                    if (_onFinished != null)
                    {
                        _onFinished.IterateOverInvocationList(this);
                        _onFinished = null;
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }

        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName(@"Package.AssetBundles.Repositories.OnlineRepository.DownloadToUnityCache");
            }
        }
    }
}
