using System;
using System.Collections.Generic;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
	// The local bundle cache: one folder of downloaded bundles and Unity's cache, shared by every pack handler, and
	// the clean-up of the bundles that no listed pack needs any more.
	public class LocalBundlesRepositoryCacheManager : ILocalBundlesCacheManager, ILocalBundlesRepositoryFactory
	{
		private readonly string _cacheDirectory;
		private readonly Func<string, ICleanableLocalRepository> _localRepositoryFactory;
		private readonly Func<ICleanableUnityCache> _unityCacheFactory;
		private readonly ICleanUpOperationFactory _cleanUpOperationFactory;
		private ICleanableLocalRepository _localRepository;
		private ICleanableUnityCache _unityCache;

		public LocalBundlesRepositoryCacheManager(string cacheDirectory, Func<string, ICleanableLocalRepository> localRepositoryFactory, Func<ICleanableUnityCache> unityCacheFactory, ICleanUpOperationFactory cleanUpOperationFactory)
		{
			_cacheDirectory = cacheDirectory;
			_localRepositoryFactory = localRepositoryFactory;
			_unityCacheFactory = unityCacheFactory;
			_cleanUpOperationFactory = cleanUpOperationFactory;
		}

		public ILocalRepository GetLocalRepository()
		{
			return LocalRepository;
		}

		public IUnityCache GetUnityCache()
		{
			return UnityCache;
		}

		public ICleanUpOperation CleanUp(IList<string> packsToKeep, Action<ICleanUpOperation> onFinish)
		{
			return _cleanUpOperationFactory(_cacheDirectory, LocalRepository, UnityCache, packsToKeep, onFinish);
		}

		private ICleanableLocalRepository LocalRepository
		{
			get { return _localRepository ?? (_localRepository = _localRepositoryFactory(_cacheDirectory)); }
		}

		private ICleanableUnityCache UnityCache
		{
			get { return _unityCache ?? (_unityCache = _unityCacheFactory()); }
		}
	}
}
