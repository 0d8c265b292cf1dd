/*
 * Downloads a URL into a local file through the Networking API and exposes it as an async
 * operation with progress and a result. The constructor either attaches to the single active
 * download for the same URL and path or starts a new one. It then launches a background thread
 * that polls cancellation, error and state every 250 ms. When polling ends, that thread builds the
 * result and queues FinalizeOperation on the main thread through the callback pump.
 * FinalizeOperation marks the operation finished, removes the platform download, drops references
 * and invokes onFinish. If setup fails before the thread starts, finalization runs synchronously
 * in the constructor instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;
using Zenmetor.Platform;

namespace DynamicContent
{
    public sealed class PlatformDownloadToFile :
        IAsyncFunc<IDownloadProgress, IDownloadToFileResult>,
        ITransactionalDownloadToFile
    {
        #region Logger

        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("App.DynamicContent.PlatformDownloadToFile");
            }
        }

        #endregion // Logger


        #region Constructors

        public PlatformDownloadToFile(
            string url,
            string localPath,
            IMainThreadCallbackPump mainThreadCallbackPump,
            Action<ITransactionalDownloadToFile> onFinish
        )
        {
            if (url == null)
            {
                throw new ArgumentNullException("URL is null");
            }
            // Only the presence of "://" is checked, so any scheme passes this test.
            if (!url.Contains("://"))
            {
                throw new ArgumentException("URL doesn't contain scheme");
            }

            if (localPath == null)
            {
                throw new ArgumentNullException("Local path is null");
            }

            if (mainThreadCallbackPump == null)
            {
                throw new ArgumentNullException("IMainThreadCallbackPump is null");
            }

            _url = url;
            _localPath = localPath;
            _mainThreadCallbackPump = mainThreadCallbackPump;
            // onFinish may be null; FinalizeOperation checks for that before invoking it.
            _onFinish = onFinish;

            // The download is started or attached during construction, so a failure here can leave
            // the object already finished, with its exception set, when the constructor returns.
            OnConstructorFinished();
        }

        #endregion // Constructors


        #region IAsyncOperation

        /// <summary>
        /// Cancel only sets a flag. The monitor thread sees it on its next poll, within about 250
        /// ms, records AsyncOperationCancelledException and then finalizes, which also removes the
        /// platform download.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            if (_isFinished || _isCancelled)
            {
                return;
            }

            _isCancelled = true;
        }


        /// <summary>
        /// Yields null once per step until FinalizeOperation sets _isFinished on the main thread,
        /// so a caller can iterate it step by step until completion.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            while (!_isFinished)
            {
                yield return null;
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

        #endregion // IAsyncOperation


        #region IAsyncFunc

        IDownloadProgress IAsyncFunc<IDownloadProgress, IDownloadToFileResult>.progress
        {
            // Each read takes a new snapshot and stores it. Once FinalizeOperation clears the
            // download id, reads keep returning the last stored snapshot.
            get { return _frozenDownloadProgress = GetProgress(); }
        }


        IDownloadToFileResult IAsyncFunc<IDownloadProgress, IDownloadToFileResult>.result
        {
            get { return _downloadToFileResult; }
        }

        #endregion // IAsyncFunc


        #region ToString

        /// <summary>
        /// Both url and localPath are null after FinalizeOperation clears them, so a finished
        /// operation dumps null values.
        /// </summary>
        public override string ToString()
        {
            IDictionary<string, object> arguments = new Dictionary<string, object>()
            {
                {"url", _url},
                {"localPath", _localPath},
            };

            return this.DumpToString(arguments);
        }

        #endregion // ToString


        #region Private

        #region DownloadProgress

        /// <summary>
        /// Byte-count snapshot. The parameterless constructor means nothing is known yet: 0 bytes
        /// downloaded and an unknown total.
        /// </summary>
        private sealed class DownloadProgress : IDownloadProgress
        {
            private long _bytesDownloaded;
            private long? _bytesToDownload;


            #region Constructors

            public DownloadProgress()
            {
                _bytesDownloaded = 0;
                _bytesToDownload = null;
            }


            public DownloadProgress(PlatformDownloadToFile host)
                : this()
            {
                if (host == null)
                {
                    throw new ArgumentNullException("PlatformDownloadToFile is null");
                }

                // Without a download id, the snapshot stays at 0 bytes with an unknown total.
                if (host._downloadId != null)
                {
                    var state = Networking.GetDownloadStateForFile(host._downloadId.Value);
                    switch (state)
                    {
                        case Networking.DownloadState.NotExist:
                            _bytesDownloaded = 0;
                            _bytesToDownload = null;
                            break;

                        case Networking.DownloadState.Running:
                        case Networking.DownloadState.Suspended:
                        case Networking.DownloadState.Canceling:
                        case Networking.DownloadState.Completed:
                            _bytesDownloaded = Networking.GetDownloadProgressForFile(host._downloadId.Value);

                            long size = Networking.GetDownloadSizeForFile(host._downloadId.Value);
                            // A non-positive size is treated as unknown. For example, a size of 0
                            // or -1 both become null here.
                            _bytesToDownload = size > 0 ? size : (long?)null;
                            break;

                        default:
                            // Any other state throws, and the exception propagates to whoever
                            // asked for progress: the progress getter, OnConstructorFinished or
                            // FinalizeOperation.
                            throw new NotSupportedException("Download state=" + state);
                    }
                }
            }

            #endregion // Constructors


            #region IDownloadProgress

            long IDownloadProgress.bytesDownloaded
            {
                get { return _bytesDownloaded; }
            }


            long? IDownloadProgress.bytesToDownload
            {
                get { return _bytesToDownload; }
            }

            #endregion // IDownloadProgress
        }

        #endregion // DownloadProgress


        #region DownloadToFileResult

        /// <summary>
        /// Final download outcome built once by MonitorDownload; its values are fixed at
        /// construction.
        /// </summary>
        private sealed class DownloadToFileResult : IDownloadToFileResult
        {
            private FileStatus _onlineStatus;
            private long? _size;
            private string _eTag;
            private string _filePath;


            #region Constructors

            public DownloadToFileResult(FileStatus onlineStatus, long? size, string eTag, string filePath)
            {
                _onlineStatus = onlineStatus;
                _size = size;
                _eTag = eTag;
                _filePath = filePath;
            }

            #endregion // Constructors


            #region IDownloadResult

            FileStatus IDownloadResult.onlineStatus
            {
                get { return _onlineStatus; }
            }


            long? IDownloadResult.size
            {
                get { return _size; }
            }


            string IDownloadResult.eTag
            {
                get { return _eTag; }
            }

            #endregion // IDownloadResult


            #region IDownloadToFileResult

            string IDownloadToFileResult.filePath
            {
                get { return _filePath; }
            }

            #endregion // IDownloadToFileResult
        }

        #endregion // DownloadToFileResult


        #region Private

        private string _url;
        private string _localPath;
        /// <summary>
        /// The pump is the only route by which the worker thread hands finalization to the main
        /// thread.
        /// </summary>
        private IMainThreadCallbackPump _mainThreadCallbackPump;
        private Action<ITransactionalDownloadToFile> _onFinish;

        /// <summary>
        /// _isCancelled is set by Cancel on the caller's side and read by the monitor thread.
        /// _isFinished is set only inside FinalizeOperation.
        /// </summary>
        private bool _isCancelled;
        private bool _isFinished;

        /// <summary>
        /// Platform handle of the download. It is null before setup and after FinalizeOperation
        /// removes the download; a null id switches GetProgress to the frozen snapshot.
        /// </summary>
        private uint? _downloadId;
        private IDownloadProgress _frozenDownloadProgress;
        private IDownloadToFileResult _downloadToFileResult;
        private Exception _exception;


        /// <summary>
        /// Queries the platform while a download id exists. Otherwise it returns the last snapshot,
        /// or a new empty one if none was taken yet. Every path stores what it returns in
        /// _frozenDownloadProgress.
        /// </summary>
        private IDownloadProgress GetProgress()
        {
            if (_downloadId != null)
            {
                return _frozenDownloadProgress = new DownloadProgress(this);
            }

            if (_frozenDownloadProgress != null)
            {
                return _frozenDownloadProgress;
            }

            return _frozenDownloadProgress = new DownloadProgress();
        }


        /// <summary>
        /// finalize stays true until the monitor thread has started. Any failure before that point
        /// is recorded and finalized right here, on the constructing thread; after the thread
        /// starts, finalization is left to it.
        /// </summary>
        private void OnConstructorFinished()
        {
            bool finalize = true;
            try
            {
                _frozenDownloadProgress = GetProgress();


                uint[] activeDownloadIdentifiers = Networking.GetActiveDownloadIdentifiersFor(_url, _localPath);
                // Reuses an existing download for the same URL and path instead of starting a
                // duplicate. More than one match is rejected.
                if (activeDownloadIdentifiers.Length > 1)
                {
                    throw new NotSupportedException("Found multiple (" + activeDownloadIdentifiers.Length + ") identifiers for URL=\"" + _url + "\" localPath=\"" + _localPath + "\"");
                }

                if (activeDownloadIdentifiers.Length == 0)
                {
                    _downloadId = Networking.DownloadFileToPath(_url, _localPath);
                }
                else
                {
                    _downloadId = activeDownloadIdentifiers[0];
                    var state = Networking.GetDownloadStateForFile(_downloadId.Value);
                    switch (state)
                    {
                        // Only a running or completed download is reused; other states throw.
                        // _downloadId is already assigned at that point, so FinalizeOperation
                        // still removes that download.
                        case Networking.DownloadState.Running:
                        case Networking.DownloadState.Completed:
                            break;

                        case Networking.DownloadState.NotExist:
                        default:
                            throw new NotSupportedException("Stuck to already started download with unexpected state=" + state);
                    }
                }

                var monitorDownloadThread = new Thread(MonitorDownload);
                // As a background thread, the poller does not keep the process alive on exit.
                monitorDownloadThread.IsBackground = true;
                monitorDownloadThread.Start();

                finalize = false;
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref _exception, e);
            }
            finally
            {
                if (finalize)
                {
                    FinalizeOperation();
                }
            }
        }


        /// <summary>
        /// Runs on the worker thread. Each 250 ms pass checks, in order, cancellation, then a
        /// platform error string, then completion. Every exit from the loop, including cancel and
        /// error, still falls through to building the result. The finally block then queues
        /// FinalizeOperation on the main thread.
        /// </summary>
        private void MonitorDownload()
        {
            try
            {
                while (true)
                {
                    if (_isCancelled)
                    {
                        Helper.RaiseException(ref _exception, new AsyncOperationCancelledException());
                        break;
                    }

                    // A non-null error string ends polling, and its text becomes the message of a
                    // plain Exception.
                    string error = Networking.GetDownloadErrorForFile(_downloadId.Value);
                    if (error != null)
                    {
                        Helper.RaiseException(ref _exception, new Exception(error));
                        break;
                    }

                    var state = Networking.GetDownloadStateForFile(_downloadId.Value);
                    if (state == Networking.DownloadState.Completed)
                    {
                        // If the file is not yet visible after Completed, the thread rechecks up
                        // to 20 times at 250 ms, about 5 s in all. If the file is still absent, it
                        // records FileNotFoundException.
                        if (!File.Exists(_localPath))
                        {
                            int tries = 20;
                            while (!File.Exists(_localPath))
                            {
                                Thread.Sleep(250);
                                --tries;

                                if (tries == 0)
                                {
                                    break;
                                }
                            }

                            if (!File.Exists(_localPath))
                            {
                                Helper.RaiseException(ref _exception, new FileNotFoundException("Download completed, but file \"" + _localPath + "\" does not exist"));
                            }
                            break;
                        }

                        break;
                    }

                    Thread.Sleep(250);
                }

                // Online status is derived from what was transferred. Any bytes or a known size
                // count as Available and cause the ETag header to be read. For example, 0 bytes
                // and a size of -1 (turned into null) give NoConnection with no ETag.
                FileStatus onlineStatus = FileStatus.NoConnection;
                string eTag = null;

                long bytes = Networking.GetDownloadProgressForFile(_downloadId.Value);
                long? size = Networking.GetDownloadSizeForFile(_downloadId.Value);
                // Only negative sizes become null here. Unlike DownloadProgress, a size of 0 is
                // kept.
                if (size.Value < 0)
                {
                    size = null;
                }
                if (bytes > 0 || size != null)
                {
                    onlineStatus = FileStatus.Available;
                    eTag = Networking.GetDownloadHeaderFieldForFile(_downloadId.Value, "ETag");
                }
                else
                {
                    onlineStatus = FileStatus.NoConnection;
                }

                // The result is built even when _exception was set, so a cancelled or failed
                // operation can expose both a result and an exception.
                _downloadToFileResult = new DownloadToFileResult(onlineStatus, size, eTag, _localPath);
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref _exception, e);
            }
            finally
            {
                try
                {
                    // _isFinished and the onFinish handlers therefore run on the main thread. Any
                    // exception from the pump itself is swallowed here.
                    _mainThreadCallbackPump.CallOnMainThread(FinalizeOperation);
                }
                catch (Exception)
                {
                    // Do nothing
                    // Handled by Operation owner
                }
            }
        }


        /// <summary>
        /// Only the first call does any work. It snapshots progress, marks the operation finished,
        /// clears references, removes the platform download and then invokes onFinish.
        /// </summary>
        private void FinalizeOperation()
        {
            if (_isFinished)
            {
                return;
            }

            try
            {
                // The snapshot must be taken while _downloadId is still set; afterwards
                // GetProgress can only return this frozen value.
                _frozenDownloadProgress = GetProgress();
                _isFinished = true;

                _url = null;
                _localPath = null;
                _mainThreadCallbackPump = null;

                if (_downloadId != null)
                {
                    try
                    {
                        Networking.RemoveDownload(_downloadId.Value);
                    }
                    finally
                    {
                        // The id is cleared in finally, so even a failing RemoveDownload is not
                        // retried and progress stops querying the platform.
                        _downloadId = null;
                    }
                }
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref _exception, e);
            }

            try
            {
                if (_onFinish != null)
                {
                    // Handlers are invoked through Helper.IterateOverInvocationList, and the
                    // delegate is then released. The _isFinished guard already prevents a second
                    // run.
                    Helper.IterateOverInvocationList(_onFinish, this);
                    _onFinish = null;
                }
            }
            catch (Exception)
            {
                // Handler exceptions are ignored
            }
        }

        #endregion // Private

        #endregion // Private
    }
}
