/*
 * Downloads a remote bundle file into a local folder through an injected
 * ITransactionalDownloadToFile and reports the outcome as an IRemoteCheckResult, with download
 * progress readable while it runs. The constructor validates its arguments, snapshots an initial
 * progress and asks the factory for a download. The source is the URL plus ".unity3d", and the
 * target is a file in the local folder named after the URL's last segment. The completion callback
 * snapshots progress and maps the reported online status to a RemoteBundleState or records an
 * exception. FinalizeOperation then marks the operation finished, releases its references and
 * notifies onFinished once, after which progress reads fall back to the last snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;
using UnityEngine;

namespace Zenmetor.AssetBundles.Internal
{
    public sealed class OnlineRepositoryDownloadBundleToLocalFolder : IAsyncFunc<IDownloadProgress, IRemoteCheckResult>, IAsyncOperation
    {
        private string _url;
        private string _localPath;
        private Func<string, string, Action<ITransactionalDownloadToFile>, ITransactionalDownloadToFile> _downloadFactory;
        private Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> _onFinished;

        private ITransactionalDownloadToFile _fileDownload;
        /// <summary>
        /// Last progress snapshot. Every progress read and each lifecycle step refreshes it, so a
        /// value survives after _fileDownload is cleared.
        /// </summary>
        private IDownloadProgress _frozenDownloadProgress;
        private bool _isCancelled;
        private bool _isFinished;
        private IRemoteCheckResult _remoteCheckResult;
        private Exception _exception;

        /// <summary>
        /// url, localPath and downloadFactory are required; onFinished may be null.
        /// </summary>
        public OnlineRepositoryDownloadBundleToLocalFolder(string url,
                                                           string localPath,
                                                           Func<string, string, Action<ITransactionalDownloadToFile>, ITransactionalDownloadToFile> downloadFactory,
                                                           Action<IAsyncFunc<IDownloadProgress, IRemoteCheckResult>> onFinished)
        {
            if (url == null)
            {
                throw new ArgumentNullException("URL is null");
            }

            if (localPath == null)
            {
                throw new ArgumentNullException("Local path is null");
            }

            if (downloadFactory == null)
            {
                throw new ArgumentNullException("ITransactionalDownloadToFile factory is null");
            }

            _url = url;
            _localPath = localPath;
            _downloadFactory = downloadFactory;
            _onFinished = onFinished;

            OnConstructorFinished();
        }

        /// <summary>
        /// Only the first call before completion has effect. The flag makes
        /// OnDownloadToFileFinished report cancellation regardless of the download's own outcome.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            if (!_isFinished && !_isCancelled)
            {
                _isCancelled = true;

                if (_fileDownload != null)
                {
                    _fileDownload.Cancel();
                }
            }
        }

        IEnumerator IAsyncOperation.GetEnumerator()
        {
            while (!_isFinished)
            {
                var wasYield = false;

                foreach (var step in Helper.GetTestableEnumerable(_fileDownload))
                {
                    yield return step;
                    wasYield = true;
                }

                // Ensures each pass yields at least once, so waiting for the callback never spins
                // inside one MoveNext.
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
            // Reading progress also stores the value as the new snapshot.
            get { return _frozenDownloadProgress = GetProgress(); }
        }

        IRemoteCheckResult IAsyncFunc<IDownloadProgress, IRemoteCheckResult>.result
        {
            get { return _remoteCheckResult; }
        }

        /// <summary>
        /// _url and _localPath are cleared on finalization, so a finished operation dumps both as
        /// null.
        /// </summary>
        public override string ToString()
        {
            return this.DumpToString(new Dictionary<string, object>()
                                         {
                                                 { "url", _url },
                                                 { "localPath", _localPath },
                                         }
                                    );
        }

        /// <summary>
        /// Picks the freshest source: the live download while it exists, then the last snapshot,
        /// then a zero preset. With a live download the float slot is null and the byte counts come
        /// from its progress, defaulting to 0 downloaded and an unknown total when it has none;
        /// e.g. 512 of 2048 bytes gives (null, 512, 2048).
        /// </summary>
        private IDownloadProgress GetProgress()
        {
            if (_fileDownload != null)
            {
                return new PresetDownloadProgress((float?)null,
                                                  (_fileDownload.progress != null) ? _fileDownload.progress.bytesDownloaded : 0L,
                                                  (_fileDownload.progress != null) ? _fileDownload.progress.bytesToDownload : (long?)null);
            }

            if (_frozenDownloadProgress != null)
            {
                return _frozenDownloadProgress;
            }

            return new PresetDownloadProgress((float?)0f, (long?)null, (long?)null);
        }

        private void OnConstructorFinished()
        {
            var wasExceptionInTryBlock = true;

            try
            {
                // Taken before the download exists, so this snapshot is the zero preset (0, null,
                // null).
                _frozenDownloadProgress = GetProgress();

                // For url "bundles/level1" and localPath "Cache", this downloads
                // "bundles/level1.unity3d" into Path.Combine("Cache", "level1.unity3d"), which
                // uses the platform's path separator.
                _fileDownload = _downloadFactory(_url + ".unity3d",
                                                 Path.Combine(_localPath, Path.GetFileName(_url) + ".unity3d"),
                                                 OnDownloadToFileFinished);

                // A null download is turned into an exception, so the catch records it and the
                // finally block finalizes.
                if (_fileDownload == null)
                {
                    throw new NullReferenceException("ITransactionalDownloadToFile from factory is null");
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

        private void OnDownloadToFileFinished(ITransactionalDownloadToFile fileDownload)
        {
            try
            {
                if (fileDownload == null)
                {
                    throw new NullReferenceException("ITransactionalDownloadToFile passed to callback handler is null");
                }

                // The snapshot is taken before FinalizeOperation clears _fileDownload, so later
                // progress reads still return the final byte counts.
                _frozenDownloadProgress = GetProgress();

                // Cancellation wins over any result the download reported.
                if (_isCancelled)
                {
                    Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
                }
                else
                {
                    if (fileDownload.exception == null)
                    {
                        if (fileDownload.result != null)
                        {
                            // Known statuses map to the matching RemoteBundleState with the
                            // reported size; any other value becomes NotSupportedException.
                            switch (fileDownload.result.onlineStatus)
                            {
                                    case FileStatus.NoConnection:
                                    _remoteCheckResult = new RemoteCheckResult(RemoteBundleState.NoConnection, fileDownload.result.size);
                                    break;

                                    case FileStatus.NotAvailable:
                                    _remoteCheckResult = new RemoteCheckResult(RemoteBundleState.NotAvailable, fileDownload.result.size);
                                    break;

                                    case FileStatus.Available:
                                    _remoteCheckResult = new RemoteCheckResult(RemoteBundleState.Available, fileDownload.result.size);
                                    break;

                                default:
                                    Helper.RaiseException(ref _exception, new NotSupportedException("ITransactionalDownloadToFile.result.onlineStatus=" + fileDownload.result.onlineStatus));
                                    break;
                            }
                        }
                        else
                        {
                            Helper.RaiseException(ref _exception, new NotSupportedException("ITransactionalDownloadToFile both result and exception is null"));
                        }
                    }

                    // The download's own exception is passed on, whether or not it is null.
                    Helper.RaiseException(ref _exception, fileDownload.exception);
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
        /// Guarded by _isFinished, so only the first call acts. Fields are cleared before listeners
        /// run, and _onFinished is cleared after being invoked. Listener exceptions are swallowed
        /// and not recorded.
        /// </summary>
        private void FinalizeOperation()
        {
            if (!_isFinished)
            {
                try
                {
                    _isFinished = true;
                    _url = null;
                    _localPath = null;
                    _downloadFactory = null;
                    _fileDownload = null;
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
                SetLoggerName(@"Package.AssetBundles.Repositories.OnlineRepository.DownloadToLocalFolder");
            }
        }
    }
}
