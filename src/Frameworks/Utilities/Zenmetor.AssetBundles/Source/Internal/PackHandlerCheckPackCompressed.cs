/*
 * Works out whether an asset bundle pack is ready, compressed, absent or unknown, and its total
 * size, as a chain of asynchronous steps that each start the next from their completion callback.
 * The constructor asks the factory for the pack's index bundle handler and checks that bundle. If
 * the index bundle is compressed or ready it is decompressed, then loaded through
 * PackHandlerLoadIndexBundle, and a check is started for each bundle the index lists. A shared
 * counter of outstanding bundle checks starts the final merge of their states when it reaches
 * zero. Each step keeps its running operation in a field so Cancel and the enumerator can reach
 * it, and clears the field when it completes; errors are stored in m_exception and the chain ends
 * in FinalizeOperation, which runs onFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Path = System.IO.Path;

namespace Zenmetor.AssetBundles.Internal
{
/// <summary>
/// The outcome is exposed only through explicit interface members; isFinished, exception and result
/// keep the values the callbacks left after FinalizeOperation has run.
/// </summary>
public sealed class PackHandlerCheckPackCompressed : IAsyncOperation, IAsyncFunc<IPackCheckResult>
{
    // input
    private string m_packName;
    /// <summary>
    /// Used twice: with the pack name for the index bundle, and with a name taken from each listed
    /// bundle's first URL.
    /// </summary>
    private Func<string, IBundleHandler> m_bundleHandlerFactory;
    private Action<IAsyncFunc<IPackCheckResult>> m_onFinished;

    // intermediate

    private IBundleHandler m_indexBundleHandler;
    private IAsyncFunc<IBundleCheckResult> m_checkIndexBundleOperation;
    private IAsyncAction<IProgress> m_decompressIndexBundleOperation;
    private IAsyncFunc<IProgress, Index> m_loadIndexOperation;
    /// <summary>
    /// Number of bundle checks not yet accounted for: set to the index's bundle count, decremented
    /// once per setup failure and once per completion callback; reaching zero ends the bundle
    /// phase.
    /// </summary>
    private int m_assetBundlesLeft;
    /// <summary>
    /// Each started bundle check appears once here, since both places that add to it test Contains
    /// first.
    /// </summary>
    private IList<IAsyncFunc<IBundleCheckResult>> m_checkBundleOperations;
    /// <summary>
    /// Per-bundle errors are collected here and combined by Helper.AggregateException instead of
    /// ending the operation at the first one.
    /// </summary>
    private IList<Exception> m_innerExceptions;

    // output
    private bool m_isCancelled = false;
    private bool m_isFinished = false;
    private Exception m_exception = null;
    private IPackCheckResult m_packCheckResult = null;

    /// <summary>
    /// The work starts inside the constructor, so the factory is called before it returns, and
    /// onFinished (which may be null) already runs before it returns if that first step fails.
    /// </summary>
    public PackHandlerCheckPackCompressed(string packName, Func<string, IBundleHandler> bundleHandlerFactory,
        Action<IAsyncFunc<IPackCheckResult>> onFinished)
    {
        // validate

        if (packName == null)
        {
            throw new ArgumentNullException("Asset bundle pack name is null");
        }

        if (bundleHandlerFactory == null)
        {
            throw new ArgumentNullException("IBundleHandler factory is null");
        }

        // save

        m_packName = packName;
        m_bundleHandlerFactory = bundleHandlerFactory;
        m_onFinished = onFinished;

        // postprocess

        OnConstructorFinished();
    }

    /// <summary>
    /// Only sets the flag and forwards Cancel to whichever step operations are still stored; the
    /// pending step's callback then records AsyncOperationCancelledException and finishes. Calls
    /// after finishing or repeated calls do nothing.
    /// </summary>
    void IAsyncOperation.Cancel()
    {
        if (!m_isFinished && !m_isCancelled)
        {
            m_isCancelled = true;

            if (m_checkIndexBundleOperation != null)
            {
                m_checkIndexBundleOperation.Cancel();
            }

            if (m_decompressIndexBundleOperation != null)
            {
                m_decompressIndexBundleOperation.Cancel();
            }

            if (m_loadIndexOperation != null)
            {
                m_loadIndexOperation.Cancel();
            }

            if (m_checkBundleOperations != null)
            {
                foreach (var checkBundleOperation in m_checkBundleOperations)
                {
                    if (checkBundleOperation != null)
                    {
                        checkBundleOperation.Cancel();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each pass replays the enumerators of the steps stored at that moment, so a waiting caller
    /// follows whichever step is active; if nothing yielded, a single null is yielded so the outer
    /// loop never runs without yielding. It ends only once m_isFinished is set.
    /// </summary>
    IEnumerator IAsyncOperation.GetEnumerator()
    {
        while (!m_isFinished)
        {
            var wasYield = false;

            foreach (var result in Helper.GetTestableEnumerable(m_checkIndexBundleOperation))
            {
                yield return result;
                wasYield = true;
            }

            foreach (var result in Helper.GetTestableEnumerable(m_decompressIndexBundleOperation))
            {
                yield return result;
                wasYield = true;
            }

            foreach (var result in Helper.GetTestableEnumerable(m_loadIndexOperation))
            {
                yield return result;
                wasYield = true;
            }

            if (m_checkBundleOperations != null)
            {
                foreach (var checkBundleOperation in m_checkBundleOperations)
                {
                    if (checkBundleOperation != null)
                    {
                        foreach (var result in Helper.GetTestableEnumerable(checkBundleOperation))
                        {
                            yield return result;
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
        get
        {
            return m_isFinished;
        }
    }

    Exception IAsyncOperation.exception
    {
        get
        {
            return m_exception;
        }
    }

    IPackCheckResult IAsyncFunc<IPackCheckResult>.result
    {
        get
        {
            return m_packCheckResult;
        }
    }

    public override string ToString()
    {
        return this.DumpToString(new Dictionary<string, object>
        {
            {
                "packName",
                this.m_packName
            }
        });
    }

    // helpers

    private void OnConstructorFinished()
    {
        var finalizeOperation = true;
        try
        {
            // The index bundle's handler is requested by the pack name itself; a null handler is
            // turned into an exception that ends the operation.
            m_indexBundleHandler = m_bundleHandlerFactory(m_packName);
            if (m_indexBundleHandler == null)
            {
                throw new NullReferenceException("IBundleHandler from factory is null");
            }

            m_checkIndexBundleOperation =
                m_indexBundleHandler.CheckCompressed(OnIndexBundleHandlerCheckCompressedFinished);
            if (m_checkIndexBundleOperation == null)
            {
                throw new NullReferenceException("IBundleHandler.CheckCompressed is null");
            }

            // success

            finalizeOperation = false;
        }
        catch (Exception ex)
        {
            // Any setup failure is recorded here, and since finalizeOperation is still true the
            // finally block ends the operation at once.
            Helper.RaiseException(ref m_exception, ex);
        }
        finally
        {
            if (finalizeOperation)
            {
                FinalizeOperation();
            }
        }
    }

    /// <summary>
    /// Maps the index bundle's state: Unknown or Absent ends the pack check with that state and no
    /// size, while Compressed and Ready both go on to Decompress.
    /// </summary>
    private void OnIndexBundleHandlerCheckCompressedFinished(IAsyncFunc<IBundleCheckResult> checkIndexBundleOperation)
    {
        var finalizeOperation = true;
        try
        {
            if (checkIndexBundleOperation == null)
            {
                throw new NullReferenceException("IBundleHandler.CheckCompressed passed to callback handler is null");
            }

            // The cancellation test comes after the null test; the early return leaves
            // finalizeOperation true, so the finally block still finishes the operation.
            if (m_isCancelled)
            {
                Helper.RaiseException(ref m_exception, new AsyncOperationCancelledException());
                return;
            }

            if (checkIndexBundleOperation.exception == null)
            {
                if (checkIndexBundleOperation.result != null)
                {
                    switch (checkIndexBundleOperation.result.bundleState)
                    {
                    case BundleState.Unknown:
                        {
                            m_packCheckResult = new PackCheckResult(PackState.Unknown, null);
                        }
                        break;
                    case BundleState.Absent:
                        {
                            m_packCheckResult = new PackCheckResult(PackState.Absent, null);
                        }
                        break;
                    case BundleState.Compressed:
                    case BundleState.Ready:
                        {
                            m_decompressIndexBundleOperation =
                                m_indexBundleHandler.Decompress(OnIndexBundleHandlerDecompressFinished);
                            if (m_decompressIndexBundleOperation == null)
                            {
                                throw new NullReferenceException("IBundleHandler.Decompress is null");
                            }

                            // success

                            finalizeOperation = false;
                        }
                        break;
                    default:
                        {
                            // An unexpected state records an error and leaves finalizeOperation
                            // true, so no result is produced.
                            Helper.RaiseException(ref m_exception,
                                new NotSupportedException("checkIndexBundleOperation.result=" +
                                    checkIndexBundleOperation.result));
                        }
                        break;
                    }
                }
                else
                {
                    Helper.RaiseException(ref m_exception,
                        new NotSupportedException("IBundleHandler.CheckCompressed both result and exception is null"));
                }
            }

            // The check operation's own exception is handed to Helper.RaiseException after the
            // branch above, whichever branch was taken.
            Helper.RaiseException(ref m_exception, checkIndexBundleOperation.exception);
        }
        catch (Exception ex)
        {
            Helper.RaiseException(ref m_exception, ex);
        }
        finally
        {
            // Cleared in every case so Cancel and the enumerator stop reaching a step that has
            // completed.
            m_checkIndexBundleOperation = null;
            if (finalizeOperation)
            {
                FinalizeOperation();
            }
        }
    }

    /// <summary>
    /// After a successful decompress the index is loaded with the same pack name and factory; any
    /// failure, including a cancellation seen here, ends the operation in the finally block.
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

            if (m_isCancelled)
            {
                Helper.RaiseException(ref m_exception, new AsyncOperationCancelledException());
                return;
            }

            if (decompressIndexBundleOperation.exception == null)
            {
                // get enumerable for Index
                m_loadIndexOperation = new PackHandlerLoadIndexBundle(m_packName, m_bundleHandlerFactory,
                    OnPackHandlerLoadIndexBundleFinished);

                // success

                finalizeOperation = false;
            }

            Helper.RaiseException(ref m_exception, decompressIndexBundleOperation.exception);
        }
        catch (Exception ex)
        {
            Helper.RaiseException(ref m_exception, ex);
        }
        finally
        {
            // Cleared like the other step fields so that a finished decompress is not cancelled or
            // enumerated again.
            m_decompressIndexBundleOperation = null;
            if (finalizeOperation)
            {
                FinalizeOperation();
            }
        }
    }

    /// <summary>
    /// Turns the loaded index into one compressed-state check per listed bundle; the finish is then
    /// left to the callbacks, unless the index is empty or every entry fails to start.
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

            if (m_isCancelled)
            {
                Helper.RaiseException(ref m_exception, new AsyncOperationCancelledException());
                return;
            }

            if (loadIndexOperation.exception == null)
            {
                if (loadIndexOperation.result != null)
                {
                    var index = loadIndexOperation.result;
                    if (index.m_assetBundles == null)
                    {
                        throw new NullReferenceException("Index.AssetBundles[] is null");
                    }

                    // The counter and both lists are set up before any check starts, because a
                    // check's callback uses them.
                    m_assetBundlesLeft = index.m_assetBundles.Count;

                    m_checkBundleOperations = new List<IAsyncFunc<IBundleCheckResult>>(m_assetBundlesLeft);
                    m_innerExceptions = new List<Exception>(m_assetBundlesLeft);

                    // An index with no bundles ends straight away as Ready with size 0.
                    if (m_assetBundlesLeft > 0)
                    {
                        for (var i = 0; i < index.m_assetBundles.Count; i++)
                        {
                            // Each entry has its own try, so one bad entry is recorded and counted
                            // without stopping the rest.
                            try
                            {
                                var ab = index.m_assetBundles[i];
                                if (ab == null)
                                {
                                    throw new NullReferenceException("Index.AssetBundle is null");
                                }

                                if (ab.m_urls == null)
                                {
                                    throw new NullReferenceException("Index.AssetBundle.m_urls is null");
                                }

                                if (ab.m_urls.Length < 1)
                                {
                                    throw new NotSupportedException("Index.AssetBundle.m_urls.Length < 1");
                                }

                                // path is something like ./path/to/asset_bundle.ext
                                var url =
                                    Path.GetFileNameWithoutExtension(ab.m_urls[0].TrimStart(new[]
                                    {
                                        '.', '/'
                                    }));

                                // The handler is requested by the name derived above: for
                                // ./path/to/asset_bundle.ext, TrimStart drops the leading '.' and
                                // '/' characters and GetFileNameWithoutExtension leaves
                                // asset_bundle.
                                var assetBundleHandler = m_bundleHandlerFactory
                                (
                                    url
                                );
                                if (assetBundleHandler == null)
                                {
                                    throw new NullReferenceException("IBundleHandler from factory is null");
                                }

                                var checkBundleOperation =
                                    assetBundleHandler.CheckCompressed(
                                        OnAssetBundleHandlerCheckCompressedFinished);
                                if (checkBundleOperation == null)
                                {
                                    throw new NullReferenceException("IBundleHandler.CheckCompressed is null");
                                }

                                // success

                                if (m_checkBundleOperations != null)
                                {
                                    // OnAssetBundleHandlerCheckCompressedFinished adds the same
                                    // operation too; whichever of the two runs first lists it, so
                                    // it is never listed twice.
                                    if (!m_checkBundleOperations.Contains(checkBundleOperation))
                                    {
                                        m_checkBundleOperations.Add(checkBundleOperation);
                                    }
                                }

                                // One started check is enough to leave finishing to the completion
                                // callbacks.
                                finalizeOperation = false;
                            }
                            catch (Exception ex)
                            {
                                // A failed entry counts as done; if this brings the counter to
                                // zero no callback is left to finish, so it is done here. Example:
                                // two entries that both fail take the counter from 2 to 1 to 0 and
                                // the two errors are aggregated.
                                m_assetBundlesLeft--;
                                if (m_assetBundlesLeft == 0)
                                {
                                    finalizeOperation = true;
                                }
                                m_innerExceptions.Add(ex);
                            }
                        }

                        if (finalizeOperation)
                        {
                            Helper.AggregateException(ref m_exception, m_innerExceptions);
                        }
                    }
                    else
                    {
                        // just...finished
                        m_packCheckResult = new PackCheckResult(PackState.Ready, 0);
                    }
                }
                else
                {
                    Helper.RaiseException(ref m_exception,
                        new NotSupportedException(
                            "PackHandlerLoadIndexBundle both result and exception is null"));
                }
            }

            Helper.RaiseException(ref m_exception, loadIndexOperation.exception);
        }
        catch (Exception ex)
        {
            Helper.RaiseException(ref m_exception, ex);
        }
        finally
        {
            // Cleared in every case, even when the bundle checks are still running and
            // finalizeOperation is false.
            m_loadIndexOperation = null;
            if (finalizeOperation)
            {
                FinalizeOperation();
            }
        }
    }

    /// <summary>
    /// Counts one finished bundle check; the inner try makes sure even a null argument still
    /// decrements the counter, and the outer catch keeps any exception from escaping into the
    /// bundle handler.
    /// </summary>
    private void OnAssetBundleHandlerCheckCompressedFinished(IAsyncFunc<IBundleCheckResult> checkBundleOperation)
    {
        try
        {
            try
            {
                if (checkBundleOperation == null)
                {
                    throw new NullReferenceException("IBundleHandler.CheckCompressed passed to callback is null");
                }

                if (!m_checkBundleOperations.Contains(checkBundleOperation))
                {
                    m_checkBundleOperations.Add(checkBundleOperation);
                }
            }
            catch (Exception ex)
            {
                m_innerExceptions.Add(ex);
            }

            // The callback that brings the counter to zero runs the merge step.
            m_assetBundlesLeft--;
            if (m_assetBundlesLeft == 0)
            {
                OnEveryAssetBundleHandlerCheckCompressedFinished();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Runs once, after every bundle check is accounted for, and always ends the operation through
    /// its finally block.
    /// </summary>
    private void OnEveryAssetBundleHandlerCheckCompressedFinished()
    {
        try
        {
            if (m_isCancelled)
            {
                Helper.RaiseException(ref m_exception, new AsyncOperationCancelledException());
                return;
            }

            // Errors from entries that failed to start already rule out a result.
            var noExceptions = m_innerExceptions.Count == 0;
            // Each listed check must have a result and no exception; any null entry, exception or
            // missing result is added to the inner errors.
            for (var i = 0; i < m_checkBundleOperations.Count; i++)
            {
                if (m_checkBundleOperations[i] != null)
                {
                    if (m_checkBundleOperations[i].exception == null)
                    {
                        if (m_checkBundleOperations[i].result != null)
                        {
                        }
                        else
                        {
                            noExceptions = false;
                            m_innerExceptions.Add(new NotSupportedException(
                                "IBundleHandler.CheckCompressed both result and exception is null"));
                        }
                    }
                    else
                    {
                        noExceptions = false;
                        m_innerExceptions.Add(m_checkBundleOperations[i].exception);
                    }
                }
                else
                {
                    noExceptions = false;
                    m_innerExceptions.Add(new NullReferenceException("this._checkBundleOperations[" + i +
                                                                     "] is null"));
                }
            }

            // States merge by precedence Unknown over Absent over Compressed over Ready, starting
            // from Ready. Example: Ready, Compressed, Absent gives Ready, then Compressed, then
            // Absent; a later Compressed cannot undo Absent, and nothing undoes Unknown.
            if (noExceptions)
            {
                var packState = PackState.Ready;
                // Bundle sizes are summed from 0: sizes 100 and 250 give 350.
                long? packSize = 0;
                foreach (var cbo in m_checkBundleOperations)
                {
                    switch (cbo.result.bundleState)
                    {
                    case BundleState.Unknown:
                        {
                            packState = PackState.Unknown;
                            break;
                        }
                    case BundleState.Absent:
                        {
                            if (packState == PackState.Ready || packState == PackState.Compressed)
                            {
                                packState = PackState.Absent;
                            }
                            break;
                        }
                    case BundleState.Compressed:
                        {
                            if (packState == PackState.Ready)
                            {
                                packState = PackState.Compressed;
                            }
                            break;
                        }
                    case BundleState.Ready:
                        {
                            break;
                        }
                    default:
                        {
                            // An unsupported state records an error but the loop goes on; the
                            // m_exception test below then withholds the result.
                            Helper.RaiseException(ref m_exception,
                                new NotSupportedException("checkBundleOperation.result.bundleState=" +
                                    cbo.result.bundleState));
                            break;
                        }
                    }

                    packSize += cbo.result.bundleSize;
                }

                if (m_exception == null)
                {
                    m_packCheckResult = new PackCheckResult(packState, packSize);
                }
            }
            else
            {
                // Any inner error replaces the merged result with one aggregated exception.
                Helper.AggregateException(ref m_exception, m_innerExceptions);
            }
        }
        catch (Exception ex)
        {
            Helper.RaiseException(ref m_exception, ex);
        }
        finally
        {
            FinalizeOperation();
        }
    }

    /// <summary>
    /// The m_isFinished test lets every path call this without running it twice.
    /// </summary>
    private void FinalizeOperation()
    {
        #region Assertions

        if (m_isFinished)
        {
            return;
        }

        #endregion

        try
        {
            // Set before the callback runs so handlers see a finished operation; inputs and step
            // fields are cleared, while m_exception and m_packCheckResult are kept as the outcome.
            m_isFinished = true;

            m_packName = null;
            m_bundleHandlerFactory = null;

            m_indexBundleHandler = null;
            m_checkIndexBundleOperation = null;
            m_decompressIndexBundleOperation = null;
            m_loadIndexOperation = null;

            m_checkBundleOperations = null;
            m_innerExceptions = null;
        }
        catch (Exception ex)
        {
            Helper.RaiseException(ref m_exception, ex);
        }

        try
        {
            // Each handler in the callback's invocation list gets this operation; the callback is
            // dropped afterwards, and exceptions from it are swallowed so they cannot change the
            // outcome.
            if (m_onFinished != null)
            {
                Helper.IterateOverInvocationList(m_onFinished, this);

                m_onFinished = null;
            }
        }
        catch (Exception)
        {
        }
    }

    // logger

    private sealed class Logger : LoggerSingleton<Logger>
    {
        public Logger()
        {
            // Sets the name this class's logger uses.
            SetLoggerName("Package.AssetBundles.Handlers.PackHandler.CheckCompressed");
        }
    }
}
}
