using System.IO;
using UnityEngine;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
	// Makes the handler of a pack from its url, {folder}/{pack}: the folder on the content server holds the pack's
	// bundles (a new variant of a pack goes to a new folder); downloaded bundles are kept in the local bundle cache,
	// bundles built into the application are found in StreamingAssets.
	public static class PackHandlerFactory
	{
		public static IPackHandler Create(string url)
		{
			string bundle;
			string variant;
			ParseUrl(url, out bundle, out variant);
			IOnlineRepository onlineRepository = new OnlineRepository(variant, DependencyRegistration.coroutineStarter, DependencyRegistration.checkFactory, DependencyRegistration.transactionalDownloadToFileFactory);
			ILocalRepository localRepository = DependencyRegistration.repositoryFactory.GetLocalRepository();
			IUnityCache unityCache = DependencyRegistration.repositoryFactory.GetUnityCache();
			IStreamingAssetsRepository streamingAssetsRepository = new StreamingAssetsRepository(Application.streamingAssetsPath, DependencyRegistration.coroutineStarter);
			return new PackHandler(bundle, name => new BundleHandler(name, onlineRepository, localRepository, streamingAssetsRepository, unityCache));
		}

		// Splits a pack url into the pack's name (its index bundle) and its variant, the folder that holds it.
		public static void ParseUrl(string url, out string bundle, out string variant)
		{
			int slash = url.LastIndexOf('/');
			variant = slash >= 0 ? url.Substring(0, slash) : string.Empty;
			bundle = Path.GetFileNameWithoutExtension(url.Substring(slash + 1));
		}
	}
}
