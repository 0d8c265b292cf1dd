/*
 * Runs a check on the shared pack behind each URL and folds the outcomes into one pack-list
 * result. The constructor gets a handler per URL from the factory and starts its check. Each
 * completion callback lowers the aggregate state to the lowest reported, sums sizes until one is
 * unknown, records a per-URL detail and decrements a pending counter. When that counter reaches
 * zero, or no URL's check could be started, FinalizeOperation marks the operation finished and
 * calls onFinish once. Progress is the share of finished checks while the check list exists, and
 * the last computed value afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AssetBundles;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations;

namespace DynamicContent.PackListHandlerImpl
{
    /// <summary>
    ///     Class represents pack list check process.
    /// </summary>
    /// <seealso cref="Zenmetor.AsyncOperations.IAsyncFunc{T, TResult}"/>
    /// <threadsafe>False</threadsafe>
    public sealed class PackListHandlerCheck : IAsyncOperation, IAsyncFunc<IProgress, IPackListCheckResult>
    {
        #region Logger

        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("App.DLC.PackListHandler.Check");
            }
        }

        #endregion // Logger


        #region Constructors

        /// <summary>
        ///     Creates a <see cref="PackListHandlerCheck"/> object, associates it with passed urls and <see cref="ISharedPackHandler"/> factory method.
        /// </summary>
        /// <description>
        ///     When finished results are passed to <paramref name="onFinish"/>, if that was passed.
        /// </description>
        /// <seealso cref="IAsyncFunc{T, TResult}"/>
        /// <param name="urls">List of URLs. Can't be null, can be empty. Required.</param>
        /// <param name="sharedPackHandlerFactory">Factory for <see cref="ISharedPackHandler"/> interface. Required.</param>
        /// <param name="onFinish">Optional callback to call on operation finish.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when arguments is <c>null</c>.</exception>
        public PackListHandlerCheck(
            IList<string> urls,
            Func<string, ISharedPackHandler> sharedPackHandlerFactory,
            Action<IAsyncFunc<IProgress, IPackListCheckResult>> onFinish
        )
        {
            if (urls == null)
            {
                throw new ArgumentNullException("URL");
            }

            if (sharedPackHandlerFactory == null)
            {
                throw new ArgumentNullException("SharedPackHandlerFactory");
            }

            _urls = urls;
            _sharedPackHandlerFactory = sharedPackHandlerFactory;

            _onFinish = onFinish;

            OnConstructorFinish();
        }

        #endregion // Constructors


        #region IAsyncOperation

        /// <summary>
        /// Sets the flag and forwards Cancel to every started check. The cancellation exception
        /// itself is recorded only when the last check reports back.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            if (_isFinished || _isCancelled)
            {
                return;
            }

            _isCancelled = true;

            if (_checkOperations != null)
            {
                foreach (ISharedPackCheck checkOperation in _checkOperations)
                {
                    if (checkOperation != null)
                    {
                        checkOperation.Cancel();
                    }
                }
            }
        }


        /// <summary>
        /// Drives each child check's enumerator in turn and passes its steps through. If no child
        /// yields anything during a pass, it yields null once, so each pass still takes at least
        /// one step until the operation finishes.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            while (!_isFinished)
            {
                bool wasYield = false;
                if (_checkOperations != null)
                {
                    foreach (var checkOperation in _checkOperations)
                    {
                        if (checkOperation != null)
                        {
                            foreach (var step in checkOperation)
                            {
                                yield return step;
                                wasYield = true;
                            }
                        }
                    }
                }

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

        #endregion // IAsyncOperation


        #region IAsyncFunc

        IProgress IAsyncFunc<IProgress, IPackListCheckResult>.progress
        {
            // Recomputed and cached on each read. After finalization clears the check list, the
            // cached value is returned.
            get { return _progress = GetProgress(); }
        }


        IPackListCheckResult IAsyncFunc<IProgress, IPackListCheckResult>.result
        {
            get { return _packListResult; }
        }


        #region Progress

        private sealed class Progress : IProgress
        {
            private float _progress;

            public Progress(float progress)
            {
                _progress = progress;
            }

            #region IProgress

            float? IProgress.progress
            {
                get { return _progress; }
            }

            #endregion // IProgress
        }

        #endregion // Progress


        /// <summary>
        /// For example, 4 checks with 3 reporting isFinished give 0.75. With no checks, or once the
        /// list is cleared, it returns the cached value, or 0 if none was cached.
        /// </summary>
        private IProgress GetProgress()
        {
            if (_checkOperations != null)
            {
                int total = _checkOperations.Count;
                int done = 0;
                foreach (var checkOperation in _checkOperations)
                {
                    if (checkOperation.isFinished)
                    {
                        ++done;
                    }
                }

                if (total > 0)
                {
                    return new Progress(((float)done) / ((float)total));
                }
            }

            if (_progress != null)
            {
                return _progress;
            }

            return new Progress(0.0f);
        }
        #endregion // IAsyncFunc


        #region Private

        private PackListCheckResult _intermediateResult = null;
        private IList<string> _urls;
        private Func<string, ISharedPackHandler> _sharedPackHandlerFactory;
        private Action<IAsyncFunc<IProgress, IPackListCheckResult>> _onFinish;

        /// <summary>
        /// Counts URLs still pending. It is decremented when a check reports back or fails to
        /// start, and finalization runs when it reaches zero.
        /// </summary>
        private int _assetBundlesLeft;
        private IList<ISharedPackCheck> _checkOperations;
        private IProgress _progress;
        PackListCheckResult _packListResult;
        private bool _isCancelled;
        private bool _isFinished;
        private Exception _exception;


        /// <summary>
        /// finalize starts true and is cleared once any check starts. An empty URL list therefore
        /// finalizes immediately with state Ready and size 0. A later start failure sets finalize
        /// again only when it brings the pending count to zero.
        /// </summary>
        private void OnConstructorFinish()
        {
            bool finalize = true;
            try
            {
                _checkOperations = new List<ISharedPackCheck>();
                _assetBundlesLeft = _urls.Count;
                _progress = GetProgress();

                // The aggregate starts at Ready and size 0, which act as the starting values for
                // the minimum and sum taken in OnSharedPackCheckFinish.
                _packListResult = new PackListCheckResult()
                {
                    state = SharedPackState.Ready,
                    size = 0,
                    details = new Dictionary<string, ISharedPackCheckResultTuple>(),
                };

                foreach (string url in _urls)
                {
                    try
                    {
                        ISharedPackHandler sharedPack = _sharedPackHandlerFactory(url);
                        if (sharedPack == null)
                        {
                            throw new NullReferenceException("ISharedPackHandler from factory is null");
                        }

                        // The callback captures tempUrl, so each completion is recorded under the
                        // URL it was started for.
                        string tempUrl = url;
                        var op = sharedPack.Check(
                                           (ISharedPackCheck sharedPackCheckOperation) =>
                                           {
                                               OnSharedPackCheckFinish(tempUrl, sharedPackCheckOperation);
                                           }
                        );
                        if (op == null)
                        {
                            throw new NullReferenceException("ISharedPack.Check is null");
                        }

                        // If Check finished synchronously, the callback may already have added
                        // this operation, hence the Contains guard. If that synchronous finish
                        // also finalized the operation, _checkOperations is already null.
                        if (_checkOperations != null && _checkOperations.Contains(op) == false)
                        {
                            _checkOperations.Add(op);
                        }

                        finalize = false;
                    }
                    catch (Exception e)
                    {
                        // A URL whose handler or check cannot be created counts as done. Only the
                        // latest such exception is kept.
                        --_assetBundlesLeft;

                        // immediate finalization needed as all _assetBundlesLeft may get finished
                        if (_assetBundlesLeft == 0)
                        {
                            finalize = true;
                        }

                        _exception = e;
                    }
                }
            }
            catch (Exception e)
            {
                _exception = e;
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
        /// Folds one check's outcome into the aggregate. For example, an aggregate of Ready and
        /// size 100, plus a result with a lower state and bundlePackSize 50, gives that lower state
        /// and size 150. A later null bundlePackSize makes the total null for good.
        /// </summary>
        private void OnSharedPackCheckFinish(string url, ISharedPackCheck sharedPackCheckOperation)
        {
            try
            {
                if (sharedPackCheckOperation == null)
                {
                    throw new NullReferenceException("ISharedPackHandler.Check passed to callback is null");
                }

                if (_checkOperations != null && _checkOperations.Contains(sharedPackCheckOperation) == false)
                {
                    _checkOperations.Add(sharedPackCheckOperation);
                }

                if (sharedPackCheckOperation.exception == null)
                {
                    if (sharedPackCheckOperation.result != null)
                    {
                        // SharedPackState values are compared numerically, so this keeps the
                        // lowest state reported so far.
                        if (_packListResult.state > sharedPackCheckOperation.result.state)
                        {
                            _packListResult.state = sharedPackCheckOperation.result.state;
                        }

                        _packListResult.size = (_packListResult.size != null && sharedPackCheckOperation.result.bundlePackSize != null)
                            ? _packListResult.size + sharedPackCheckOperation.result.bundlePackSize
                            : null;
                    }
                    else
                    {
                        // A check with neither an exception nor a result marks the whole list
                        // Unknown.
                        _packListResult.state = SharedPackState.Unknown;
                    }
                }
                else
                {
                    // A failed check leaves state and size unchanged but becomes the operation's
                    // exception. With several failures, the last one wins.
                    _exception = sharedPackCheckOperation.exception;
                }

                // details.Add throws if the URL was already recorded, for example when the same
                // URL is listed twice. The catch below records that exception, and the counter is
                // still decremented.
                _packListResult.details.Add(url, new SharedPackCheckResultTuple(sharedPackCheckOperation.result, sharedPackCheckOperation.exception));
            }
            catch (Exception e)
            {
                _exception = e;
            }

            // This runs even when recording failed, so every reported check moves the count toward
            // zero.
            --_assetBundlesLeft;
            if (_intermediateResult == null)
            {
                _intermediateResult = new PackListCheckResult();
            }

            _progress = GetProgress();
            if (_assetBundlesLeft == 0)
            {
                try
                {
                    // Cancellation is applied only here, once all checks are back, and it replaces
                    // any earlier exception.
                    if (_isCancelled)
                    {
                        _exception = new AsyncOperationCancelledException();
                    }
                }
                catch (Exception e)
                {
                    _exception = e;
                }
                finally
                {
                    FinalizeOperation();
                }
            }
        }

        /// <summary>
        /// Only the first call does any work. Clearing _checkOperations also makes progress return
        /// its cached value and stops the enumerator from driving children on later passes.
        /// onFinish is invoked at most once and then dropped.
        /// </summary>
        private void FinalizeOperation()
        {
            if (_isFinished)
            {
                return;
            }

            try
            {
                _isFinished = true;

                _urls = null;
                _sharedPackHandlerFactory = null;
                _checkOperations = null;
            }
            catch (Exception e)
            {
                _exception = e;
            }

            try
            {
                if (_onFinish != null)
                {
                    try
                    {
                        _onFinish(this);
                    }
                    catch (Exception)
                    {
                        // Do nothing
                        // This is handler's exception and is not our concern
                    }
                    _onFinish = null;
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        #endregion // Private
    }
}
