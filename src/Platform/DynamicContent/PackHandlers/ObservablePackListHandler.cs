/*
 * Wraps another pack list handler and forwards Check, both Download overloads, Decompress and Load
 * to it unchanged; only LoadFromCacheOrDownload is altered, letting the two supplied functions
 * replace the completion callback and the returned operation.
 */
using System;

using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
    public class ObservablePackListHandler: IPackListHandler
    {
        private IPackListHandler _wrappedHandler;

        /// <summary>
        /// Receives the user's finish callback and returns the callback actually handed to the
        /// wrapped handler, so its result, not the original, is what the wrapped operation calls
        /// when done.
        /// </summary>
        private Func<Action<IPackListHandlerLoadFromCacheOrDownload>, Action<IPackListHandlerLoadFromCacheOrDownload>> _userCallbackWrapperFactory;

        /// <summary>
        /// Receives the operation the wrapped handler created and returns the object given back to
        /// the caller, which may be that operation or another object built around it.
        /// </summary>
        private Func<IPackListHandlerLoadFromCacheOrDownload, IPackListHandlerLoadFromCacheOrDownload> _factoryWrapper;

        public ObservablePackListHandler( IPackListHandler wrappedHandler, 
                                          Func<Action<IPackListHandlerLoadFromCacheOrDownload>, Action<IPackListHandlerLoadFromCacheOrDownload>> userCallbackWrapperFactory, 
                                          Func<IPackListHandlerLoadFromCacheOrDownload, IPackListHandlerLoadFromCacheOrDownload> factoryWrapper)
        {
            _wrappedHandler = wrappedHandler;
            _userCallbackWrapperFactory = userCallbackWrapperFactory;
            _factoryWrapper = factoryWrapper;
        }
        
        public IAsyncFunc<IProgress, IPackListCheckResult> Check(Action<IAsyncFunc<IProgress, IPackListCheckResult>> onFinish)
        {
            return _wrappedHandler.Check(onFinish);
        }

        public IAsyncFunc<IDownloadProgress, IPackListDownloadResult> Download(Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> onFinish)
        {
            return _wrappedHandler.Download( onFinish);
        }

        public IAsyncFunc<IDownloadProgress, IPackListDownloadResult> Download(long? presetTotalSize, Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> onFinish)
        {
            return _wrappedHandler.Download(presetTotalSize, onFinish);
        }

        public IAsyncAction<IProgress> Decompress (Action<IAsyncAction<IProgress>> onFinish)
        {
            return _wrappedHandler.Decompress( onFinish);
        }

        public IAsyncFunc<IProgress, System.Collections.Generic.IList<IPack>> Load(Action<IAsyncFunc<IProgress, System.Collections.Generic.IList<IPack>>> onFinish)
        {
            return _wrappedHandler.Load( onFinish);
        }

        public IPackListHandlerLoadFromCacheOrDownload LoadFromCacheOrDownload (Action<IPackListHandlerLoadFromCacheOrDownload> onFinish)
        {
            // The callback is replaced before the wrapped handler starts the operation, and the
            // operation is replaced afterwards; the constructor checks nothing, so a null function
            // throws NullReferenceException here.
            return _factoryWrapper(_wrappedHandler.LoadFromCacheOrDownload(_userCallbackWrapperFactory(onFinish)));
        }
    }
}
