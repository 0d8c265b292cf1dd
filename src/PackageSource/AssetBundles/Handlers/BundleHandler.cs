/*
 * Defines the operations for one asset bundle and a handler that serves a named bundle from four
 * sources: an online repository, a local repository, streaming assets and the Unity cache. The
 * constructor rejects any null argument. Each asynchronous method then builds a new operation
 * object, passing it the bundle name, the sources it uses and the caller's optional completion
 * callback. CheckReady is the only synchronous check. It consults the local repository, then
 * streaming assets, then the cache, and stops at the first source that reports ready.
 */
using System;
using System.Collections.Generic;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles
{
    /// <summary>
    /// CheckReady answers at once. Every other member returns an asynchronous operation that also
    /// receives the optional onFinished callback.
    /// </summary>
    public interface IBundleHandler
    {
        IBundleCheckResult CheckReady();

        IAsyncFunc<IBundleCheckResult> CheckCompressed(Action<IAsyncFunc<IBundleCheckResult>> onFinished = null);

        IAsyncFunc<IBundleCheckResult> CheckOnline(Action<IAsyncFunc<IBundleCheckResult>> onFinished = null);

        IAsyncFunc<IDownloadProgress, IBundleCheckResult> Download(Action<IAsyncFunc<IDownloadProgress, IBundleCheckResult>> onFinished = null);

        IAsyncAction<IProgress> Decompress(Action<IAsyncAction<IProgress>> onFinished = null);

        IAsyncFunc<IProgress, IBundle> Load(Action<IAsyncFunc<IProgress, IBundle>> onFinished = null);
    }

    /// <summary>
    /// Fields are assigned only in the constructor, so calls on one handler share the same bundle
    /// name and sources, and each operation call builds a fresh operation object.
    /// </summary>
    public sealed class BundleHandler : IBundleHandler
    {
        private string _bundleName;
        private IOnlineRepository _onlineRepository;
        private ILocalRepository _localRepository;
        private IStreamingAssetsRepository _streamingAssetsRepository;
        private IUnityCache _unityCache;

        public BundleHandler(string bundleName, IOnlineRepository onlineRepository, ILocalRepository localRepository, IStreamingAssetsRepository streamingAssetsRepository, IUnityCache unityCache)
        {
            if (bundleName == null) {
                throw new ArgumentNullException("Asset bundle name is null");
            }
            if (onlineRepository == null) {
                throw new ArgumentNullException("IOnlineRepository is null");
            }
            if (localRepository == null) {
                throw new ArgumentNullException("ILocalRepository is null");
            }
            if (streamingAssetsRepository == null) {
                throw new ArgumentNullException("IStreamingAssetsRepository is null");
            }
            if (unityCache == null) {
                throw new ArgumentNullException("IUnityCache is null");
            }
            _bundleName = bundleName;
            _onlineRepository = onlineRepository;
            _localRepository = localRepository;
            _streamingAssetsRepository = streamingAssetsRepository;
            _unityCache = unityCache;
        }

        /// <summary>
        /// Returns Ready with the local size if the local repository reports Ready. Otherwise it
        /// returns Ready with the streaming-assets size if that source reports Ready. Failing both,
        /// it returns Ready with no size when the Unity cache holds the bundle, and Unknown with no
        /// size when it does not. If either repository returns a null check result, the method
        /// throws NotSupportedException instead of treating the bundle as not ready.
        /// </summary>
        IBundleCheckResult
        IBundleHandler.CheckReady()
        {
            IBundleCheckResult result = null;

            var localResult = _localRepository.Check(_bundleName);
            if (localResult == null) {
                throw new NotSupportedException("ILocalRepository.Check both result and exception is null");
            }

            var localState = localResult.localBundleState;
            if (localState == LocalBundleState.Ready) {
                result = new BundleCheckResult(BundleState.Ready, localResult.localBundleSize);
            } else {
                var localStreamAssetsResult = _streamingAssetsRepository.CheckReady(_bundleName);
                if (localStreamAssetsResult == null) {
                    throw new NotSupportedException("IStreamingAssetsRepository.CheckReady both result and exception is null");
                }

                var localStreamAssetsState = localStreamAssetsResult.localBundleState;
                if (localStreamAssetsState == LocalBundleState.Ready) {
                    result = new BundleCheckResult(BundleState.Ready, localStreamAssetsResult.localBundleSize);
                } else {
                    // The cache check yields only a boolean, so a bundle that is ready from the
                    // cache has no known size.
                    var isCached = _unityCache.Check(_bundleName);
                    if (isCached) {
                        result = new BundleCheckResult(BundleState.Ready, null);

                    } else {
                        // The online repository is never consulted here, so this path reports
                        // Unknown rather than any definite missing state.
                        result = new BundleCheckResult(BundleState.Unknown, null);
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Unlike CheckOnline and Download, this operation, Decompress and Load are not given the
        /// online repository.
        /// </summary>
        IAsyncFunc<IBundleCheckResult> IBundleHandler.CheckCompressed(Action<IAsyncFunc<IBundleCheckResult>> onFinished)
        {
            var result = new BundleHandlerCheckBundleCompressed(_bundleName, _localRepository, _streamingAssetsRepository, _unityCache, onFinished);
            return result;
        }

        IAsyncFunc<IBundleCheckResult> IBundleHandler.CheckOnline(Action<IAsyncFunc<IBundleCheckResult>> onFinished)
        {
            var result = new BundleHandlerCheckBundleOnline(_bundleName, _onlineRepository, _localRepository, _streamingAssetsRepository, _unityCache, onFinished);
            return result;
        }

        /// <summary>
        /// The only operation besides CheckOnline that is given all four sources.
        /// </summary>
        IAsyncFunc<IDownloadProgress, IBundleCheckResult> IBundleHandler.Download(Action<IAsyncFunc<IDownloadProgress, IBundleCheckResult>> onFinished)
        {
            var result = new BundleHandlerDownloadBundle(_bundleName, _onlineRepository, _localRepository, _streamingAssetsRepository, _unityCache, onFinished);
            return result;
        }

        IAsyncAction<IProgress> IBundleHandler.Decompress(Action<IAsyncAction<IProgress>> onFinished)
        {
            var result = new BundleHandlerDecompressBundle(_bundleName, _localRepository, _streamingAssetsRepository, _unityCache, onFinished);
            return result;
        }

        IAsyncFunc<IProgress, IBundle> IBundleHandler.Load(Action<IAsyncFunc<IProgress, IBundle>> onFinished)
        {
            var result = new BundleHandlerLoadBundle(_bundleName, _localRepository, _streamingAssetsRepository, _unityCache, onFinished);
            return result;
        }

        /// <summary>
        /// Only the bundle name is dumped, and the repositories are left out of the string.
        /// </summary>
        public override string ToString()
        {
            var dict = new Dictionary<string, object>()
                       {
                           { "bundleName", _bundleName }
                       };
            var result = Helper.DumpToString(this, dict);
            return result;
        }

        /// <summary>
        /// Private nested logger that gives this handler its own logger name.
        /// </summary>
        private sealed class Logger : LoggerSingleton<Logger>
        {
            public Logger()
            {
                SetLoggerName("Package.AssetBundles.Handlers.BundleHandler");
            }
        }
    }
}
