using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenmetor.AssetBundles.Internal;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;

namespace Zenmetor.AssetBundles
{
	// Bundles that Unity's cache holds: a compressed bundle of the local bundle folder (temporaryCachePath/AssetBundles)
	// is cached under its file url when it is decompressed, and loaded from there.
	public sealed class UnityCache : IUnityCache
	{
		private readonly ICoroutineStarter _coroutineStarter;
		private readonly string _folder;

		public UnityCache(ICoroutineStarter coroutineStarter)
		{
			if (coroutineStarter == null)
			{
				throw new ArgumentNullException("ICoroutineStarter is null");
			}
			_coroutineStarter = coroutineStarter;
			_folder = Path.Combine(Application.temporaryCachePath, "AssetBundles");
		}

		public bool Check(string bundleName)
		{
			if (bundleName == null)
			{
				throw new ArgumentNullException("Asset bundle name is null");
			}
			return Caching.IsVersionCached(Helper.FixUrlToSupportWWW("file://" + Path.Combine(_folder, bundleName) + ".unity3d"), Helper.UNITY_CACHE_ASSET_BUNDLE_VERSION);
		}

		public IAsyncFunc<IProgress, IBundle> Load(string bundleName, Action<IAsyncFunc<IProgress, IBundle>> onFinished)
		{
			if (bundleName == null)
			{
				throw new ArgumentNullException("Asset bundle name is null");
			}
			return new UnityCacheLoadBundle(Path.Combine(_folder, bundleName), _coroutineStarter, onFinished);
		}

		public override string ToString()
		{
			return Helper.DumpToString(this, new Dictionary<string, object> { { "folder", _folder } });
		}
	}
}
