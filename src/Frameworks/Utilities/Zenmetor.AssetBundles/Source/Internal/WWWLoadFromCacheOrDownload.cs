using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using UnityEngine;
using IOException = System.IO.IOException;

namespace Zenmetor.AssetBundles.Internal
{
public sealed class WWWLoadFromCacheOrDownload : IAsyncFunc<IDownloadProgress, IBundle>, IAsyncOperation
{
    private ICoroutineStarter m_coroutineStarter;
    private string m_url;
    private Action<IAsyncFunc<IDownloadProgress, IBundle>> m_onFinished = null;

    /// <summary>
    /// Taken before the download, so a later caching failure can be told apart for a bundle that
    /// was not cached before.
    /// </summary>
    private bool m_wasCachedAlready;
    private WWW m_www;
    private object m_coroutine;

    private bool m_isCancelled = false;
    private bool m_isFinished = false;
    /// <summary>
    /// Last progress reading, still returned after m_www has been released.
    /// </summary>
    private IDownloadProgress m_frozenDownloadProgress = null;
    private IBundle m_bundle = null;
    private Exception m_exception = null;

    /// <summary>
    /// The URL must contain a scheme separator ("://") and is stored only after
    /// Helper.FixUrlToSupportWWW; loading starts before the constructor returns.
    /// </summary>
    public WWWLoadFromCacheOrDownload(string url, ICoroutineStarter coroutineStarter,
        Action<IAsyncFunc<IDownloadProgress, IBundle>> onFinished)
    {
        // validate

        if (url == null)
        {
            throw new ArgumentNullException("URL is null");
        }
        if (!url.Contains("://"))
        {
            throw new ArgumentException("URL doesn't contain scheme");
        }

        if (coroutineStarter == null)
        {
            throw new ArgumentNullException("ICoroutineStarter is null");
        }

        // save

        m_url = Helper.FixUrlToSupportWWW(url);
        m_coroutineStarter = coroutineStarter;
        m_onFinished = onFinished;

        // postprocess

        OnConstructorFinished();
    }

    /// <summary>
    /// Only sets the flag; the coroutine sees it on its next frame, and OnWWWFinished then disposes
    /// the WWW and records the cancellation.
    /// </summary>
    void IAsyncOperation.Cancel()
    {
        if (!m_isFinished && !m_isCancelled)
        {
            m_isCancelled = true;
        }
    }

    /// <summary>
    /// Yields the running coroutine object once so a caller's coroutine waits for it to end.
    /// </summary>
    IEnumerator IAsyncOperation.GetEnumerator()
    {
        if (!m_isFinished)
        {
            yield return m_coroutine;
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

    IDownloadProgress IAsyncFunc<IDownloadProgress, IBundle>.progress
    {
        get
        {
            // Each read also stores the reading, so the last value is still available after the
            // WWW is gone.
            return m_frozenDownloadProgress = GetProgress();
        }
    }

    IBundle IAsyncFunc<IDownloadProgress, IBundle>.result
    {
        get
        {
            return m_bundle;
        }
    }

    public override string ToString()
    {
        return this.DumpToString(new Dictionary<string, object> {
            {
                "url",
                this.m_url
            }
        });
    }

    // helpers

    private IDownloadProgress GetProgress()
    {
        // Live WWW progress comes first, then the frozen value, and 0 when neither exists.
        if (m_www != null)
        {
            return new PresetDownloadProgress(m_www.progress);
        }
        else if (m_frozenDownloadProgress != null)
        {
            return m_frozenDownloadProgress;
        }
        else
        {
            return new PresetDownloadProgress(0);
        }
    }

    private void OnConstructorFinished()
    {
        var finalizeOperation = true;
        try
        {
            // At this point neither the WWW nor a frozen value exists, so this stores a progress
            // of 0.
            m_frozenDownloadProgress = GetProgress();

            m_wasCachedAlready = Caching.IsVersionCached(m_url, 0);

            m_www = WWW.LoadFromCacheOrDownload(m_url, 0);
            if (m_www == null)
            {
                throw new NullReferenceException("WWW.LoadFromCacheOrDownload is null");
            }

            m_coroutine = m_coroutineStarter.StartCoroutine(HandleOperationRoutine());
            if (m_coroutine == null)
            {
                throw new NullReferenceException("ICoroutineStarter.StartCoroutine is null");
            }

            // success

            finalizeOperation = false;
        }
        catch (Exception ex)
        {
            // If setup fails after the WWW was created, its progress is captured before it is
            // disposed, and errors from disposing are ignored.
            try
            {
                if (m_www != null)
                {
                    m_frozenDownloadProgress = GetProgress();
                    m_www.Dispose();
                    m_www = null;
                }
            }
            catch (Exception)
            {
            }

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

    private IEnumerator HandleOperationRoutine()
    {
        // Polls once per frame until the WWW is done, reports an error, or Cancel sets the flag.
        while (!m_www.isDone && string.IsNullOrEmpty(m_www.error))
        {
            if (m_isCancelled)
            {
                break;
            }
            yield return null;
        }

        OnWWWFinished();
    }

    private void OnWWWFinished()
    {
        try
        {
            // Captured before FinalizeOperation clears m_www.
            m_frozenDownloadProgress = GetProgress();

            if (m_isCancelled)
            {
                m_www.Dispose();
                Helper.RaiseException(ref m_exception, new AsyncOperationCancelledException());
            }
            else if (m_www.isDone && string.IsNullOrEmpty(m_www.error))
            {
                var assetBundle = m_www.assetBundle;

                if (assetBundle != null)
                {
                    // A loaded bundle that did not end up in the cache is unloaded and reported as
                    // an error; the inner IOException is attached only when the bundle was not
                    // cached before loading began.
                    var isCachedNow = Caching.IsVersionCached(m_url, 0);
                    if (isCachedNow)
                    {
                        m_bundle = new RealBundle(assetBundle, m_coroutineStarter);
                    }
                    else
                    {
                        assetBundle.Unload(true);
                        Helper.RaiseException(ref m_exception,
                            new UnityException("Failed to cache asset bundle " + m_url,
                                m_wasCachedAlready ? null : new IOException()));
                    }
                }
                else
                {
                    Helper.RaiseException(ref m_exception,
                        new UnityException("Failed to instantiate asset bundle gotten from WWW instance, URL=" +
                                           m_url));
                }
            }
            else
            {
                // The WWW ended with an error, and its text is included in the exception.
                Helper.RaiseException(ref m_exception,
                    new UnityException("Failed to WWW asset bundle " + m_url + " with error " + m_www.error));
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
            m_isFinished = true;

            // Releasing the WWW makes GetProgress fall back to the frozen reading from then on.
            m_www = null;
            m_coroutine = null;
        }
        catch (Exception ex)
        {
            Helper.RaiseException(ref m_exception, ex);
        }

        try
        {
            if (m_onFinished != null)
            {
                // Each handler in the callback's invocation list gets this operation; the callback
                // is then dropped, and exceptions from it are swallowed.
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
            SetLoggerName("Package.AssetBundles.Internal.WWW.LoadFromCacheOrDownload");
        }
    }
}
}
