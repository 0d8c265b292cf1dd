using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Zenmetor.AsyncOperations;

namespace Zenmetor.AssetBundles.Internal
{
	// Downloads a pack: its index bundle (downloaded and decompressed, to read the index), then every bundle that the
	// index lists. The result is the pack's state after the download: that of its least ready bundle (PackState
	// counts from Unknown up to Ready).
	public sealed class PackHandlerDownloadPack : IAsyncFunc<IDownloadProgress, IPackCheckResult>
	{
		private string _packName;
		private Func<string, IBundleHandler> _bundleHandlerFactory;
		private Action<IAsyncFunc<IDownloadProgress, IPackCheckResult>> _onFinished;
		private IBundleHandler _indexBundleHandler;
		private IAsyncOperation _indexOperation;
		private List<IAsyncFunc<IDownloadProgress, IBundleCheckResult>> _downloadOperations;
		private int _bundlesLeft;
		private bool _isCancelled;
		private bool _isFinished;
		private Exception _exception;
		private IPackCheckResult _packCheckResult;

		public PackHandlerDownloadPack(string packName, Func<string, IBundleHandler> bundleHandlerFactory, Action<IAsyncFunc<IDownloadProgress, IPackCheckResult>> onFinished)
		{
			if (packName == null)
			{
				throw new ArgumentNullException("Asset bundle pack name is null");
			}
			if (bundleHandlerFactory == null)
			{
				throw new ArgumentNullException("IBundleHandler factory is null");
			}
			_packName = packName;
			_bundleHandlerFactory = bundleHandlerFactory;
			_onFinished = onFinished;
			Step(() =>
			{
				_indexBundleHandler = _bundleHandlerFactory(_packName);
				if (_indexBundleHandler == null)
				{
					throw new NullReferenceException("IBundleHandler from factory is null");
				}
				Track(_indexBundleHandler.Download(OnIndexBundleDownloaded));
			});
		}

		private void OnIndexBundleDownloaded(IAsyncFunc<IDownloadProgress, IBundleCheckResult> operation)
		{
			Step(() =>
			{
				ThrowIfFailed(operation);
				BundleState state = operation.result.bundleState;
				if (state == BundleState.Unknown || state == BundleState.Absent)
				{
					Finish(new PackCheckResult(state == BundleState.Absent ? PackState.Absent : PackState.Unknown, null));
					return;
				}
				Track(_indexBundleHandler.Decompress(OnIndexBundleDecompressed));
			});
		}

		private void OnIndexBundleDecompressed(IAsyncAction<IProgress> operation)
		{
			Step(() =>
			{
				ThrowIfFailed(operation);
				Track(new PackHandlerLoadIndexBundle(_packName, _bundleHandlerFactory, OnIndexLoaded));
			});
		}

		private void OnIndexLoaded(IAsyncFunc<IProgress, Index> operation)
		{
			Step(() =>
			{
				ThrowIfFailed(operation);
				List<IBundleHandler> handlers = new List<IBundleHandler>();
				foreach (Index.AssetBundle bundle in operation.result.m_assetBundles)
				{
					if (bundle == null || bundle.m_urls == null || bundle.m_urls.Length < 1)
					{
						throw new NotSupportedException("Index.AssetBundle without url in pack " + _packName);
					}
					handlers.Add(_bundleHandlerFactory(Path.GetFileNameWithoutExtension(bundle.m_urls[0].TrimStart('.', '/'))));
				}
				_indexOperation = null;
				_downloadOperations = new List<IAsyncFunc<IDownloadProgress, IBundleCheckResult>>();
				_bundlesLeft = handlers.Count;
				if (_bundlesLeft == 0)
				{
					Finish(new PackCheckResult(PackState.Ready, 0));
					return;
				}
				foreach (IBundleHandler handler in handlers)
				{
					IAsyncFunc<IDownloadProgress, IBundleCheckResult> download = handler.Download(OnBundleDownloaded);
					if (!_downloadOperations.Contains(download))
					{
						_downloadOperations.Add(download);
					}
				}
			});
		}

		private void OnBundleDownloaded(IAsyncFunc<IDownloadProgress, IBundleCheckResult> operation)
		{
			if (!_downloadOperations.Contains(operation))
			{
				_downloadOperations.Add(operation);
			}
			if (--_bundlesLeft > 0)
			{
				return;
			}
			Step(() =>
			{
				if (_isCancelled)
				{
					throw new AsyncOperationCancelledException();
				}
				PackState packState = PackState.Ready;
				long? packSize = 0;
				foreach (IAsyncFunc<IDownloadProgress, IBundleCheckResult> download in _downloadOperations)
				{
					ThrowIfFailed(download);
					PackState bundleState = ToPackState(download.result.bundleState);
					if (bundleState < packState)
					{
						packState = bundleState;
					}
					packSize += download.result.bundleSize;
				}
				Finish(new PackCheckResult(packState, packSize));
			});
		}

		private static PackState ToPackState(BundleState state)
		{
			switch (state)
			{
				case BundleState.Absent:
					return PackState.Absent;
				case BundleState.AvailableOnline:
					return PackState.AvailableOnline;
				case BundleState.Compressed:
					return PackState.Compressed;
				case BundleState.Ready:
					return PackState.Ready;
				default:
					return PackState.Unknown;
			}
		}

		private void Track(IAsyncOperation operation)
		{
			if (operation == null)
			{
				throw new NullReferenceException("IBundleHandler operation is null");
			}
			if (!_isFinished)
			{
				_indexOperation = operation;
			}
		}

		private void ThrowIfFailed(IAsyncOperation operation)
		{
			if (_isCancelled)
			{
				throw new AsyncOperationCancelledException();
			}
			if (operation.exception != null)
			{
				throw operation.exception;
			}
		}

		// Runs one step of the download; an exception in it finishes the operation with that exception.
		private void Step(Action step)
		{
			try
			{
				step();
			}
			catch (Exception e)
			{
				Helper.RaiseException(ref _exception, e);
				Finish(null);
			}
		}

		private void Finish(IPackCheckResult packCheckResult)
		{
			if (_isFinished)
			{
				return;
			}
			_isFinished = true;
			_packCheckResult = packCheckResult;
			_indexBundleHandler = null;
			_indexOperation = null;
			Action<IAsyncFunc<IDownloadProgress, IPackCheckResult>> onFinished = _onFinished;
			_onFinished = null;
			if (onFinished != null)
			{
				onFinished.IterateOverInvocationList(this);
			}
		}

		void IAsyncOperation.Cancel()
		{
			if (!_isFinished && !_isCancelled)
			{
				_isCancelled = true;
				if (_indexOperation != null)
				{
					_indexOperation.Cancel();
				}
				if (_downloadOperations != null)
				{
					foreach (IAsyncFunc<IDownloadProgress, IBundleCheckResult> download in _downloadOperations.ToArray())
					{
						download.Cancel();
					}
				}
			}
		}

		IEnumerator IAsyncOperation.GetEnumerator()
		{
			while (!_isFinished)
			{
				yield return null;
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

		// Bytes of the pack's bundles downloaded so far, of those known.
		IDownloadProgress IAsyncFunc<IDownloadProgress, IPackCheckResult>.progress
		{
			get
			{
				if (_downloadOperations == null)
				{
					return new PresetDownloadProgress(_isFinished && _exception == null ? 1f : 0f, null, null);
				}
				long downloaded = 0;
				long? toDownload = 0;
				foreach (IAsyncFunc<IDownloadProgress, IBundleCheckResult> download in _downloadOperations.ToArray())
				{
					IDownloadProgress progress = download.progress;
					downloaded += progress != null && progress.bytesDownloaded.HasValue ? progress.bytesDownloaded.Value : 0;
					toDownload = progress != null ? toDownload + progress.bytesToDownload : null;
				}
				return new PresetDownloadProgress(null, downloaded, toDownload);
			}
		}

		IPackCheckResult IAsyncFunc<IDownloadProgress, IPackCheckResult>.result
		{
			get { return _packCheckResult; }
		}

		public override string ToString()
		{
			return Helper.DumpToString(this, new Dictionary<string, object> { { "packName", _packName } });
		}
	}
}
