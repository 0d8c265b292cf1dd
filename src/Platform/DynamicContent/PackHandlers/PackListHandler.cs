/*
 * Runs the check, download, decompress and load steps over a fixed list of pack URLs, each call
 * building a new PackListHandlerImpl operation over the same URLs and per-pack handler factory.
 * LoadFromCacheOrDownload chains all four through this handler's own methods and reports the run
 * to an analytics event made per call before the user's callback fires. No operation is stored, so
 * calls share only the URL list and factories.
 */
using System;
using System.Collections.Generic;

using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;

using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DynamicContent
{
    public sealed class PackListHandler: IPackListHandler
    {
        /// <summary>
        /// Builds one analytics event per LoadFromCacheOrDownload call from the URL list; unlike
        /// the other two arguments it is not null-checked, so a null value only throws once
        /// LoadFromCacheOrDownload runs.
        /// </summary>
        Func<IList<string>, ILoadFromCacheOrDownloadEvent> _loadFromCacheOrDownloadFactory;
        
        public PackListHandler (IList<string> urls, Func<string, ISharedPackHandler> sharedPackHandlerFactory, Func<IList<string>, ILoadFromCacheOrDownloadEvent> loadFromCacheOrDownloadFactory)
        {
            _loadFromCacheOrDownloadFactory = loadFromCacheOrDownloadFactory;
            
            // A null throws ArgumentNullException with the parameter name "URL" or
            // "SharedPackHandlerFactory".
            if (urls == null)
            {
                throw new ArgumentNullException ("URL");
            }
            
            if (sharedPackHandlerFactory == null)
            {
                throw new ArgumentNullException("SharedPackHandlerFactory");
            }

            _urls = urls;
            _sharedPackHandlerFactory = sharedPackHandlerFactory;
        }

        public IAsyncFunc<IProgress, IPackListCheckResult> Check(Action<IAsyncFunc<IProgress, IPackListCheckResult>> onFinish)
        {
            return new PackListHandlerImpl.PackListHandlerCheck(_urls, _sharedPackHandlerFactory, onFinish);
        }

        public IAsyncFunc<IDownloadProgress, IPackListDownloadResult> Download(Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> onFinish)
        {
            return new PackListHandlerImpl.PackListHandlerDownload(_urls, _sharedPackHandlerFactory, onFinish);
        }

        /// <summary>
        /// The preset total size goes to the download operation as given; the other overload leaves
        /// it out.
        /// </summary>
        public IAsyncFunc<IDownloadProgress, IPackListDownloadResult> Download(long? presetTotalSize, Action<IAsyncFunc<IDownloadProgress, IPackListDownloadResult>> onFinish)
        {
            return new PackListHandlerImpl.PackListHandlerDownload(_urls, _sharedPackHandlerFactory, presetTotalSize, onFinish);
        }

        public IAsyncAction<IProgress> Decompress(Action<IAsyncAction<IProgress>> onFinish)
        {
            return new PackListHandlerImpl.PackListHandlerDecompress( _urls, _sharedPackHandlerFactory, onFinish );
        }

        public IAsyncFunc<IProgress, System.Collections.Generic.IList<IPack>> Load(Action<IAsyncFunc<IProgress, System.Collections.Generic.IList<IPack>>> onFinish)
        {
            return new PackListHandlerImpl.PackListHandlerLoad(_urls, _sharedPackHandlerFactory, onFinish);
        }

        public IPackListHandlerLoadFromCacheOrDownload LoadFromCacheOrDownload(Action<IPackListHandlerLoadFromCacheOrDownload> onFinish)
        {            
            // The event is created once per call, before the combined operation is built, and the
            // completion callback reuses it for the outcome.
            var lfcodevt = _loadFromCacheOrDownloadFactory(_urls);
            
            // Each step is passed as a lambda calling this handler's own method, so a step is
            // created only when the combined operation invokes it, as a fresh operation over the
            // same URLs.
            return new PackListHandlerImpl.PackListHandlerLoadFromCacheOrDownload((check) => Check(check),
                                                                             (presetSize, download) => Download(presetSize, download),
                                                                              (decompress) => Decompress(decompress),
                                                                              (load) => Load(load),
                                                                              (operation) =>
                                                                              {
                                                                                // A null exception counts as success; either way the
                                                                                // outcome is reported with the connection status
                                                                                // current at completion, and only then is the user's
                                                                                // callback invoked, if one was given.
                                                                                if (operation.exception == null)
                                                                                {
                                                                                    lfcodevt.Success(Zenmetor.Platform.Networking.connectionStatus);
                                                                                }
                                                                                else
                                                                                {
                                                                                    lfcodevt.Failure(operation.exception, Zenmetor.Platform.Networking.connectionStatus);
                                                                                }
                                                                                
                                                                                if (onFinish != null)
                                                                                {
                                                                                    onFinish(operation);
                                                                                }                                                                                
                                                                              });
        }


        /// <summary>
        /// Assigned only in the constructor after its null check, then passed to every step
        /// operation.
        /// </summary>
        private Func<string, ISharedPackHandler> _sharedPackHandlerFactory;
        
        /// <summary>
        /// The caller's list object, stored as given rather than copied.
        /// </summary>
        private IList<string> _urls;
    }
}
