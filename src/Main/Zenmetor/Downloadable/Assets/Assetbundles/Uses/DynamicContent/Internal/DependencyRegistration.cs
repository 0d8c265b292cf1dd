/*
 * Builds and publishes, as static fields, all the factories and shared services used for checking
 * and downloading online files, caching asset bundles locally, handling shared packs and sending
 * load events. The static constructor creates the coroutine starter and callback pump first,
 * because RegisterOnlineFiles and later lambdas capture them. RegisterOnlineFiles then sets up a
 * chain of web-request factories. In that chain, the public check and download factories route
 * through an online file manager, and the stream download reaches the web-request download manager
 * through webRequestDownloadFactory. Several lambdas read other static fields only when invoked,
 * so replacing a field later changes every factory that reads it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Zenmetor.Platform;
using InternetConnectionStatus = Zenmetor.Platform.Networking.InternetConnectionStatus;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using Zenmetor.AssetBundles;
using Zenmetor.DownloadableFiles;
using Zenmetor.DownloadableFiles.HttpWebRequestImplementation;
using DownloadableContent.OnlineFileManager;

namespace DynamicContent {
	public static class DependencyRegistration {
		public static ICoroutineStarter coroutineStarter;
		public static IMainThreadCallbackPump cbPump;
		/*
		* OnlineFile related factory functions
		*/
		public static Func<string, Action<IWebRequestCheck>, IWebRequestCheck> webrequestcheckFactory;
		/// <summary>
		/// Assigned in RegisterOnlineFiles to the online file manager's FileCheck, so checks made
		/// through it pass through that manager.
		/// </summary>
		public static Func<string, Action<IFileCheck>, IFileCheck> checkFactory;
		public static Func<string, Stream, Action<IWebRequestDownload>, IWebRequestDownload> webRequestDownloadFactory;
		/// <summary>
		/// Assigned to the online file manager's DownloadToStream; etaggedDownloadFactory reads
		/// this field each time it is called.
		/// </summary>
		public static Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> downloadFactory;
		public static Func<string, string, string, Action<IETaggedFileDownload>, IETaggedFileDownload> etaggedDownloadFactory;
		public static Func<string, string, string, Action<IETaggedFileCheck>, IETaggedFileCheck> etaggedCheckFactory;
		/// <summary>
		/// Assigned to the online file manager's DownloadToFile; transactionalDownloadToFileFactory
		/// reads it at call time.
		/// </summary>
		public static Func<string, string, Action<IDownloadToFile>, IDownloadToFile> downloadToFileFactory;
		public static Func<string, string, Action<ITransactionalDownloadToFile>, ITransactionalDownloadToFile> transactionalDownloadToFileFactory;

		/// <summary>
		/// Set to _sharedPackHandlerFactoryReal.Produce; ClearPackCache clears the cache behind it.
		/// </summary>
		public static Func<string, ISharedPackHandler> sharedPackHandlerFactory;
		public static Func<IList<string>, IPackListHandler> packListHandlerFactory;
		/// <summary>
		/// The same OperationManager instance that packListHandlerFactory adds operations to and
		/// removes them from.
		/// </summary>
		public static IOperationManager loadFromCacheOrDownloadManager;
		public static Func<IList<string>, AsyncOperationListener<IPackListHandlerLoadFromCacheOrDownload>> loadFromCacheOrDownloadListenerFactory;
		public static Func<IList<string>, IPackListHandlerLoadFromCacheOrDownload, IPackListHandlerProgressWrapper> packListHandlerProgressFactory;

		/// <summary>
		/// cacheManager and repositoryFactory hold one shared LocalBundlesRepositoryCacheManager
		/// instance.
		/// </summary>
		public static ILocalBundlesCacheManager cacheManager;
		public static ILocalBundlesRepositoryFactory repositoryFactory;

		public static LoadRegionEventFactory loadRegionEventFactory;

		static IOnlineFileManager _onlineFileManager;

		static SharedPackHandlerFactory _sharedPackHandlerFactoryReal;

 		static DependencyRegistration() {

            coroutineStarter = new CoroutineStarter();
            // The pump is built on the coroutine starter, so the starter must be created before
            // it.
            cbPump = new MainThreadCallbackPump(coroutineStarter);
            OperationManager<IPackListHandlerLoadFromCacheOrDownload> operationManager = new OperationManager<IPackListHandlerLoadFromCacheOrDownload>();
            loadFromCacheOrDownloadManager = operationManager;


			// Must run after coroutineStarter and cbPump are set, since the web-request factories
			// it builds capture both.
			RegisterOnlineFiles();

			etaggedCheckFactory = (url, localPath, tagPath, cb) => {
				// checkFactory is read when the lambda runs, not when it is created.
				return new ETaggedFileCheck(url, localPath, tagPath, cb, checkFactory);
			};
			etaggedDownloadFactory = (url, localPath, tagPath, cb) => {
				return new ETaggedFileDownload(url, localPath, tagPath, cb, downloadFactory);
			};

			transactionalDownloadToFileFactory = (urlToDownload, localPath, onDownloadToFileFinished) => {
				// Only the file name of localPath is kept. For example, a localPath ending in
				// "a.bundle" gives TemporaryCachePath/a.bundle.downloadCache.
				var cachePath = Path.Combine(StorageManager.TemporaryCachePath, Path.GetFileName(localPath)) + ".downloadCache";

				// Any leftover cache file from an earlier attempt is deleted before a new
				// transactional download starts.
				if (File.Exists(cachePath)) {
					File.Delete(cachePath);
				}
				
				return new TransactionalDownloadToFile(urlToDownload, localPath, cachePath, downloadToFileFactory, onDownloadToFileFinished);
			};

			// --- local asset bundle cache ---

			string cacheDirectory = Path.Combine(StorageManager.TemporaryCachePath, "AssetBundles");
			Func<string, ILocalRepository> localRepositoryFactory = path => {
				return new LocalRepository(path, coroutineStarter);
			};
			Func<string, ICleanableLocalRepository> cleanableLocalRepositoryFactory = (path) => {
				return new CleanableLocalRepository(path, localRepositoryFactory);
			};
			Func<IUnityCache> unityCacheFactory = () => {
				return new UnityCache(coroutineStarter);
			};
			Func<ICleanableUnityCache> cleanableUnityCacheFactory = () => {
				return new CleanableUnityCache(unityCacheFactory);
			};
			// Each clean-up operation runs on the shared coroutine starter.
			ICleanUpOperationFactory cleanUpOperationFactory = (path, repository, cache, keep, onFinish) => {
				return new CleanUpOperation(
					coroutineStarter, path, repository, cache,
					keep, onFinish
				);
			};
			
			// One object serves both roles, so the repositories it creates and the cache it cleans
			// use the same AssetBundles directory under the temporary cache path.
			var manager = new LocalBundlesRepositoryCacheManager(cacheDirectory, cleanableLocalRepositoryFactory, cleanableUnityCacheFactory, cleanUpOperationFactory);
			repositoryFactory = manager; cacheManager = manager;

			// --- end of local asset bundle cache ---

			IKontagentEventSender eventSender = new KontagentEventSender();
			loadRegionEventFactory = (loadedRegion) => {
				return new LoadRegionEvent(loadedRegion, eventSender);
			};


			// The network status argument is accepted to fit the factory signature but is not
			// passed to the event.
			Func<string, InternetConnectionStatus, IDownloadPackEvent> downloadPackEventFactory = (url, network) => {
				return new DownloadPackEvent(url, eventSender);
			};
			// Loaded packs are registered with AssetBundles, and unloaded packs are unregistered;
			// the unload callback passes only the pack.
			_sharedPackHandlerFactoryReal = new SharedPackHandlerFactory(PackHandlerFactory.Create, AssetBundles.RegisterPack, (pack, wasUnloaded) => {
				AssetBundles.UnregisterPack(pack);
			}, downloadPackEventFactory);

			sharedPackHandlerFactory = _sharedPackHandlerFactoryReal.Produce;



			Func<IList<string>, ILoadFromCacheOrDownloadEvent> lfcodEventFactory = urls => {
				return new LoadFromCacheOrDownloadEvent(urls, eventSender);
			};
			packListHandlerFactory = urls => {
				// Each call builds a new PackListHandler and wraps it so that
				// operationManager.AddDownload is supplied for registration. The wrapped finish
				// callback removes the operation from operationManager before calling the caller's
				// callback, which may be null.
				var observablePackListHandler = new ObservablePackListHandler(new PackListHandler(urls, sharedPackHandlerFactory, lfcodEventFactory), (userCallback) => {
					return (operation) => {
						operationManager.RemoveDownload(operation);
						if (userCallback != null) {
							userCallback(operation);
						}
					};
				}, operationManager.AddDownload);
				return observablePackListHandler;
			};

			loadFromCacheOrDownloadListenerFactory = urls => {
				// Each listener gets its own new pack list handler; the listener is given that
				// handler's LoadFromCacheOrDownload method.
				var packHandler = packListHandlerFactory(urls);
				var listener = new AsyncOperationListener<IPackListHandlerLoadFromCacheOrDownload>(packHandler.LoadFromCacheOrDownload);
				return listener;
			};

			packListHandlerProgressFactory = PackListHandlerProgressWrapperFactory.Produce;


		}


		public static void ClearPackCache() {
			_sharedPackHandlerFactoryReal.ClearPackCache();
		}


		/// <summary>
		/// The temp factories below are the raw web-request implementations. Public checkFactory,
		/// downloadFactory and downloadToFileFactory are replaced at the end by the online file
		/// manager's methods, which wrap the temp factories in delayed operations.
		/// </summary>
		static void RegisterOnlineFiles() {
			webrequestcheckFactory = (url, cb) => { return new WebRequestCheck(url, cb); };

			Func<string, Action<IFileCheck>, IFileCheck> tempCheckFactory = (url, cb) => {
				return new WebRequestFileCheck(url, cbPump, webrequestcheckFactory, cb);
			};



			var wrdManager = new WebRequestDownloadManager(1, coroutineStarter);

			// Seeds the download manager with the current reachability, then keeps it updated on
			// every status change; only Offline counts as unreachable.
			wrdManager.InternetReachabilityChanged(Networking.connectionStatus != InternetConnectionStatus.Offline);
			Networking.onConnectionStatusChanged += (status) => { wrdManager.InternetReachabilityChanged(status != InternetConnectionStatus.Offline); };

			webRequestDownloadFactory = (url, stream, cb) => {
				// The wrapped callback tells the manager the download finished before the caller's
				// callback runs.
				var wrd = new WebRequestDownload(url, stream, (operation) => {
					wrdManager.DownloadFinished(operation);
					if (cb != null) {
						cb(operation);
					}
				});

				// A download that is already finished right after construction is not added to the
				// manager.
				if (!wrd.isFinished) {
					wrdManager.AddDownload(wrd);
				}

				return wrd;
			};

			Func<string, Stream, Action<IDownloadToStream>, IDownloadToStream> tempdownloadFactory = (url, stream, cb) => {
				// Stream downloads go through webRequestDownloadFactory, so they are tracked by
				// wrdManager.
				return new WebRequestFileDownloadToStream(url, stream, cbPump, webRequestDownloadFactory, cb);
			};

			Func<string, string, Action<IDownloadToFile>, IDownloadToFile> tempdownloadToFileFactory = (url, filpath, cb) => {
				return new DownloadToFile(url, filpath, tempdownloadFactory, cb);
			};


			var onlineFileDelayedFileCheckFactory = new IDelayedFileCheckFactory((url, finish) => {
				// The real check is created only when the delayed operation invokes this inner
				// function with its callback.
				return new DelayedFileCheck( (callback) => { return tempCheckFactory(url, callback); }, finish);
			});

			var onlineFileDelayedDownloadToStreamFactory = new IDelayedDownloadToStreamFactory((url, to, finish) => {
				// Starts with a constant zero progress until the real download is created through
				// tempdownloadFactory.
				return new DelayedDownloadToStream(new ConstantFileDownloadProgress(0, null), null, (action) => { return tempdownloadFactory(url, to, action); }, finish);	
			});

			var onlineFileDelayedDownloadToFileFactory = new IDelayedDownloadToFileFactory((url, path, finish) => {
				return new DelayedDownloadToFile(new ConstantFileDownloadProgress(0, null), null, (action) => { return tempdownloadToFileFactory(url, path, action); }, finish);
			});

			_onlineFileManager = new OnlineFileManager(1, onlineFileDelayedFileCheckFactory, onlineFileDelayedDownloadToStreamFactory, onlineFileDelayedDownloadToFileFactory);

			checkFactory = _onlineFileManager.FileCheck;
			downloadFactory = _onlineFileManager.DownloadToStream;
			downloadToFileFactory = _onlineFileManager.DownloadToFile;
		}

	}
}
