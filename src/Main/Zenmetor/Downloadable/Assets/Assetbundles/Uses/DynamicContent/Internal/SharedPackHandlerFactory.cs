using System;
using System.Collections.Generic;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using Zenmetor.Platform;
using DynamicContent.SharedOperations;
using InternetConnectionStatus = Zenmetor.Platform.Networking.InternetConnectionStatus;

namespace DynamicContent
{
	// One shared handler per pack url: concurrent checks, downloads, decompressions and loads of a pack share one
	// operation, and a loaded pack is counted by its users and registered with AssetBundles while it is loaded.
	public class SharedPackHandlerFactory
	{
		private readonly Func<string, IPackHandler> _packHandlerFactory;
		private readonly Action<IPack> _onPackLoaded;
		private readonly Action<IPack, bool> _onPackUnloaded;
		private readonly Func<string, InternetConnectionStatus, IDownloadPackEvent> _downloadPackEventFactory;
		private readonly Dictionary<string, ISharedPackHandler> _handlers = new Dictionary<string, ISharedPackHandler>();

		public SharedPackHandlerFactory(Func<string, IPackHandler> packHandlerFactory, Action<IPack> onPackLoaded, Action<IPack, bool> onPackUnloaded, Func<string, InternetConnectionStatus, IDownloadPackEvent> downloadPackEventFactory)
		{
			_packHandlerFactory = packHandlerFactory;
			_onPackLoaded = onPackLoaded;
			_onPackUnloaded = onPackUnloaded;
			_downloadPackEventFactory = downloadPackEventFactory;
		}

		public ISharedPackHandler Produce(string url)
		{
			ISharedPackHandler handler;
			if (!_handlers.TryGetValue(url, out handler))
			{
				handler = new SharedPackHandler(
					_packHandlerFactory(url),
					CheckOperation,
					(result, onFinish) => new ConstantSharedPackCheck(result, onFinish),
					(packHandler, onFinish) => DownloadOperation(url, packHandler, onFinish),
					LoadOperation,
					DecompressOperation,
					(packHandler, onFinish) => new UnsafeSharedPackLocalCheck(packHandler, onFinish));
				_handlers[url] = handler;
			}
			return handler;
		}

		// Forgets the handlers and their states: the next Produce starts afresh.
		public void ClearPackCache()
		{
			_handlers.Clear();
		}

		private ISharedCheckOperation CheckOperation(IPackHandler packHandler, Action<ISharedCheckOperation> onFinish)
		{
			return new SharedCheckOperation(
				(operationFinished, operationCancelled) => new OperationRefCounter<ISharedPackCheck, ISharedPackCheckWrapper>(
					callback => new SharedPackCheck(packHandler, callback),
					(operation, onCancel, userCallback) => new SharedPackCheckWrapper(operation, onCancel, userCallback),
					operationFinished, operationCancelled),
				callback => new SharedCheckQueueItem(callback),
				onFinish);
		}

		private ISharedDownloadOperation DownloadOperation(string url, IPackHandler packHandler, Action<ISharedDownloadOperation> onFinish)
		{
			return new SharedDownloadOperation(
				(operationFinished, operationCancelled) => new OperationRefCounter<ISharedPackDownload, ISharedPackDownloadWrapper>(
					callback => StartDownload(url, packHandler, callback),
					(operation, onCancel, userCallback) => new SharedPackDownloadWrapper(operation, onCancel, userCallback),
					operationFinished, operationCancelled),
				callback => new SharedDownloadQueueItem(new ConstantDownloadProgress(0f, 0, null), new ConstantDownloadProgress(0f, 0, null), callback),
				onFinish);
		}

		private ISharedPackDownload StartDownload(string url, IPackHandler packHandler, Action<ISharedPackDownload> callback)
		{
			IDownloadPackEvent downloadEvent = _downloadPackEventFactory != null ? _downloadPackEventFactory(url, Networking.connectionStatus) : null;
			return new SharedPackDownload(packHandler, operation =>
			{
				if (downloadEvent != null)
				{
					if (operation.exception == null)
					{
						downloadEvent.Success(Networking.connectionStatus);
					}
					else
					{
						downloadEvent.Failure(operation.exception, Networking.connectionStatus);
					}
				}
				if (callback != null)
				{
					callback(operation);
				}
			});
		}

		private ISharedDecompressOperation DecompressOperation(IPackHandler packHandler, Action<ISharedDecompressOperation> onFinish)
		{
			return new SharedDecompressOperation(
				(operationFinished, operationCancelled) => new OperationRefCounter<ISharedPackDecompress, ISharedPackDecompressWrapper>(
					callback => new SharedPackDecompress(packHandler, callback),
					(operation, onCancel, userCallback) => new SharedPackDecompressWrapper(operation, onCancel, userCallback),
					operationFinished, operationCancelled),
				callback => new SharedDecompressQueueItem(new ConstantProgress(0f), new ConstantProgress(0f), callback),
				onFinish);
		}

		private ISharedLoadOperationWrapper LoadOperation(IPackHandler packHandler, Action onPackUnload, Action<Exception> onFinish)
		{
			return new SharedLoadOperationWrapper(
				onLoaded => new SharedLoadOperationInternal(
					(operationFinished, operationCancelled) => new OperationRefCounter<IAsyncFunc<IProgress, IPack>, ISharedPackLoadWrapper>(
						callback => packHandler.Load(callback),
						(operation, onCancel, userCallback) => new SharedPackLoadWrapper(operation, onCancel, userCallback),
						operationFinished, operationCancelled),
					callback => new SharedLoadQueueItem(new ConstantProgress(0f), new ConstantProgress(0f), callback),
					onLoaded),
				(pack, onUnload) => new PackFactory(new ObservablePack(pack, _onPackUnloaded, _onPackLoaded), onUnload),
				(operationFactory, onLoaded) => new CountingSharedLoadingWrapper(operationFactory, onLoaded),
				onPackUnload,
				onFinish);
		}
	}
}
