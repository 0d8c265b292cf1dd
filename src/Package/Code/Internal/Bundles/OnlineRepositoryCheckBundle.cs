/*
 * Wraps an IFileCheck of a remote bundle file as an IAsyncFunc that yields an IRemoteCheckResult.
 * The constructor validates its arguments and immediately asks the injected factory for a check on
 * the URL with ".unity3d" appended, registering OnFileCheckFinished as the completion callback.
 * That callback maps the check's online status to a RemoteBundleState or records an exception.
 * FinalizeOperation then marks the operation finished, drops its references and notifies the
 * onFinished delegate once. If creating the check fails, the same finalization runs during
 * construction, so onFinished can fire before the constructor returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;

namespace Zenmetor.AssetBundles.Internal
{
    public sealed class OnlineRepositoryCheckBundle : IAsyncFunc<IRemoteCheckResult>, IAsyncOperation
    {
        private string _url;
        private Func<string, Action<IFileCheck>, IFileCheck> _checkFactory;
        private Action<IAsyncFunc<IRemoteCheckResult>> _onFinished;

        /// <summary>
        /// Set once the factory returns a check; cleared again on finalization.
        /// </summary>
        private IFileCheck _fileCheck;
        private bool _isCancelled;
        private bool _isFinished;
        private IRemoteCheckResult _remoteCheckResult;
        private Exception _exception;

        /// <summary>
        /// url and checkFactory are required; onFinished may be null, in which case completion is
        /// only observable through isFinished.
        /// </summary>
        public OnlineRepositoryCheckBundle(string url,
                                           Func<string, Action<IFileCheck>, IFileCheck> checkFactory,
                                           Action<IAsyncFunc<IRemoteCheckResult>> onFinished)
        {
            if (url == null)
            {
                throw new ArgumentNullException("URL is null");
            }

            if (checkFactory == null)
            {
                throw new ArgumentNullException("IFileCheck factory is null");
            }

            _url = url;
            _checkFactory = checkFactory;
            _onFinished = onFinished;

            OnConstructorFinished();
        }

        /// <summary>
        /// Acts only on the first call before completion. Besides forwarding Cancel to the check,
        /// it sets the flag that OnFileCheckFinished later turns into
        /// AsyncOperationCancelledException, whatever the check itself reported.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            if (!_isFinished && !_isCancelled)
            {
                _isCancelled = true;

                if (_fileCheck != null)
                {
                    _fileCheck.Cancel();
                }
            }
        }

        /// <summary>
        /// Drives the inner check's steps until this operation is finished, enumerating them afresh
        /// on each pass.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            while (!_isFinished)
            {
                var wasYield = false;

                foreach (var step in Helper.GetTestableEnumerable(_fileCheck))
                {
                    yield return step;
                    wasYield = true;
                }

                // Guarantees at least one yield per pass; otherwise a pass with no steps would
                // keep looping inside a single MoveNext and never hand control back while waiting
                // for the callback.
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

        IRemoteCheckResult IAsyncFunc<IRemoteCheckResult>.result
        {
            get { return _remoteCheckResult; }
        }

        /// <summary>
        /// After finishing, _url has been cleared, so the dump shows a null url.
        /// </summary>
        public override string ToString()
        {
            return this.DumpToString(new Dictionary<string, object>()
                                         {
                                                 { "url", _url },
                                         }
                                    );            
        }

        private void OnConstructorFinished()
        {
            // Starts true, so that any exception, including the null-factory-result case, leaves
            // it set and the finally block finalizes at once.
            var wasExceptionInTryBlock = true;

            try
            {
                // The factory receives the bundle URL with ".unity3d" appended, e.g.
                // "bundles/level1" becomes "bundles/level1.unity3d".
                _fileCheck = _checkFactory(_url + ".unity3d",
                                           OnFileCheckFinished);

                if (_fileCheck == null)
                {
                    throw new NullReferenceException("IFileCheck from factory is null");
                }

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

        /// <summary>
        /// Completion handler given to the factory. Whatever path it takes, the finally block calls
        /// FinalizeOperation, whose guard makes any repeated calls do nothing.
        /// </summary>
        private void OnFileCheckFinished(IFileCheck fileCheck)
        {
            try
            {
                if (fileCheck == null)
                {
                    throw new NullReferenceException("IFileCheck passed to callback handler is null");
                }

                // A cancelled operation reports cancellation even if the check succeeded; the
                // check's result is not read.
                if (_isCancelled)
                {
                    Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
                }
                else
                {
                    if (fileCheck.exception == null)
                    {
                        if (fileCheck.result != null)
                        {
                            // Each known status maps to the RemoteBundleState of the same name and
                            // keeps the reported size; any other value is recorded as
                            // NotSupportedException.
                            switch (fileCheck.result.onlineStatus)
                            {
                                    case FileStatus.NoConnection:
                                    _remoteCheckResult = new RemoteCheckResult(RemoteBundleState.NoConnection, fileCheck.result.size);
                                    break;

                                    case FileStatus.NotAvailable:
                                    _remoteCheckResult = new RemoteCheckResult(RemoteBundleState.NotAvailable, fileCheck.result.size);
                                    break;

                                    case FileStatus.Available:
                                    _remoteCheckResult = new RemoteCheckResult(RemoteBundleState.Available, fileCheck.result.size);
                                    break;

                                default:
                                    Helper.RaiseException(ref _exception, new NotSupportedException("IFileCheck.result.onlineStatus=" + fileCheck.result.onlineStatus));
                                    break;
                            }
                        }
                        else
                        {
                            Helper.RaiseException(ref _exception, new NotSupportedException("IFileCheck both result and exception is null"));
                        }
                    }

                    // After any status mapping above, the check's own exception is passed on here,
                    // whether or not it is null.
                    Helper.RaiseException(ref _exception, fileCheck.exception);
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
        /// Runs its body only once because of the _isFinished guard. References are dropped before
        /// listeners run, and _onFinished is cleared after invoking it, so it is not invoked again.
        /// Exceptions thrown by listeners are swallowed and never reach _exception.
        /// </summary>
        private void FinalizeOperation()
        {
            if (!_isFinished)
            {
                try
                {
                    _isFinished = true;
                    _url = null;
                    _checkFactory = null;
                    _fileCheck = null;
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

        /// <summary>
        /// Named logger singleton for this operation type; the name is set in its constructor.
        /// </summary>
        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName(@"Package.AssetBundles.Repositories.OnlineRepository.Check");
            }
        }
    }
}
