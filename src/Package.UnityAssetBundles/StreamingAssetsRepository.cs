using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles
{
	// Bundles built into the application (Assets/StreamingAssets): an uncompressed one ("UnityRaw") is ready to load
	// from there; a compressed one is cached through Unity's cache.
	public sealed class StreamingAssetsRepository : IStreamingAssetsRepository
	{
		private readonly string _path;
		private readonly ICoroutineStarter _coroutineStarter;

		public StreamingAssetsRepository(string path, ICoroutineStarter coroutineStarter)
		{
			if (path == null)
			{
				throw new ArgumentNullException("Path is null");
			}
			if (coroutineStarter == null)
			{
				throw new ArgumentNullException("ICoroutineStarter is null");
			}
			_path = path;
			_coroutineStarter = coroutineStarter;
		}

		public ILocalCheckResult CheckReady(string bundleName)
		{
			string file = FileOf(bundleName);
			if (!File.Exists(file))
			{
				return new LocalCheckResult(LocalBundleState.Absent, null);
			}
			long size = new FileInfo(file).Length;
			return new LocalCheckResult(HeaderOf(file) == "UnityRaw" ? LocalBundleState.Ready : LocalBundleState.Compressed, size);
		}

		public IAsyncFunc<ILocalCheckResult> CheckCompressed(string bundleName, Action<IAsyncFunc<ILocalCheckResult>> onFinished)
		{
			if (CheckReady(bundleName).localBundleState == LocalBundleState.Compressed)
			{
				return new StreamingAssetsRepositoryCheckCompressedBundle(UrlOf(bundleName), _coroutineStarter, onFinished);
			}
			return new PresetAsyncFunc<ILocalCheckResult>(CheckReady(bundleName), null, null, null, onFinished);
		}

		public IBundle Load(string bundleName)
		{
			UnityEngine.AssetBundle assetBundle = UnityEngine.AssetBundle.CreateFromFile(FileOf(bundleName));
			if (assetBundle == null)
			{
				throw new NotSupportedException("File " + bundleName + " is not uncompressed asset bundle");
			}
			return new RealBundle(assetBundle, _coroutineStarter);
		}

		public IAsyncAction<IProgress> Cache(string bundleName, Action<IAsyncAction<IProgress>> onFinished)
		{
			return new WWWCache(UrlOf(bundleName), _coroutineStarter, onFinished);
		}

		public IAsyncAction<IProgress> Decompress(string bundleName, string localPath, Action<IAsyncAction<IProgress>> onFinished)
		{
			throw new NotImplementedException("IStreamingAssetsRepository.Decompress would be supported in a future release");
		}

		private string FileOf(string bundleName)
		{
			if (bundleName == null)
			{
				throw new ArgumentNullException("Asset bundle name is null");
			}
			return Path.Combine(_path, bundleName) + ".unity3d";
		}

		private string UrlOf(string bundleName)
		{
			return Helper.FixUrlToSupportWWW("file://" + FileOf(bundleName));
		}

		private static string HeaderOf(string file)
		{
			using (FileStream stream = File.OpenRead(file))
			{
				byte[] header = new byte[8];
				int read = stream.Read(header, 0, header.Length);
				return Encoding.ASCII.GetString(header, 0, read);
			}
		}

		public override string ToString()
		{
			return Helper.DumpToString(this, new Dictionary<string, object> { { "path", _path } });
		}
	}
}
