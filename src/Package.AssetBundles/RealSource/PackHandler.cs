using System;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles.Internal;

namespace Zenmetor.AssetBundles
{
	// The operations on one pack; each bundle of the pack (its index bundle is named as the pack) is handled by a
	// bundle handler from the factory.
	public sealed class PackHandler : IPackHandler
	{
		private readonly string _packName;
		private readonly Func<string, IBundleHandler> _bundleHandlerFactory;

		public PackHandler(string packName, Func<string, IBundleHandler> bundleHandlerFactory)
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
		}

		public IAsyncFunc<IPackCheckResult> CheckReady(Action<IAsyncFunc<IPackCheckResult>> onFinished)
		{
			return new PackHandlerCheckPackReady(_packName, _bundleHandlerFactory, onFinished);
		}

		public IAsyncFunc<IPackCheckResult> CheckCompressed(Action<IAsyncFunc<IPackCheckResult>> onFinished)
		{
			return new PackHandlerCheckPackCompressed(_packName, _bundleHandlerFactory, onFinished);
		}

		public IAsyncFunc<IPackCheckResult> CheckOnline(Action<IAsyncFunc<IPackCheckResult>> onFinished)
		{
			return new PackHandlerCheckPackOnline(_packName, _bundleHandlerFactory, onFinished);
		}

		public IAsyncFunc<IDownloadProgress, IPackCheckResult> Download(Action<IAsyncFunc<IDownloadProgress, IPackCheckResult>> onFinished)
		{
			return new PackHandlerDownloadPack(_packName, _bundleHandlerFactory, onFinished);
		}

		public IAsyncAction<IProgress> Decompress(Action<IAsyncAction<IProgress>> onFinished)
		{
			return new PackHandlerDecompressPack(_packName, _bundleHandlerFactory, onFinished);
		}

		public IAsyncFunc<IProgress, IPack> Load(Action<IAsyncFunc<IProgress, IPack>> onFinished)
		{
			return new PackHandlerLoadPack(_packName, _bundleHandlerFactory, onFinished);
		}

		public override string ToString()
		{
			return Helper.DumpToString(this, new System.Collections.Generic.Dictionary<string, object> { { "packName", _packName } });
		}
	}
}
