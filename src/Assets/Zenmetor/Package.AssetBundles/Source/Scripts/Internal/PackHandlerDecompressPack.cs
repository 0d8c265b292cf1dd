/*
 * Decompresses an asset bundle pack in three chained asynchronous stages. First it decompresses
 * the pack's index bundle, obtained from the handler factory under the pack name. Then
 * PackHandlerLoadIndexBundle loads the Index. Finally one decompress operation is started for each
 * bundle the index lists. Each stage is started from the completion callback of the one before it,
 * and an error, a cancellation or an index with no bundles sends control to FinalizeOperation,
 * which marks the run finished, drops references and calls onFinished. The enumerator pumps
 * whichever child operations currently exist until that point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
    /// <summary>
    /// Callers drive this action by enumerating it and reading isFinished, exception and progress;
    /// work is already started by the time the constructor returns.
    /// </summary>
    public sealed class PackHandlerDecompressPack : IAsyncAction<IProgress>
    {
        /// <summary>
        /// Named logger for this handler, created through LoggerSingleton with a fixed name set in
        /// its constructor.
        /// </summary>
        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.AssetBundles.Handlers.PackHandler.Decompress");
            }
        }

        /// <summary>
        /// Passed to the factory to get the index bundle handler and to PackHandlerLoadIndexBundle;
        /// cleared on finalization.
        /// </summary>
        private string _packName;
        /// <summary>
        /// Maps a bundle name to its handler; used once for the pack name and once per bundle
        /// listed in the index.
        /// </summary>
        private Func<string, IBundleHandler> _bundleHandlerFactory;
        /// <summary>
        /// May be null; invoked from FinalizeOperation and then cleared.
        /// </summary>
        private Action<IAsyncAction<IProgress>> _onFinished;
        //------------------------------
        //Internal state
        private IAsyncAction<IProgress> _decompressIndexBundleOperation;
        /// <summary>
        /// Non-null only while stage two runs; its completion callback sets it back to null so
        /// neither the enumerator nor Cancel reaches a completed operation.
        /// </summary>
        private IAsyncFunc<IProgress, Index> _loadIndexOperation;
        /// <summary>
        /// Count of bundle operations not yet accounted for; each failed start and each completion
        /// callback decrements it, and reaching zero ends the run.
        /// </summary>
        private int _assetBundlesLeft;
        /// <summary>
        /// Null until the index is loaded; once it exists, GetProgress switches from the frozen
        /// snapshot to averaging these operations.
        /// </summary>
        private IList<IAsyncAction<IProgress>> _decompressBundleOperations;
        /// <summary>
        /// Collects failures from starting bundles and from completion bookkeeping, so that they
        /// are reported together as one aggregate exception.
        /// </summary>
        private IList<Exception> _innerExceptions;
        /// <summary>
        /// Snapshot refreshed at each stage transition and on each progress read; returned while
        /// the bundle list does not exist yet.
        /// </summary>
        private IProgress _frozenProgress;
        /// <summary>
        /// Set by Cancel; each completion callback checks it and ends the run with
        /// AsyncOperationCancelledException instead of starting the next stage.
        /// </summary>
        private bool _isCancelled;
        /// <summary>
        /// Set only by FinalizeOperation; it ends the enumerator loop and makes Cancel and later
        /// finalizations do nothing.
        /// </summary>
        private bool _isFinished;
        private Exception _exception;

        /// <summary>
        /// Validates the pack name and factory and then starts stage one immediately; if that start
        /// fails, the object is already finished with its exception set, and onFinished has already
        /// run, when construction returns.
        /// </summary>
        public PackHandlerDecompressPack(string packName, Func<string, IBundleHandler> bundleHandlerFactory, Action<IAsyncAction<IProgress>> onFinished)
        {
            if (packName == null)
            {
                throw new ArgumentNullException("Asset bundle pack name is null");
            }
            
            if (bundleHandlerFactory == null)
            {
                throw new ArgumentNullException("IBundleHandler factory is null");
            }
            
            this._packName = packName;
            this._bundleHandlerFactory = bundleHandlerFactory;
            this._onFinished = onFinished;
            
            OnConstructorFinished();
        }

        /// <summary>
        /// Only sets the flag and forwards Cancel to the children that currently exist; the run
        /// ends later, when a child's completion callback sees the flag. Calls after finishing or
        /// repeated calls do nothing.
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            if (this._isFinished == false && this._isCancelled == false)
            {
                this._isCancelled = true;
                
                if (this._decompressIndexBundleOperation != null)
                {
                    this._decompressIndexBundleOperation.Cancel();
                }
                
                if (this._loadIndexOperation != null)
                {
                    this._loadIndexOperation.Cancel();
                }
                
                if (this._decompressBundleOperations != null)
                {
                    foreach (var decompressBundleOperation in this._decompressBundleOperations)
                    {
                        if (decompressBundleOperation != null)
                        {
                            decompressBundleOperation.Cancel();
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Each pass yields the steps of the current children in stage order; the fields are read
        /// again on every pass, so children created by a callback are picked up on the next pass.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            while (this._isFinished == false)
            {
                var wasYield = false;
                
                foreach (var step in Helper.GetTestableEnumerable(this._decompressIndexBundleOperation))
                {
                    yield return step;
                    wasYield = true;
                }
                
                foreach (var step in Helper.GetTestableEnumerable(this._loadIndexOperation))
                {
                    yield return step;
                    wasYield = true;
                }
                
                if (this._decompressBundleOperations != null)
                {
                    foreach (var decompressBundleOperation in this._decompressBundleOperations)
                    {
                        if (decompressBundleOperation != null)
                        {
                            foreach (var step in Helper.GetTestableEnumerable(decompressBundleOperation))
                            {
                                yield return step;
                                wasYield = true;
                            }
                        }
                    }
                }
    
                // When no child produced a step during a pass, such as between stages, a single
                // null keeps the loop yielding to the caller instead of spinning.
                if (wasYield == false)
                {
                    yield return null;
                }
            }
            
            yield break;
        }

        bool IAsyncOperation.isFinished
        {
            get { return this._isFinished; }
        }

        Exception IAsyncOperation.exception
        {
            get { return this._exception; }
        }

        /// <summary>
        /// Reading progress also replaces the frozen snapshot with the fresh value.
        /// </summary>
        IProgress IAsyncAction<IProgress>.progress
        {
            get
            {
                return this._frozenProgress = this.GetProgress();
            }
        }

        public override string ToString()
        {
            return ((IAsyncAction<IProgress>)this).DumpToString(
                new Dictionary<string, object>
                {
                    {"packName", this._packName}
                });
        }
        
        /// <summary>
        /// Averages over the started bundle operations only, e.g. four with progress 1, 0.5, 0 and
        /// 0.5 sum to 2.0, and 2.0 / 4 gives 0.5; bundles that failed to start are not in the list
        /// and are not counted.
        /// </summary>
        private IProgress GetProgress()
        {
            if (this._decompressBundleOperations != null)
            {
                // Summed as a nullable float, so any null child value makes the sum null; the
                // division is then skipped and null is reported.
                float? progress = 0f;
                
                foreach (var decompressBundleOperation in this._decompressBundleOperations)
                {
                    if (decompressBundleOperation != null && decompressBundleOperation.progress != null)
                    {
                        progress += decompressBundleOperation.progress.progress;
                    }
                }
                
                if (progress != null)
                {
                    progress = progress / this._decompressBundleOperations.Count;
                }
                
                return new PresetProgress(progress);
            }
            
            //If constructor is not finished, but something calls progress property
            if (this._frozenProgress != null)
            {
                return this._frozenProgress;
            }
            
            return new PresetProgress(0f);
        }
        
        /// <summary>
        /// The flag stays true unless the index decompress starts; a throw from the factory or
        /// Decompress, or a null result from either, is recorded and finishes the operation.
        /// </summary>
        private void OnConstructorFinished()
        {
            var finalizeOperation = true;
            try
            {
                this._frozenProgress = this.GetProgress();

                var bundleHandler = this._bundleHandlerFactory.Invoke(this._packName);

                if (bundleHandler == null)
                {
                    throw new NullReferenceException("IBundleHandler from factory is null");
                }

                this._decompressIndexBundleOperation = bundleHandler.Decompress(this.OnIndexBundleHandlerDecompressFinished);

                if (this._decompressIndexBundleOperation == null)
                {
                    throw new NullReferenceException("IBundleHandler.Decompress is null");
                }

                finalizeOperation = false;
            }
            catch (Exception exc)
            {
                Helper.RaiseException(ref this._exception, exc);
            }
            finally
            {
                if (finalizeOperation == true)
                {
                    this.FinalizeOperation();
                }
            }
        }

        /// <summary>
        /// Completion of stage one. Stage two starts only if the run is not cancelled and the child
        /// succeeded; in every other case the flag stays true, any child exception is recorded, and
        /// the operation finalizes.
        /// </summary>
        private void OnIndexBundleHandlerDecompressFinished(IAsyncAction<IProgress> decompressIndexBundleOperation)
        {
            var finalizeOperation = true;
            try
            {
                if (decompressIndexBundleOperation == null)
                {
                    throw new NullReferenceException("IBundleHandler.Decompress passed to callback handler is null");
                }
                
                this._frozenProgress = this.GetProgress();

                if (this._isCancelled == true)
                {
                    Helper.RaiseException(ref this._exception, new AsyncOperationCancelledException());
                }
                else
                {
                    if (decompressIndexBundleOperation.exception == null)
                    {
                        // Its result arrives in OnPackHandlerLoadIndexBundleFinished and is
                        // reported through this same factory and pack name.
                        this._loadIndexOperation = new PackHandlerLoadIndexBundle(this._packName, this._bundleHandlerFactory, this.OnPackHandlerLoadIndexBundleFinished);
                        finalizeOperation = false;
                    }
                    
                    Helper.RaiseException(ref this._exception, decompressIndexBundleOperation.exception);
                }
                
                this._decompressIndexBundleOperation = null;
            }
            catch (Exception exc)
            {
                Helper.RaiseException(ref this._exception, exc);
            }
            finally
            {
                if (finalizeOperation == true)
                {
                    this.FinalizeOperation();
                }
            }
        }
        
        /// <summary>
        /// Completion of stage two. It validates the Index and starts one decompress per listed
        /// bundle. An index with zero bundles skips the loop, so the flag stays true and the run
        /// finishes with no exception.
        /// </summary>
        private void OnPackHandlerLoadIndexBundleFinished(IAsyncFunc<IProgress, Index> loadIndexOperation)
        {
            var finalizeOperation = true;
            try
            {
                if (loadIndexOperation == null)
                {
                    throw new NullReferenceException("PackHandlerLoadIndexBundle passed to callback handler is null");
                }
                
                this._frozenProgress = this.GetProgress();

                if (this._isCancelled == true)
                {
                    Helper.RaiseException(ref this._exception, new AsyncOperationCancelledException());
                }
                else
                {
                    if (loadIndexOperation.exception == null)
                    {
                        if (loadIndexOperation.result != null)
                        {
                            var index = loadIndexOperation.result;

                            if (index.m_assetBundles == null)
                            {
                                throw new NullReferenceException("Index.AssetBundles[] is null");
                            }

                            // Initial countdown equals the listed bundle count; both failed starts
                            // and finished operations decrement it.
                            this._assetBundlesLeft = index.m_assetBundles.Count;

                            this._decompressBundleOperations = new List<IAsyncAction<IProgress>>(this._assetBundlesLeft);
                            this._innerExceptions = new List<Exception>(this._assetBundlesLeft);

                            if (this._assetBundlesLeft > 0)
                            {
                                for (var i = 0; i < index.m_assetBundles.Count; i++)
                                {
                                    // Each bundle is started in its own try, so one bad entry does
                                    // not stop the others; its failure is counted and collected
                                    // instead.
                                    try
                                    {
                                        var assetBundle = index.m_assetBundles[i];

                                        if (assetBundle == null)
                                        {
                                            throw new NullReferenceException("Index.AssetBundle is null");
                                        }

                                        if (assetBundle.m_urls == null)
                                        {
                                            throw new NullReferenceException("Index.AssetBundle.m_urls is null");
                                        }

                                        if (assetBundle.m_urls.Length < 1)
                                        {
                                            throw new NotSupportedException("Index.AssetBundle.m_urls.Length < 1");
                                        }

                                        // Only the first URL is used to derive the handler name,
                                        // e.g. "./bundles/foo.unity3d" loses its leading '.' and
                                        // '/' characters to become "bundles/foo.unity3d", and then
                                        // "foo".
                                        var downloadUrl = assetBundle.m_urls[0];

                                        var assetBundleName = System.IO.Path.GetFileNameWithoutExtension(
                                            downloadUrl.TrimStart(new char[] { '.', '/' }));

                                        var bundleHandler = this._bundleHandlerFactory.Invoke(assetBundleName);
                                        
                                        if (bundleHandler == null)
                                        {
                                            throw new NullReferenceException("IBundleHandler from factory is null");
                                        }
                                        
                                        var decompressAssetBundleOperation = bundleHandler.Decompress(
                                            this.OnAssetBundleHandlerDecompressFinished);
                                        
                                        if (decompressAssetBundleOperation == null)
                                        {
                                            throw new NullReferenceException("IBundleHandler.Decompress is null");
                                        }
                                        
                                        // Skips an operation that is already listed, as happens
                                        // when its completion callback has already added it.
                                        if (this._decompressBundleOperations != null && 
                                            !this._decompressBundleOperations.Contains(decompressAssetBundleOperation))
                                        {
                                            this._decompressBundleOperations.Add(decompressAssetBundleOperation);
                                        }
                                        
                                        // One successful start is enough to keep the run alive;
                                        // the counter and the completion callbacks then decide
                                        // when it ends.
                                        finalizeOperation = false;
                                    }
                                    catch (Exception excIter)
                                    {
                                        // If every start fails, e.g. three bundles counting 3, 2,
                                        // 1, 0, the counter reaches zero here and the run
                                        // finalizes with the aggregated failures. If any start
                                        // succeeded, that operation's callback brings the counter
                                        // to zero later.
                                        this._assetBundlesLeft--;
                                        
                                        if (this._assetBundlesLeft == 0)
                                        {
                                            finalizeOperation = true;
                                        }
                                        
                                        this._innerExceptions.Add(excIter);
                                    }
                                }

                                if (finalizeOperation == true)
                                {
                                    Helper.AggregateException(ref this._exception, this._innerExceptions);
                                }
                            }
                        }
                        else
                        {
                            // A load that reports neither a result nor an exception is treated as
                            // a failure, and the flag left true finalizes the run.
                            Helper.RaiseException(ref this._exception,
                                new NotSupportedException("PackHandlerLoadIndexBundle both result and exception is null")
                            );
                        }
                    }
                    
                    // Records the load failure, if any; on failure the flag was never cleared, so
                    // the run finalizes.
                    Helper.RaiseException(ref this._exception, loadIndexOperation.exception);
                }

                this._loadIndexOperation = null;
            }
            catch (Exception exc)
            {
                Helper.RaiseException(ref this._exception, exc);
            }
            finally
            {
                if (finalizeOperation == true)
                {
                    this.FinalizeOperation();
                }
            }
        }

        /// <summary>
        /// Runs once per started bundle operation. Bookkeeping errors go into the inner list
        /// instead of escaping, so the countdown still advances and the last callback still
        /// triggers the final check.
        /// </summary>
        private void OnAssetBundleHandlerDecompressFinished(IAsyncAction<IProgress> decompressBundleOperation)
        {
            try
            {
                try
                {
                    if (decompressBundleOperation == null)
                    {
                        throw new NullReferenceException("IBundleHandler.Decompress passed to callback is null");
                    }
                        
                    // Adds the operation if the start loop has not listed it yet.
                    if (this._decompressBundleOperations.Contains(decompressBundleOperation) == false)
                    {
                        this._decompressBundleOperations.Add(decompressBundleOperation);
                    }
                
                    this._frozenProgress = this.GetProgress();
                }
                catch (Exception exc)
                {
                    this._innerExceptions.Add(exc);
                }

                // A callback arriving after finalization finds the lists null; the resulting
                // exceptions are swallowed by the outer catch below.
                this._assetBundlesLeft--;

                if (this._assetBundlesLeft == 0)
                {
                    this.OnEveryAssetBundleHandlerDecompressFinished();
                }
            }
            catch (Exception)
            {
                //Empty
            }
        }
        
        /// <summary>
        /// Final check, reached when the countdown hits zero. Cancellation takes precedence over
        /// per-bundle results, and the finally block finalizes on every path, including the early
        /// return.
        /// </summary>
        private void OnEveryAssetBundleHandlerDecompressFinished()
        {
            try
            {
                if (this._isCancelled == true)
                {
                    Helper.RaiseException(ref this._exception, new AsyncOperationCancelledException());
                    return;
                }

                // Failures already collected during start or bookkeeping count as failure even if
                // every listed operation succeeded.
                var success = this._innerExceptions.Count == 0;

                // Adds each listed operation's own exception, so the aggregate covers both start
                // failures and decompression failures.
                for (var i = 0; i < this._decompressBundleOperations.Count; i++)
                {
                    if (this._decompressBundleOperations[i] != null)
                    {
                        if (this._decompressBundleOperations[i].exception == null)
                        {
                        }
                        else
                        {
                            success = false;
                            this._innerExceptions.Add(this._decompressBundleOperations[i].exception);
                        }
                    }
                    else
                    {
                        success = false;
                        this._innerExceptions.Add(new NullReferenceException("this._decompressBundleOperations[" + i + "] is null"));
                    }
                }

                if (success == false)
                {
                    Helper.AggregateException(ref this._exception, this._innerExceptions);
                }
            }
            catch (Exception exc)
            {
                Helper.RaiseException(ref this._exception, exc);
            }
            finally
            {
                this.FinalizeOperation();
            }
        }

        /// <summary>
        /// Runs its body only once. The exception recorded so far is kept, while references to the
        /// children and the bundle list are dropped, so the enumerator and Cancel find nothing more
        /// to do.
        /// </summary>
        private void FinalizeOperation()
        {
            if (this._isFinished == false)
            {
                try
                {
                    //Called first in case of exceptions warning in callback
                    this._isFinished = true;

                    this._packName = null;
                    this._bundleHandlerFactory = null;

                    //Clearing resources
                    this._decompressIndexBundleOperation = null;
                    this._loadIndexOperation = null;
                    this._decompressBundleOperations = null;
                    this._innerExceptions = null;
                }
                catch (Exception exc)
                {
                    Helper.RaiseException(ref this._exception, exc);
                }

                try
                {
                    if (this._onFinished != null)
                    {
                        // Exceptions thrown by the callbacks are swallowed below, so a failing
                        // listener cannot change the result already recorded; clearing the
                        // delegate afterwards releases the listeners.
                        Helper.IterateOverInvocationList(this._onFinished, (IAsyncAction<IProgress>)this);

                        this._onFinished = null;
                    }
                }
                catch (Exception)
                {
                    //Empty
                }
            }
        }
    }
}
