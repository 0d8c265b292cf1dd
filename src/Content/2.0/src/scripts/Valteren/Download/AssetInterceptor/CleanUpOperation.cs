/*
 * Works out which local asset bundles are still needed, then asks the local repository and the
 * Unity cache to drop the rest. The constructor starts CleanUpRoutine at once through the
 * coroutine starter, so callers wait by iterating the object or through onFinish. For each pack
 * whose bundle file exists locally, the routine loads that bundle through the Unity cache, reads
 * the pack's index asset and adds every bundle listed there to the keep list. Once all packs are
 * read, deletion runs only if no index failed, then isFinished is set and onFinish is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Zenmetor.AsyncOperations;
using Zenmetor.AsyncOperations.Coroutines;
using UnityEngine;
using Zenmetor.AssetBundles;
using Index = Zenmetor.AssetBundles.Index;
using Zenmetor.AssetBundles.Internal;

namespace DynamicContent
{
	public class CleanUpOperation : IAsyncOperation, ICleanUpOperation
	{
		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("App.DLC.BundlesCacheManagerLogger");
			}
		}

		public CleanUpOperation(ICoroutineStarter coroutineStarter, string localRepositoryPath, ICleanableLocalRepository localRepository, ICleanableUnityCache unityCache, IEnumerable<string> packsToKeep, Action<ICleanUpOperation> onFinish)
		{
			coroutineStarter.StartCoroutine(CleanUpRoutine(localRepositoryPath, localRepository, unityCache, packsToKeep, onFinish));
		}

		#region IAsyncOperation

		public bool isFinished{get;private set;}

		public void Cancel()
		{
		}

		public IEnumerator GetEnumerator()
		{
			while(!isFinished)
			{
				yield return null;
			}
		}

		#endregion

		#region IAsyncFunc
		
		public System.Exception exception{get ; private set;}
		
		#endregion

		private IEnumerator CleanUpRoutine(string localRepositoryPath, ICleanableLocalRepository localRepository, ICleanableUnityCache unityCache, IEnumerable<string> packsToKeep, Action<ICleanUpOperation> onFinish)
		{
			//LocalBundles to keep
			IList<string> bundlesToKeep = new List<string>();
			
			// Each pack is treated as a path and only its file name is used: a pack "packs/forest"
			// maps to localRepositoryPath/forest.unity3d.
			foreach(var pack in packsToKeep)
			{
				//pack is the rbPath
				var packBundleName = Path.GetFileName(pack) + ".unity3d";
				var packBundlePath = Path.Combine(localRepositoryPath, packBundleName);

				// Packs with no local file are skipped, so neither they nor any bundles in their
				// index join the keep list.
				if(File.Exists(packBundlePath))
				{
					bundlesToKeep.Add(packBundleName);
					
					var www = WWW.LoadFromCacheOrDownload("file:///" + packBundlePath, 0); //make sure the pack bundle is added to the cache
					while(!www.isDone)
					{
						yield return null;
					}

					// On a load error the pack's own bundle is already kept, but the bundles named
					// in its index are not added.
					if(!string.IsNullOrEmpty(www.error))
					{
						//failed to load from cache
						continue;
					}

					var bundle = www.assetBundle;

					try
					{
						// For example, "Packs/Forest.pack" gives the asset name "forest" followed
						// by the index suffix.
						var packIndexName = Path.GetFileNameWithoutExtension(pack).ToLower() + RTUtils.indexAssetNameSuffix;
						var packIndex = bundle.Load(packIndexName) as TextAsset;

						using(var stream = new MemoryStream(packIndex.bytes))
						{
							var index = Index.LoadInstance(stream);

							// TrimStart removes every leading dot and slash, so
							// "./bundles/a.unity3d" becomes "bundles/a.unity3d".
							foreach(string bundleName in index.m_assetBundles.Select(item => item.m_urls[0].TrimStart('.', '/')))
							{
								bundlesToKeep.Add(bundleName);
							}
						}
					}
					catch(Exception e)
					{
						// Only the most recent failure is kept, and the loop goes on with the
						// remaining packs.
						exception = e;
					}
					finally
					{
						bundle.Unload(true);
					}
				}
			}

			bundlesToKeep.Distinct();

			try
			{
				// After a failed index the keep list lacks that pack's bundles, so deletion is
				// skipped entirely.
				if(exception == null)
				{
					// The repository's return value goes straight to the cache clean-up, so both
					// act on the same set.
					var bundlesToDelete = localRepository.CleanUp(bundlesToKeep);

					///Clear cache
					unityCache.CleanUp(bundlesToDelete);
				}
			}
			catch(Exception)
			{
			}

			isFinished = true;

			if(onFinish != null)
			{
				onFinish(this);
			}
		}
	}
}
