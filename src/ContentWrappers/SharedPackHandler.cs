/*
 * Tracks one shared content pack through check, download, decompression and load, so that many
 * callers share a single underlying operation for each step. Every step reads and writes the one
 * _cachedCheckResult. Each public step method does one of three things: it hands out a wrapper on
 * that step's running or kept operation, or it moves the state to the step's InProgress value and
 * starts a new operation, or it throws InvalidPackHandlerStateException when the state does not
 * allow the step. The expected order is Check, then Download from AvailableOnline, Decompress from
 * Compressed and Load from Ready. The private finish callbacks, run by the operations, move the
 * state forward or back.
 */
using System;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using DynamicContent.SharedOperations;

namespace DynamicContent
{
    public class SharedPackHandler : ISharedPackHandler
    {
        #region ctor

        private Zenmetor.AssetBundles.IPackHandler _packHandler;
        private ISharedCheckOperationFactory _checkFactory;
        private ISharedDownloadOperationFactory _downloadFactory;
        private ISharedLoadOperationWrapperFactory _loadFactory;
        private ISharedDecompressOperationFactory _decompressFactory;
        private readonly IUnsafeSharedPackLocalCheckFactory _unsafeLocalCheckFactory;
        /// <summary>
        /// This is the single mutable record of the pack's state and size. Methods change its
        /// fields and never replace it, so currentState reflects the latest write.
        /// </summary>
        private readonly DynamicContent.SharedOperations.SharedPackCheckResult _cachedCheckResult;

        /// <summary>
        /// Holds the running or kept operation for each step. While one is set, callers of that
        /// step join it instead of starting another.
        /// </summary>
        private DynamicContent.SharedOperations.ISharedCheckOperation _sharedCheckOperation;
        private DynamicContent.SharedOperations.ISharedDownloadOperation _sharedDownloadOperation;
        private DynamicContent.SharedOperations.ISharedDecompressOperation _sharedDecompressOperation;
        private DynamicContent.SharedOperations.ISharedLoadOperationWrapper _sharedLoadOperation;
        private ConstantCheckFactory _constantCheckFactory;

        public SharedPackHandler(
            IPackHandler packHandler,
            ISharedCheckOperationFactory checkFactory, 
            ConstantCheckFactory constantCheckFactory,
            ISharedDownloadOperationFactory downloadFactory, 
            ISharedLoadOperationWrapperFactory loadFactory, 
            ISharedDecompressOperationFactory decompressFactory, 
            IUnsafeSharedPackLocalCheckFactory unsafeLocalCheckFactory)
        {
            _packHandler = packHandler;
            _checkFactory = checkFactory;
            _downloadFactory = downloadFactory;
            _loadFactory = loadFactory;
            _decompressFactory = decompressFactory;
            _unsafeLocalCheckFactory = unsafeLocalCheckFactory;
            _constantCheckFactory = constantCheckFactory;

            // Starts as Unknown with no size, which lets the first Check or local check fill it
            // in.
            _cachedCheckResult = new DynamicContent.SharedOperations.SharedPackCheckResult( SharedPackState.Unknown, null );
        }

        #endregion

        #region UnsafeLocalCheck

        /// <summary>
        /// Runs a local-only check through the factory. Its result is copied into the cache only if
        /// there was no exception and the cache is still Unknown, so it never overrides a state set
        /// by Check or a later step. onFinish, when given, is called either way.
        /// </summary>
        public IUnsafeSharedPackLocalCheck UnsafeSharedPackLocalCheck(Action<IUnsafeSharedPackLocalCheck> onFinish)
        {
            return _unsafeLocalCheckFactory(_packHandler, 
                operation => 
                { 
                    if(operation.exception == null && _cachedCheckResult.state == SharedPackState.Unknown)
                    {
                        _cachedCheckResult.state = operation.result.state;
                        _cachedCheckResult.bundlePackSize = operation.result.bundlePackSize;
                    }

                    if(onFinish != null)
                    {
                        onFinish(operation);
                    }
                });
        }

        #endregion

        #region Check
        /// <summary>
        /// Joins a check that is already running. Otherwise it starts one when the state is Unknown
        /// or Absent, setting CheckInProgress first. In any other state it returns a constant check
        /// built from the cache without touching the pack. Example: if a download left the state
        /// Compressed, Check returns a constant result of Compressed.
        /// </summary>
        public ISharedPackCheck Check(Action<ISharedPackCheck> onFinish)
        {
            ISharedPackCheck operation = null;

            if (_sharedCheckOperation != null)
            {
                operation = _sharedCheckOperation.GetWrapper(onFinish);
            }
            else if (_cachedCheckResult.state == SharedPackState.Unknown || _cachedCheckResult.state == SharedPackState.Absent)
            {
                _cachedCheckResult.state = SharedPackState.CheckInProgress;
                _sharedCheckOperation = _checkFactory(_packHandler, OnCheckFinish);
                operation = _sharedCheckOperation.GetWrapper(onFinish);
            }
            else
            {
                operation = _constantCheckFactory(_cachedCheckResult, onFinish);
            }

            return operation;
        }

        /// <summary>
        /// Clears the running check before updating the cache, so the next Check call decides from
        /// the new state. On failure the state returns to Unknown so Check can be retried.
        /// </summary>
        private void OnCheckFinish(ISharedCheckOperation check)
        {
            var sharedCheck = check.finishedWrappedOperation;
            _sharedCheckOperation = null;

            if (sharedCheck.exception == null)
            {
                _cachedCheckResult.state = sharedCheck.result.state;
                _cachedCheckResult.bundlePackSize = sharedCheck.result.bundlePackSize;
            }
            else
            {
                _cachedCheckResult.state = SharedPackState.Unknown;
                _cachedCheckResult.bundlePackSize = null;
            }
        }

        #endregion

        #region Download

        /// <summary>
        /// Starts only from AvailableOnline. While an operation is set, every caller joins it, even
        /// after it has finished.
        /// </summary>
        public ISharedPackDownload Download(Action<ISharedPackDownload> onFinish)
        {
            ISharedPackDownload operation;

            if (_sharedDownloadOperation != null)
            {
                operation = _sharedDownloadOperation.GetWrapper(onFinish);
            }
            else if (_cachedCheckResult.state == SharedPackState.AvailableOnline)
            {
                _cachedCheckResult.state = SharedPackState.DownloadInProgress;
                _sharedDownloadOperation = _downloadFactory(_packHandler, OnDownloadFinish);
                operation = _sharedDownloadOperation.GetWrapper(onFinish);
            }
            else
            {
                throw new InvalidPackHandlerStateException(_cachedCheckResult.state, "Download");
            }

            return operation;
        }

        /// <summary>
        /// On success the state comes from the download result and the size becomes 0. The
        /// operation is dropped only if that state is Unknown or Absent, which lets Check run
        /// again; otherwise later Download calls get a wrapper on the finished operation. On
        /// failure the state is Unknown with no size, and the operation is dropped.
        /// </summary>
        private void OnDownloadFinish(ISharedDownloadOperation download)
        {
            var sharedDownload = download.finishedWrappedOperation;

            if (sharedDownload.exception == null)
            {
                _cachedCheckResult.state = sharedDownload.result.state;
                _cachedCheckResult.bundlePackSize = 0;

                if (_cachedCheckResult.state == SharedPackState.Unknown || _cachedCheckResult.state == SharedPackState.Absent)
                {
                    _sharedDownloadOperation = null;
                }
            }
            else
            {
                _cachedCheckResult.state = SharedPackState.Unknown;
                _cachedCheckResult.bundlePackSize = null;
                _sharedDownloadOperation = null;
            }
        }

        #endregion

        #region Decompression

        /// <summary>
        /// Uses the same join-or-start pattern as Download, gated on Compressed.
        /// </summary>
        public ISharedPackDecompress Decompress(Action<ISharedPackDecompress> onFinish)
        {
            if (_sharedDecompressOperation != null)
            {
                return _sharedDecompressOperation.GetWrapper(onFinish);
            }
            else if (_cachedCheckResult.state == SharedPackState.Compressed)
            {
                _cachedCheckResult.state = SharedPackState.DecompressionInProgress;
                _sharedDecompressOperation = _decompressFactory(_packHandler, OnDecompressFinish);
                return _sharedDecompressOperation.GetWrapper(onFinish);
            }
            else
            {
                throw new InvalidPackHandlerStateException(_cachedCheckResult.state, "Decompress");
            }
        }

        /// <summary>
        /// Success marks the pack Ready and keeps the operation. Failure returns to Compressed and
        /// drops it, so Decompress can start over.
        /// </summary>
        private void OnDecompressFinish(ISharedDecompressOperation decompress)
        {
            var sharedDecompress = decompress.finishedWrappedOperation;

            if (sharedDecompress.exception == null)
            {
                _cachedCheckResult.state = SharedPackState.Ready;
                _cachedCheckResult.bundlePackSize = 0;
            }
            else
            {
                _cachedCheckResult.state = SharedPackState.Compressed;
                _sharedDecompressOperation = null;
            }
        }

        #endregion

        #region Load

        /// <summary>
        /// Starts only from Ready. The load wrapper also receives OnPackUnload, so the state can go
        /// back to Ready once the loaded pack is released.
        /// </summary>
        public ISharedPackLoad Load(Action<ISharedPackLoad> onFinish)
        {
            if (_sharedLoadOperation != null)
            {
                return _sharedLoadOperation.GetWrapper(onFinish);
            }
            else if (_cachedCheckResult.state == SharedPackState.Ready)
            {
                _cachedCheckResult.state = SharedPackState.LoadInProgress;
                _sharedLoadOperation = _loadFactory(_packHandler, OnPackUnload, OnLoadFinish);
                return _sharedLoadOperation.GetWrapper(onFinish);
            }
            else
            {
                throw new InvalidPackHandlerStateException(_cachedCheckResult.state, "Load");
            }
        }

        /// <summary>
        /// Runs when the loaded pack is unloaded: the state goes back to Ready and the load
        /// operation is dropped, so the next Load starts a new one.
        /// </summary>
        private void OnPackUnload()
        {
            _cachedCheckResult.state = SharedPackState.Ready;
            _cachedCheckResult.bundlePackSize = 0;
            _sharedLoadOperation = null;
        }

        /// <summary>
        /// Success marks the pack Loaded and keeps the operation, so later Load calls share the
        /// same pack. Failure returns to Ready and drops it for a retry.
        /// </summary>
        private void OnLoadFinish(Exception exception)
        {
            if (exception == null)
            {
                _cachedCheckResult.state = SharedPackState.Loaded;
                _cachedCheckResult.bundlePackSize = 0;
            }
            else
            {
                _cachedCheckResult.state = SharedPackState.Ready;
                _cachedCheckResult.bundlePackSize = 0;
                _sharedLoadOperation = null;
            }
        }

        #endregion

        public SharedPackState currentState
        {
            get
            {
                return _cachedCheckResult.state;
            }
        }
    }
}
