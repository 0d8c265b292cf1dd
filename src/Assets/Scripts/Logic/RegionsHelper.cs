/*
 * Provides lookups over the region list from Regions.xml, the preload-image config and the flag
 * config, and works out which asset bundle packs a region needs. Each config is loaded lazily on
 * first access through the instance's private properties and cached until ResetConfigs clears all
 * three; the next access then reloads it. The region list is sorted by number on load, so the
 * index lookups work on positions in ascending number order. Pack checks combine the region's own
 * dependencies with packs for the weapons in the player's slots, and LoadRegionPack turns that
 * result into a callback, a restart prompt, a download popup or an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicContent;
using Zenmetor.Localization;
using UnityEngine;

public class RegionsHelper : Singleton<RegionsHelper>
{
    private RegionsConfig _regionsConfig;

	private RegionPreloadImagesConfig _regionPreloadImagesConfig;

    private RegionFlagsConfig _regionFlagsConfig;

	public enum ShowWeaponInStoreState
	{
		ShowWeaponInStoreForAllRegions,
		ShowWeaponInStoreForCurrentRegion,
		ShowWeaponInStoreForOpenedRegion
	};

	public ShowWeaponInStoreState StateShowWeaponInStore = ShowWeaponInStoreState.ShowWeaponInStoreForOpenedRegion;

    public const string CONFIG_FILENAME = "Assets/Configs/XML/Regions.xml";
    
    public static RegionsConfig LoadInstance()
    {
        RegionsConfig configs =
            Utils.DeserializeObject<RegionsConfig>(CONFIG_FILENAME);

        return configs;
    }

    public static RegionsConfig Config
    {
        get { return Singleton<RegionsHelper>.Instance.RegionsConfig; }
    }

    private RegionsConfig RegionsConfig
    {
        get
        {
            if (_regionsConfig == null)
            {
				// Sorting right after loading means every later lookup sees regions in ascending
				// number order; the comparison returns -1, 1 or 0, and List.Sort is not stable, so
				// regions with equal numbers may end up in either order.
				_regionsConfig = RegionsConfig.LoadInstance();

				//для того чтобы был один сорт регионов в конфиге
				_regionsConfig.items.Sort(delegate(RegionData a, RegionData b) 
				{ return a.number < b.number ? -1 : a.number > b.number ? 1 : 0;});
			}
            return _regionsConfig;
        }
    }

    public static RegionPreloadImagesConfig PreloadImagesConfig
    {
		get { return Singleton<RegionsHelper>.Instance.RegionPreloadImagesConfig; }
    }

    private RegionPreloadImagesConfig RegionPreloadImagesConfig
    {
        get
        {
            if (_regionPreloadImagesConfig == null)
            {
				_regionPreloadImagesConfig = RegionPreloadImagesConfig.LoadInstance();
            }
            return _regionPreloadImagesConfig;
        }
    }

	public static RegionFlagsConfig FlagsConfig
	{
		get { return Singleton<RegionsHelper>.Instance.RegionFlagsConfig; }
	}

	private RegionFlagsConfig RegionFlagsConfig
	{
		get
		{
			if (_regionFlagsConfig == null)
			{
				_regionFlagsConfig = RegionFlagsConfig.LoadInstance();
			}
			return _regionFlagsConfig;
		}
	}

	public RegionData FindRegionByIndex(int regionIndex)
    {
		RegionData region = null;
		// Out-of-range indexes give null instead of throwing: with 5 regions, indexes 0 to 4
		// return a region, while -1 and 5 return null.
		if (0 <= regionIndex && regionIndex < RegionsConfig.items.Count)
        {
			region = RegionsConfig.items[regionIndex];
        }

        return region;
    }

    public RegionData GetRegionByIndex(int regionIndex)
    {
        RegionData region = FindRegionByIndex(regionIndex);
        return region;
    }

    public RegionData GetRegionByNumber(int regionNumber)
    {
        // List.Find returns the first region with this number in sorted order, or null when none
        // matches.
        RegionData region = RegionsConfig.items.Find(r => r.number == regionNumber);
		return region;
    }

    public RegionData GetRegionById(string regionId)
    {
        RegionData region = FindRegionById(regionId);
        return region;
    }


    public string GetRegionIdByIndex(int regionIndex)
    {
        RegionData region = FindRegionByIndex(regionIndex);

        // Callers get an empty string rather than null when the index is out of range.
        return (region != null) ? region.RegionID : string.Empty;
    }

    public RegionData FindRegionById(string regionId)
    {
        return RegionsConfig.items.Find(r => r.RegionID == regionId);
    }

    public static int GetRegionsCount()
    {
		return Config.items.Count;
    }

    public static int RegionId2Index(string regionId)
    {
		RegionData regionData = Singleton<RegionsHelper>.Instance.FindRegionById(regionId);
        // Returns -1 when no region has this id.
        return (regionData != null) ? regionData.Index : -1;
    }

    public Texture2D GetDefaultMapBackground()
    {
        // Uses the first region in number order; when it has no preload background, the
        // "MapBackgroundLocked" resource is loaded instead.
        RegionData firstRegionData = GetRegionByIndex(0);
        Texture2D background = firstRegionData.RegionPreloadImages.GetMapBackground();
       
        if ( null ==  background)
        {
            background = GetMapBackground("MapBackgroundLocked");
        }
        return background;
    }

    public static Texture2D GetMapBackground(string path)
    {
        string regionBackgroundPath = path;
		
		Texture2D data = ResourcesManager.Load<Texture2D>(regionBackgroundPath);
		return data;
    }

    public RegionData GetRegionDataBySceneName(string sceneName)
    {
		// Matches a region whose Scenes array contains the exact scene name; regions with a null
		// Scenes array are skipped rather than throwing, and the first match in number order wins.
		return RegionsConfig.items.Find(region => region.Scenes != null
			&& Array.FindIndex(region.Scenes, s => s == sceneName) >= 0);
    }

	public static bool IsLockedByWeaponsForRegion(MissionData missionData, int regionIdx)
	{
        // Story missions are always checked; heroic daily, heroic elite and ladder missions are
        // checked only when the player config flag is set, and every other class is never locked.
        // For each blocking entry, the player's weapon of the matching type must have the region
        // inside its FirstRegionFromZero..LastRegionFromZero range. For example, a range of 2..4
        // locks region 5. A missing weapon does not lock.
        if (missionData.Class == MissionClass.STORY || ((missionData.Class == MissionClass.HEROIC_DAILY ||  missionData.Class == MissionClass.HEROIC_ELITE ||  missionData.Class == MissionClass.LADDER) && PlayerHelper.Config.LadderWeaponResctictionByRegion))
        {
			for (int i = 0; i < missionData.BlockingsList.Length; ++i)
			{
				PlayerWeaponData weaponId = MainSingleton.PlayerData.GetWeaponDataForType(missionData.GetWeaponTypeByBlockingId(i));
				if (weaponId != null)
				{
					if (weaponId.FirstRegionFromZero > regionIdx ||
						weaponId.LastRegionFromZero < regionIdx)
						return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// First looks for a region that lists the current scene. Failing that, it tries the scene
	/// name's first two underscore-separated parts and then its first part alone, each accepted
	/// only if some vehicle config uses it as a region. For example, scene "A_B_C" tries "A_B" and
	/// then "A". The method returns null when nothing matches.
	/// </summary>
	public static string GetCurrentRegion(){
		string sceneName = MissionsHelper.GetCurrentSceneName();
		RegionData region = Singleton<RegionsHelper>.Instance.GetRegionDataBySceneName(sceneName);
		if(region != null){
			return region.RegionID;
		}
		else if(sceneName.Split('_').Length > 1 && Singleton<AIConfiguration>.Instance.VehiclesConfig.items.Find(v=>v.Region == sceneName.Split('_')[0] + "_" + sceneName.Split('_')[1]) != null){
			return sceneName.Split('_')[0] + "_" + sceneName.Split('_')[1];
		} else if(Singleton<AIConfiguration>.Instance.VehiclesConfig.items.Find(v => v.Region == sceneName.Split('_')[0]) != null){
			return sceneName.Split('_')[0];
		}


		return null;
	}

    public IList<string> GetAllPacksUrlsForRegions()
    {
        // The HashSet drops packs shared by several regions before they are turned into URLs.
        HashSet<string> result = new HashSet<string>();

        for (int i = 0; i < RegionsConfig.items.Count; i++)
        {
            result.AddListToHashSet(RegionsConfig.items[i].GetDependancies());
        }

        return  AssetBundlePacksProvider.GetPackUrlsForPacks(result.ToList());
    }
	
    public bool IsRegionLoaded(int indexRegion)
    {
        RegionData r = FindRegionByIndex(indexRegion);

        // Builds the same pack set as LoadRegionPack: the region's packs plus the packs for each
        // weapon slot. The number of slots comes from the player config's WeaponTypes length, and
        // empty slots are skipped.
        HashSet<string> resultPacks = new HashSet<string>();

        //пакеты региона
        resultPacks.AddListToHashSet(r.GetDependancies());

        //пакеты оружия
        for (int i = 0; i < PlayerHelper.Config.WeaponTypes.Length; i++)
        {
            PlayerWeaponData weaponData = MainSingleton.PlayerData.GetWeaponDataFromSlot(i);

            if (weaponData != null)
            {
                resultPacks.AddListToHashSet(AssetBundlePacksProvider.GetAllPacksForEntity(weaponData.Id));
            }
        }

        return AssetBundlePacksProvider.ArePacksReadyOrLoaded(AssetBundlePacksProvider.GetPackUrlsForPacks(resultPacks.ToList()));
    }

    public void LoadRegionPack(RegionData regionData, Action onSuccess)
    {
        HashSet<string> resultPacks = new HashSet<string>();

        //пакеты региона
        resultPacks.AddListToHashSet(regionData.GetDependancies());

        //пакеты оружия
        for (int i = 0; i < PlayerHelper.Config.WeaponTypes.Length; i++)
        {
            PlayerWeaponData weaponData = MainSingleton.PlayerData.GetWeaponDataFromSlot(i);

            if (weaponData != null)
            {
                resultPacks.AddListToHashSet(AssetBundlePacksProvider.GetAllPacksForEntity(weaponData.Id));
            }
        }

        IList<string> neededPackUris = AssetBundlePacksProvider.GetPackUrlsForPacks(resultPacks.ToList());
        // The order of checks is: packs ready, then changed content, then network. Only the ready
        // case and the download popup receive onSuccess; the restart and no-connection branches
        // never invoke it.
        bool arePacksReadyOrLoaded = AssetBundlePacksProvider.ArePacksReadyOrLoaded(neededPackUris);
		if (arePacksReadyOrLoaded)
		{
			onSuccess.InvokeEvent();
		}
		else if (DynamicContentManager.ArePacksChanged())
		{
			InfoPopup pop = InfoPopup.Open();
			pop.Init(Strings.GetString("Content was updated!"), Strings.GetString("Please restart the game to apply update changes."));
			// With the close button disabled, the restart button is the only way out of the popup.
			pop.closeButtonEnabled = false;
			pop.AddButton(Strings.GetString("IDS_APP_RESTART_BTN"), UIMainButton.Style.Positive, () => Boot.Restart(), true);
		}
		else if (Utils.IsNetworkReachable())
		{
			// The popup receives pack ids, not the URLs computed above, together with the success
			// callback.
			RegionDownloadPopup.Open().Init(regionData, resultPacks.ToList(), onSuccess, null);
		}
		else
		{
			MainSingleton.NUI.ShowDownloadErrorPopup(NetworkToastType.INFO_CONTENT_DOWNLOAD_NO_CONNECTION);
		}
    }

    /// <summary>
    /// Combines the packs registered for the region id with the packs of the enemies, vehicles and
    /// speakers tied to the region through configs. The HashSet removes duplicates between the two
    /// sources, so the order of the returned list is not defined.
    /// </summary>
    public static IList<string> GetRegionDependancies(RegionData regionData)
    {
        HashSet<string> resultPacks = new HashSet<string>();
        
        IList<string> allRegionResources = AssetBundlePacksProvider.GetAllPacksForEntity(regionData.RegionID);
        foreach (var resource in allRegionResources)
        {
            resultPacks.Add(resource);
        }

        IList<string> dependanciesThroughConfig = GetRegionDependanciesThroughConfigs(regionData.RegionID);
        foreach (var resource in dependanciesThroughConfig)
        {
            resultPacks.Add(resource);
        }

        return resultPacks.ToList();
    }

    private static void AddAllPacksForEntity(List<string> result, string entityId)
    {
        // Null or empty entity ids are skipped; duplicates are kept here and removed by the
        // HashSet in GetRegionDependancies.
        if (!string.IsNullOrEmpty(entityId))
        {
            var packs = AssetBundlePacksProvider.GetAllPacksForEntity(entityId);
            for (int i = 0; i < packs.Count; i++)
            {
                result.Add(packs[i]);
            }
        }
    }

    private static IList<string> GetRegionDependanciesThroughConfigs(string regionID)
    {
        List<string> res = new List<string>();

        foreach (var item in AIConfiguration.Instance.EnemiesConfig.items)
        {
            if (item.RegionID == regionID)
            {
                AddAllPacksForEntity(res, item.EnemyID);
            }
        }

        foreach (var item in AIConfiguration.Instance.VehiclesConfig.items)
        {
            if (item.Region == regionID)
            {
                AddAllPacksForEntity(res, item.VehicleID);
            }
        }

        foreach (var item in StorylineHelper.SpeakerConf.items)
        {
            // A speaker with no region list counts for every region, so its packs join each
            // region's dependencies.
            bool hasEmptyConfig = item.regionIds == null || item.regionIds.Length == 0;
            bool regionIsInList = item.regionIds != null && item.regionIds.Contains(regionID);

            if (hasEmptyConfig || regionIsInList)
            {
                AddAllPacksForEntity(res, item.speakerId);
            }
        }

        return res;
    }

    /// <summary>
    /// All three cached configs are dropped together; the next access to any of them reloads it
    /// from its file, and the region list is sorted again.
    /// </summary>
    public void ResetConfigs()
    {
        _regionsConfig = null;
        _regionPreloadImagesConfig = null;
        _regionFlagsConfig = null;
    }
}
