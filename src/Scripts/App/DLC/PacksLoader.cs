/*
 * Tracks which region's asset packs are loaded and loads a region's packs in a coroutine.
 * LoadAllReadyPacksForRegion is the entry point. While SmartPacksLoad is false, which its getter
 * returns, it only marks the region as loaded. Otherwise it compares the requested region with
 * CurrentLoadedRegionId and, on a mismatch, starts ChangeRegion. ChangeRegion unloads the current
 * packs, loads the new ones, and then either records them through SetCurrentRegion or shows a
 * blocking error popup. GetAllPacksUrlExceptRegions separately splits the full pack list into
 * region-only packs and the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.AsyncOperations;
using Zenmetor.AssetBundles;
using Zenmetor.Localization;
using UnityEngine;

namespace DynamicContent
{
	public class PacksLoader
	{
		public class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				LoggerSingleton<Logger>.SetLoggerName("App.DLC.PacksLoader");
			}
		}

		private IList<IPack> _loadedPacks;

		public string CurrentLoadedRegionId { get; private set; }

		public bool IsRegionLoaded { get; private set; }

		public static bool SmartPacksLoad
		{
			get
			{
				return false;
			}
		}

		public PacksLoader()
		{
			CurrentLoadedRegionId = string.Empty;
			IsRegionLoaded = false;
		}

		/// <summary>
		/// The out list receives the region pack URLs minus any URL also used by weapons or events,
		/// and the result is every pack URL minus that list. For example, all {a,b,c}, regions
		/// {b,c} and weapons {c} give out {b} and a result of {a,c}. IList.Remove drops only the
		/// first matching entry, and the result's order follows the HashSet, not the input.
		/// </summary>
		public static IList<string> GetAllPacksUrlExceptRegions(out IList<string> allPackUrlsForRegions)
		{
			HashSet<string> hashSet = Util.ToHashSet(AssetBundlePacksProvider.GetAllPackUrls());
			allPackUrlsForRegions = Singleton<RegionsHelper>.Instance.GetAllPacksUrlsForRegions();
			IList<string> allPacksUrlsForWeapons = Singleton<WeaponManager>.Instance.GetAllPacksUrlsForWeapons();
			IList<string> allPacksUrlsForEvents = Singleton<WeaponManager>.Instance.GetAllPacksUrlsForEvents();
			for (int i = 0; i < allPacksUrlsForWeapons.Count; i++)
			{
				allPackUrlsForRegions.Remove(allPacksUrlsForWeapons[i]);
			}
			for (int j = 0; j < allPacksUrlsForEvents.Count; j++)
			{
				allPackUrlsForRegions.Remove(allPacksUrlsForEvents[j]);
			}
			for (int k = 0; k < allPackUrlsForRegions.Count; k++)
			{
				hashSet.Remove(allPackUrlsForRegions[k]);
			}
			return hashSet.ToList();
		}

		/// <summary>
		/// Each stored pack is unloaded with true and the list is dropped, so a repeated call
		/// leaves the packs alone and only clears the id again.
		/// </summary>
		public void UnloadCurrentRegion()
		{
			if (SmartPacksLoad)
			{
				CurrentLoadedRegionId = string.Empty;
				if (_loadedPacks != null)
				{
					foreach (IPack loadedPack in _loadedPacks)
					{
						loadedPack.Unload(true);
					}
					_loadedPacks = null;
				}
				LogInfoOpenDescriptors();
			}
		}

		public void SetCurrentRegion(string regionId, IList<IPack> loadedPacks)
		{
			if (SmartPacksLoad)
			{
				CurrentLoadedRegionId = regionId;
				_loadedPacks = loadedPacks;
				LogInfoOpenDescriptors();
			}
		}

		/// <summary>
		/// Analytics failure is reported only when both arguments are non-null. The popup appears
		/// only if a Loading instance exists, and it has its close button and tap-outside closing
		/// disabled, so the user cannot dismiss it.
		/// </summary>
		private void Error(Exception exception, ILoadRegionEvent analyticsEvent)
		{
			if (exception != null && analyticsEvent != null)
			{
				analyticsEvent.Failure(exception);
			}
			if (SingletonSpawningMonoBehaviour<Loading>.Exists)
			{
				SingletonSpawningMonoBehaviour<Loading>.Instance.SetRegularWindowPriority();
				InfoPopup infoPopup = InfoPopup.Open();
				infoPopup.closeOnTapOutsideOfWindow = false;
				infoPopup.Init(Strings.GetString("IDS_PACKS_LOADING_FAILED_TITLE"), Strings.GetString("IDS_PACKS_LOADING_FAILED_TEXT"));
				infoPopup.closeButtonEnabled = false;
			}
		}

		private IEnumerator ChangeRegion(string regionId)
		{
			// Defers the region switch by one frame after the coroutine is started.
			yield return null;
			UnloadCurrentRegion();
			Console.WriteLine("a");
			ILoadRegionEvent analyticsEvent = DependencyRegistration.loadRegionEventFactory(regionId);
			IList<string> allPackUrlsForRegion = AssetBundlePacksProvider.GetPackUrlsForPacks(Singleton<RegionsHelper>.Instance.GetRegionById(regionId).GetDependancies());
			IAsyncFunc<IProgress, IList<IPack>> load = DependencyRegistration.packListHandlerFactory(allPackUrlsForRegion).Load(null);
			// Polls the async load once per frame until it reports finished.
			while (!load.isFinished)
			{
				yield return null;
			}
			if (load.exception == null)
			{
				SetCurrentRegion(regionId, load.result);
				IsRegionLoaded = true;
				analyticsEvent.Success();
			}
			else
			{
				// On failure IsRegionLoaded stays false, and CurrentLoadedRegionId stays empty
				// because of the unload above.
				Error(load.exception, analyticsEvent);
			}
		}

		public void LoadAllReadyPacksForRegion(string regionId)
		{
			if (!SmartPacksLoad)
			{
				IsRegionLoaded = true;
				return;
			}
			// Requesting the region that is already current leaves everything as is and only
			// reports it as loaded.
			IsRegionLoaded = CurrentLoadedRegionId == regionId;
			if (!IsRegionLoaded)
			{
				DependencyRegistration.coroutineStarter.StartCoroutine(ChangeRegion(regionId));
			}
		}

		public static void LogInfoOpenDescriptors()
		{
		}

		public static void LogErrorOpenDescriptors()
		{
		}

		public static string GetOpenDescriptorsString()
		{
			return "Open files: unsupported platform";
		}
	}
}
