/*
 * Loads an asset bundle pack in two stages: a PackHandlerLoadIndexBundle reads the pack's index,
 * then one IBundleHandler per index entry loads its bundle. Once every bundle has reported back,
 * the bundles are mapped by normalized asset filename into an IPack built by the pack factory.
 * Control moves through callbacks. The constructor starts the index load, the index callback
 * starts the bundle loads, and each bundle callback counts down _assetBundlesLeft until the last
 * one builds or rejects the pack. Errors from any stage are collected into _exception rather than
 * thrown, and FinalizeOperation acts once to mark completion, drop intermediate state and notify
 * _onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
    /// <summary>
    /// Both interfaces are implemented explicitly, so callers reach Cancel, progress, result and
    /// the enumerator only through an IAsyncOperation or IAsyncFunc reference.
    /// </summary>
    public sealed class PackHandlerLoadPack : IAsyncOperation, IAsyncFunc<IProgress, IPack>
    {
        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.AssetBundles.Handlers.PackHandler.Load");
            }
        }
        
        private string _packName;
        private Func<IDictionary<string, IBundle>, IPack> _packFactory;
        private Func<string, IBundleHandler> _bundleHandlerFactory;
        private Action<IAsyncFunc<IProgress, IPack>> _onFinished;
        
        private IAsyncFunc<IProgress, Index> _loadIndexOperation;
        /// <summary>
        /// Count of bundles still expected to report. It starts at the index entry count and drops
        /// once for each entry that fails to start and once for each bundle callback; reaching zero
        /// runs the final step. Example: with 3 entries where one fails to start, the two callbacks
        /// bring it to 0.
        /// </summary>
        private int _assetBundlesLeft;
        /// <summary>
        /// Snapshot of the index entries, kept so the final step can read each entry's asset list;
        /// entry i is paired with _loadBundleOperations[i] by position.
        /// </summary>
        private Index.AssetBundle[] _assetBundleDesc;
        /// <summary>
        /// Bundle load operations in the order they were added, either when Load returns or when
        /// its callback arrives first. Entries are never removed, and the list is null before the
        /// index loads and after finishing.
        /// </summary>
        private IList<IAsyncFunc<IProgress, IBundle>> _loadBundleOperations;
        /// <summary>
        /// Errors from entries that failed to start or whose callback or result was bad; they are
        /// aggregated into _exception whenever the pack is not built.
        /// </summary>
        private IList<Exception> _innerExceptions;
        
        /// <summary>
        /// Last computed progress. GetProgress returns it once the bundle list is gone, so progress
        /// read after finishing keeps its last value.
        /// </summary>
        private IProgress _frozenProgress;
        
        private bool _isCancelled;
        private bool _isFinished;
        
        private Exception _exception;
        private IPack _pack;

        /// <summary>
        /// Uses a factory that wraps the filename-to-bundle dictionary in a Pack.
        /// </summary>
        public PackHandlerLoadPack(string packName, Func<string, IBundleHandler> bundleHandlerFactory, Action<IAsyncFunc<IProgress, IPack>> onFinished)
            :this(packName, dict => new Pack(dict), bundleHandlerFactory, onFinished)
        {
        }

        /// <summary>
        /// Null pack names and null bundle handler factories are rejected before any work starts;
        /// the index load is then started from within the constructor through
        /// OnConstructorFinished.
        /// </summary>
        public PackHandlerLoadPack(string packName, Func<IDictionary<string, IBundle>, IPack> packFactory, Func<string, IBundleHandler> bundleHandlerFactory, Action<IAsyncFunc<IProgress, IPack>> onFinished)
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
            this._packFactory = packFactory;
            
            OnConstructorFinished();
        }

        #region IAsyncOperation members
        /// <summary>
        /// Acts only once and only while unfinished. Child operations then report through their own
        /// callbacks, which see _isCancelled and either end this operation with a cancellation
        /// exception (index stage) or unload the loaded bundles (final bundle step).
        /// </summary>
        void IAsyncOperation.Cancel()
        {
            Logger.I.Debug(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString("Cancel called"));
            
            if (this._isFinished == false &&
                this._isCancelled == false)
            {
                this._isCancelled = true;
                
                if (this._loadIndexOperation != null)
                {
                    this._loadIndexOperation.Cancel();
                }
                
                if (this._loadBundleOperations != null)
                {
                    foreach (var operation in this._loadBundleOperations)
                    {
                        if (operation != null)
                        {
                            operation.Cancel();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each pass steps through the index operation and then through every bundle operation, and
        /// repeats until FinalizeOperation sets _isFinished.
        /// </summary>
        IEnumerator IAsyncOperation.GetEnumerator()
        {
            while (this._isFinished == false)
            {
                bool wasYield = false;
                
                foreach (var step in this._loadIndexOperation.GetTestableEnumerable())
                {
                    yield return step;
                    wasYield = true;
                }
                
                if (this._loadBundleOperations != null)
                {
                    foreach (var loadBundleOperation in this._loadBundleOperations)
                    {
                        if (loadBundleOperation != null)
                        {
                            foreach (var step in loadBundleOperation.GetTestableEnumerable())
                            {
                                yield return step;
                                wasYield = true;
                            }
                        }
                    }
                }
                
                // Without this yield, a pass with nothing to step would loop again at once and
                // never hand control back to the caller.
                if (wasYield == false)
                {
                    yield return null;
                }
            }
        }
        
        bool IAsyncOperation.isFinished
        {
            get
            {
                return this._isFinished;
            }
        }
        
        Exception IAsyncOperation.exception
        {
            get
            {
                return this._exception;
            }
        }
        #endregion
        
        #region IAsyncFunc<IPack> members
        /// <summary>
        /// Each read also refreshes _frozenProgress, so the last value read while running is what
        /// GetProgress falls back to after finishing.
        /// </summary>
        IProgress IAsyncFunc<IProgress, IPack>.progress
        {
            get
            {
                return this._frozenProgress = this.GetProgress();
            }
        }
        
        IPack IAsyncFunc<IProgress, IPack>.result
        {
            get
            {
                return this._pack;
            }
        }
        #endregion

        public override string ToString()
        {
            return ((IAsyncFunc<IProgress, IPack>)this).DumpToString(new Dictionary<string, object> {{"packName", this._packName}});
        }
        
        /// <summary>
        /// Progress is the mean over the bundle list, dividing by the full count so null operations
        /// or null progress objects count as 0. Example: operations at 0.5, 1 and one with no
        /// progress give (0.5+1+0)/3 = 0.5. Before the index loads and after finishing the list is
        /// null, so the frozen value, or 0, is returned.
        /// </summary>
        private IProgress GetProgress()
        {
            if (this._loadBundleOperations != null)
            {
                float? result = 0;
                foreach (var loadBundleOperation in this._loadBundleOperations)
                {
                    if (loadBundleOperation != null &&
                        loadBundleOperation.progress != null)
                    {
                        result += loadBundleOperation.progress.progress;
                    }
                }
                return new PresetProgress(result/this._loadBundleOperations.Count);
            }
            else if (this._frozenProgress != null)
            {
                return this._frozenProgress;
            }
            else
            {
                return new PresetProgress(0);
            }
        }

        private void OnConstructorFinished()
        {
            Logger.I.Info(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString());
            // isLastLine stays true only if something before its reset throws. In that case no
            // callback will ever finish the operation, so the finally block finalizes it at once;
            // otherwise the index callback drives completion.
            bool isLastLine = true;
            try
            {
                // First freeze our progress
                this._frozenProgress = this.GetProgress();
                
                // Now you can tell him about that
                this._loadIndexOperation = new PackHandlerLoadIndexBundle(this._packName, this._bundleHandlerFactory, OnPackHandlerLoadIndexBundleFinished);
                
                // Finally track that the last error was in the same stack trace and not in callbacks
                isLastLine = false;
            }
            catch (Exception e)
            {
                Helper.RaiseException(ref this._exception, e);
                Logger.I.Debug(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString("In constructor got exception"));
            }
            finally
            {
                // If exception came now such code could be not finished
                if (isLastLine == true)
                {
                    this.FinalizeOperation();
                }
            }
        }

        // Called in mainthread
        private void OnPackHandlerLoadIndexBundleFinished(IAsyncFunc<IProgress, Index> loadIndexOperation)
        {
            Logger.I.Info(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString());
            bool isLastLine = true;
            try
            {
                // This throw, like the other checks in this callback, is caught below and ends the
                // operation with that error.
                if (loadIndexOperation == null)
                {
                    throw new NullReferenceException("PackHandlerLoadIndexBundle passed to callback handler is null");
                }

                // Update our progress
                this._frozenProgress = this.GetProgress();

                // After load index finished user can cancel main operation
                if (this._isCancelled == false)
                {
                    // To see results we should load everything that index contains
                    if (loadIndexOperation.exception == null)
                    {
                        if (loadIndexOperation.result != null)
                        {
                            var index = loadIndexOperation.result;
                            if (index.m_assetBundles == null)
                            {
                                throw new NullReferenceException("Index.AssetBundles[] is null");
                            }

                            // The countdown and both lists are set up before any Load call,
                            // because OnAssetBundleHandlerLoadFinished may run inside Load and
                            // uses them.
                            this._assetBundlesLeft = index.m_assetBundles.Count;
                            this._assetBundleDesc = index.m_assetBundles.ToArray();
                            this._loadBundleOperations = new List<IAsyncFunc<IProgress, IBundle>>(this._assetBundlesLeft);
                            this._innerExceptions = new List<Exception>(this._assetBundlesLeft);
                            // With zero entries no bundle callback will ever arrive, so an empty
                            // pack is built here and isLastLine, still true, finalizes the
                            // operation below.
                            if (this._assetBundlesLeft > 0)
                            {
                                // Each entry is started inside its own try, so one bad entry does
                                // not stop the rest. A successful start clears isLastLine because
                                // a bundle callback will now finish the operation.
                                for (int i = 0; i < index.m_assetBundles.Count; ++i)
                                {
                                    try
                                    {
                                        var assetBundles = index.m_assetBundles[i];
                                        if (assetBundles == null)
                                        {
                                            throw new NullReferenceException("Index.AssetBundle is null");
                                        }
                                        
                                        if (assetBundles.m_urls == null)
                                        {
                                            throw new NullReferenceException("Index.AssetBundle.m_urls is null");
                                        }

                                        if (assetBundles.m_urls.Length < 1)
                                        {
                                            throw new NotSupportedException("Index.AssetBundle.m_urls.Length < 1");
                                        }

                                        // The handler name comes from the first URL with leading
                                        // '.' and '/' characters trimmed and the extension
                                        // dropped, e.g. "./bundles/ui.unity3d" becomes "ui".
                                        var packShortNodeName = Path.GetFileNameWithoutExtension(assetBundles.m_urls[0].TrimStart('.', '/'));

                                        var bundleHandler = this._bundleHandlerFactory(packShortNodeName);
                                        if (bundleHandler == null)
                                        {
                                            throw new NullReferenceException("IBundleHandler from factory is null");
                                        }
                                        
                                        // If the callback already ran inside Load, it has added
                                        // the operation itself, hence the Contains check below. If
                                        // that was the last bundle, FinalizeOperation has already
                                        // set the list to null, hence the null check.
                                        var loadBundleOperation = bundleHandler.Load(OnAssetBundleHandlerLoadFinished);
                                        if (loadBundleOperation == null)
                                        {
                                            throw new NullReferenceException("IBundleHandler.Load is null");
                                        }

                                        // Maybe OnAssetBundleHandlerLoadFinished was faster then returned value
                                        if (this._loadBundleOperations != null &&
                                            this._loadBundleOperations.Contains(loadBundleOperation) == false)
                                        {
                                            this._loadBundleOperations.Add(loadBundleOperation);
                                        }
                                        
                                        isLastLine = false;
                                    }
                                    catch (Exception e)
                                    {
                                        // An entry that failed to start will never call back, so
                                        // it is counted down here. If the count reaches zero, no
                                        // callback remains to finish the operation, so isLastLine
                                        // is set back to true and the errors are aggregated below
                                        // before finalizing.
                                        this._assetBundlesLeft--;
                                        if (this._assetBundlesLeft == 0)
                                        {
                                            isLastLine = true;
                                        }
                                        
                                        this._innerExceptions.Add(e);
                                    }
                                }
                                
                                if (isLastLine == true)
                                {
                                    Helper.AggregateException(ref this._exception, this._innerExceptions);
                                }
                            }
                            else
                            {
                                // There is no assets at all
                                this._pack = this._packFactory(new Dictionary<string, IBundle>());
                            }
                            Logger.I.Debug(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString("Will wait for AssetBundleHandler.Load operation to finish"));
                        }
                        else
                        {
                            // An index operation that reports neither a result nor an exception is
                            // treated as failed.
                            var ex = new NotSupportedException("PackHandlerLoadIndexBundle both result and exception is null");
                            Helper.RaiseException(ref this._exception, ex);
                        }
                    }
                    
                    // Hands the index operation's own exception to Helper.RaiseException; when the
                    // index failed, no bundle was started, and that error becomes this operation's
                    // outcome.
                    Helper.RaiseException(ref this._exception, loadIndexOperation.exception);
                }
                else
                {
                    var ex = new AsyncOperationCancelledException();
                    Helper.RaiseException(ref this._exception, ex);
                }
                
                // No matter what we are don't need it anymore
                this._loadIndexOperation = null;
            }
            catch (Exception e)
            {
                // Errors thrown anywhere in this callback are recorded here, and the finally block
                // finalizes whenever isLastLine is still true.
                Helper.RaiseException(ref this._exception, e);
                Logger.I.Debug(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString("In callback got exception"));
            }
            finally
            {
                // If exception came now such code could be not finished
                if (isLastLine == true)
                {
                    this.FinalizeOperation();
                }
            }
        }

        // Called in mainthread
        private void OnAssetBundleHandlerLoadFinished(IAsyncFunc<IProgress, IBundle> loadBundleOperation)
        {
            // Runs once per started bundle, possibly from inside IBundleHandler.Load before Load
            // returns. Problems with the argument go to _innerExceptions instead of ending the
            // operation. The countdown drops regardless, so the final step still runs once every
            // bundle has reported. The outer catch discards anything thrown while counting down or
            // in the final step.
            Logger.I.Info(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString());
            try
            {
                try
                {
                    if (loadBundleOperation == null)
                    {
                        throw new NullReferenceException("IBundleHandler.Load passed to callback is null");
                    }
                    
                    // Here we check that IBundleHandler is not Idle (in other words he should be running async commands for sure)
                    if (this._loadBundleOperations.Contains(loadBundleOperation) == false)
                    {
                        // Adds an operation whose callback arrived before Load returned, so the
                        // list is complete for the final step.
                        this._loadBundleOperations.Add(loadBundleOperation);
                    }

                    // Update our progress
                    this._frozenProgress = this.GetProgress();
                }
                catch (Exception e)
                {
                    this._innerExceptions.Add(e);
                }

                this._assetBundlesLeft--;
                if (this._assetBundlesLeft == 0)
                {
                    this.OnEveryAssetBundleHandlerLoadFinished();
                }
            }
            catch (Exception)
            {
                // Can't do anything
            }
        }

        /// <summary>
        /// Runs when the countdown reaches zero and finalizes in every case. On cancellation, on
        /// any recorded error, or on an unexpected exception, each bundle that did load is unloaded
        /// with Unload(true).
        /// </summary>
        private void OnEveryAssetBundleHandlerLoadFinished()
        {
            Logger.I.Info(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString());
            try
            {
                // Check that user cancelled main operation (we need to unload all opened asset bundles)
                if (this._isCancelled == true)
                {
                    // Release every reference to AssetBundles that have to be unloaded
                    foreach (var bundleOperation in this._loadBundleOperations)
                    {
                        if (bundleOperation != null)
                        {
                            if (bundleOperation.result != null)
                            {
                                bundleOperation.result.Unload(true);
                            }
                        }
                    }

                    // That is how IAsyncOperation are interacts with user
                    var ex = new AsyncOperationCancelledException();
                    Helper.RaiseException(ref this._exception, ex);
                }
                else
                {
                    // Bundles are matched to index entries by position. A count mismatch throws
                    // here, and the catch below then unloads the bundles and records the error.
                    if (this._assetBundleDesc.Length != this._loadBundleOperations.Count)
                    {
                        // Maybe cancel was called in excectly same time (init callback may not been called)
                        throw new NotSupportedException("Both arrays should have the same length");
                    }
                    
                    // good starts false if any entry already failed. Each operation that is
                    // missing, carries an exception, or has neither exception nor result adds an
                    // error and clears it.
                    bool good = this._innerExceptions.Count == 0;
                    for (int i = 0; i < this._loadBundleOperations.Count; ++i)
                    {
                        if (this._loadBundleOperations[i] != null)
                        {
                            if (this._loadBundleOperations[i].exception == null)
                            {
                                if (this._loadBundleOperations[i].result == null)
                                {
                                    good = false;

                                    var ex = new NotSupportedException("IBundleHandler.Load both result and exception is null");

                                    this._innerExceptions.Add(ex);
                                }
                            }
                            else
                            {
                                good = false;

                                this._innerExceptions.Add(this._loadBundleOperations[i].exception);
                            }
                        }
                        else
                        {
                            good = false;

                            var ex = new NullReferenceException("this._loadBundleOperations[" + i + "] is null");

                            this._innerExceptions.Add(ex);
                        }
                    }
                    
                    if (good == true)
                    {
                        // Every asset filename listed under entry i maps to the bundle of
                        // operation i.
                        var assetBundlesDict = new Dictionary<string, IBundle>();
                        for (int i = 0; i < this._assetBundleDesc.Length; ++i)
                        {
                            if (this._assetBundleDesc[i] == null)
                            {
                                throw new NullReferenceException("Index.AssetBundle is null");
                            }
                            
                            if (this._loadBundleOperations[i].result == null)
                            {
                                throw new NullReferenceException("IBundle is null");
                            }

                            if (this._assetBundleDesc[i].m_assets == null)
                            {
                                throw new NullReferenceException("Index.AssetBundle.Assets[] is null");
                            }
                            
                            foreach (var assets in this._assetBundleDesc[i].m_assets)
                            {
                                if (assets == null)
                                {
                                    throw new NullReferenceException("Index.AssetBundle.Asset is null");
                                }
                                
                                if (assets.m_filename == null)
                                {
                                    throw new NullReferenceException("Index.AssetBundle.Asset.Filename is null");
                                }

                                // Keys use forward slashes and lower case, e.g.
                                // "Textures\Hero.PNG" becomes "textures/hero.png". When two assets
                                // normalize to the same key, the bundle seen first keeps it.
                                var normalizedFilename = assets.m_filename.Replace('\\', '/').ToLower();
                                if (assetBundlesDict.ContainsKey(normalizedFilename) == false)
                                {
                                    assetBundlesDict.Add(normalizedFilename, this._loadBundleOperations[i].result);
                                }
                            }
                        }
                        
                        this._pack = this._packFactory(assetBundlesDict);
                    }
                    else
                    {
                        // Unloads each bundle that did load, then aggregates all collected errors
                        // into _exception.
                        foreach (var bundleOperation in this._loadBundleOperations)
                        {
                            if (bundleOperation != null)
                            {
                                if (bundleOperation.result != null)
                                {
                                    bundleOperation.result.Unload(true);
                                }
                            }
                        }

                        Helper.AggregateException(ref this._exception, this._innerExceptions);
                    }
                }
            }
            catch (Exception e)
            {
                // Release every reference to AssetBundles that have to be unloaded
                foreach (var bundleOperation in this._loadBundleOperations)
                {
                    if (bundleOperation != null)
                    {
                        if (bundleOperation.result != null)
                        {
                            bundleOperation.result.Unload(true);
                        }
                    }
                }
                
                // Save last error that was unexpected
                Helper.RaiseException(ref this._exception, e);
                Logger.I.Debug(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString("In callback got exception"));
            }
            finally
            {
                // Runs even after an exception, so the countdown reaching zero always finishes
                // this operation.
                this.FinalizeOperation();
            }
        }
        
        /// <summary>
        /// The _isFinished guard makes it act once, whichever path reaches it first. It marks
        /// completion, releases intermediate references and then invokes _onFinished, releasing it
        /// too; the pack, pack factory and exception are kept so the outcome stays readable.
        /// Exceptions thrown by the completion callback are swallowed.
        /// </summary>
        private void FinalizeOperation()
        {
            if (this._isFinished == false)
            {
                try
                {
                    // Mark that operation are Finished
                    this._isFinished = true;
                    
                    // Release intermediate references
                    this._packName = null;
                    this._bundleHandlerFactory = null;
                    this._loadIndexOperation = null;
                    this._assetBundleDesc = null;
                    this._loadBundleOperations = null;
                    this._innerExceptions = null;
                }
                catch (Exception e)
                {
                    Helper.RaiseException(ref this._exception, e);
                    Logger.I.Debug(() => ((IAsyncFunc<IProgress, IPack>)this).DumpToString("In FiniliseOperation got exception"));
                }
                
                try
                {
                    // Release on finished and call it
                    if (this._onFinished != null)
                    {
                        this._onFinished.IterateOverInvocationList<IAsyncFunc<IProgress, IPack>>(this);
                        this._onFinished = null;
                    }
                }
                catch (Exception)
                {
                    // Ignore
                }
            }
        }
    }
}
