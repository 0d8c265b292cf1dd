/*
 * Contracts for pruning locally cached packs: a manager starts a cleanup that keeps the named
 * packs, a factory supplies the local repository and Unity cache, and cleanable variants of both
 * expose removal calls.
 */
using System.Collections.Generic;
using Zenmetor.AssetBundles;

namespace DynamicContent
{
	public interface ILocalBundlesCacheManager
	{
		ICleanUpOperation CleanUp(IList<string> packsToKeep, System.Action<ICleanUpOperation> onFinish);
	}

	public interface ILocalBundlesRepositoryFactory
	{
		ILocalRepository GetLocalRepository();
		IUnityCache GetUnityCache();
	}

	public interface ICleanableLocalRepository : ILocalRepository
	{
		IEnumerable<string> CleanUp(IEnumerable<string> packsToKeep);
	}

	public interface ICleanableUnityCache : IUnityCache
	{
		void CleanUp(IEnumerable<string> bundlesToDelete);
	}

	/// <summary>
	/// Builds a cleanup operation from the repository path, both cleanable stores and the packs to
	/// keep.
	/// </summary>
	public delegate ICleanUpOperation ICleanUpOperationFactory(string localRepositoryPath, ICleanableLocalRepository localRepository, ICleanableUnityCache unityCache, IEnumerable<string> packsToKeep, System.Action<ICleanUpOperation> onFinish);
}
