/*
 * Answers mission questions from lazily loaded configs: which missions a region holds per class
 * and weapon, which mission comes next, what rewards and difficulty apply, and whether missions
 * are locked. Most lookups funnel through the GetMissionsData overloads, which copy and filter the
 * shared MissionConfig.items list. Player progress from MainSingleton.LevelProgression picks
 * indices into those lists: story progress scales grind rewards and difficulty, and grind win
 * counts rotate through grind missions. Grind and heroic missions are built by cloning a base
 * MissionData and overlaying fields. Heroic clones are appended to the cached mission list, and
 * ResetConfigs drops all cached configs so the next access reloads them.
 */
using Zenmetor.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Reached through Singleton&lt;MissionsHelper&gt;.Instance, so every caller shares one set of
/// cached configs and the heroic clones added to them.
/// </summary>
public class MissionsHelper : Singleton<MissionsHelper>
{
    #region cached config

    /// <summary>
    /// Each config field stays null until its property is first read. Only ResetConfigs sets them
    /// back to null.
    /// </summary>
    private HeroicEventsConfig _heroicEventsConfig;
    private HeroicMissionsConfig _heroicMissionsConfig;
    private BuffsConfig _buffsConfig;
    private MapIconsConfig _mapIconsConfig;
    private DamageModifiersConfig _damageModifiersConfig;
    private MissionsConfig _missionsConfig;

    #endregion

    #region config access methods

    public HeroicEventsConfig HeroicEventsConfig
    {
        get
        {
            // Loads on first access only. If LoadInstance yields null, the load is tried again on
            // every read.
            if (_heroicEventsConfig == null)
                _heroicEventsConfig = HeroicEventsConfig.LoadInstance();
            return _heroicEventsConfig;
        }
    }

    public HeroicMissionsConfig HeroicMissionsConfig
    {
        get
        {
            if (_heroicMissionsConfig == null)
                _heroicMissionsConfig = HeroicMissionsConfig.LoadInstance();
            return _heroicMissionsConfig;
        }
    }

    public BuffsConfig BuffsConfig
    {
        get
        {
            if (_buffsConfig == null)
                _buffsConfig = BuffsConfig.LoadInstance();
            return _buffsConfig;
        }
    }

    public MapIconsConfig MapIconsConfig
    {
        get
        {
            if (_mapIconsConfig == null)
                _mapIconsConfig = MapIconsConfig.LoadInstance();
            return _mapIconsConfig;
        }
    }

    public DamageModifiersConfig DamageModifiersConfig
    {
        get
        {
            if (_damageModifiersConfig == null)
                _damageModifiersConfig = DamageModifiersConfig.LoadInstance();
            return _damageModifiersConfig;
        }
    }

    public MissionsConfig MissionConfig
    {
        get
        {
            if (_missionsConfig == null)
                _missionsConfig = MissionsConfig.LoadInstance();
            return _missionsConfig;
        }
    }

    /// <summary>
    /// Returns the live config list, not a copy. The filtering overloads below copy it before
    /// calling RemoveAll, so callers never shrink the config itself.
    /// </summary>
    public List<MissionData> MissionDatas
    {
        get { return MissionConfig.items; }
    }

    #endregion

    
    #region diamonds

    /// <summary>
    /// Soft-currency reward for a mission. For GRIND missions the reward list is indexed by how
    /// many leading story missions of the region are passed. Example: with RewardsSC [10, 20, 30]
    /// and two story missions passed, the element at index 2 (30) is used. Other classes pass index
    /// -1 to Utils.GetElementByIdx.
    /// </summary>
    public int RewardSC(MissionData missionData)
    {
        if (missionData.Class == MissionClass.GRIND)
        {
            return Utils.GetElementByIdx(missionData.RewardsSC, LastPassedStoryMissionIdxForRegion(missionData.RegionID));
        }
        else
        {
            return Utils.GetElementByIdx(missionData.RewardsSC, -1);
        }
    }

    /// <summary>
    /// Same index choice as RewardSC, applied to the lose-reward list.
    /// </summary>
    public int LoseRewardSC(MissionData missionData)
    {
        if (missionData.Class == MissionClass.GRIND)
        {
            return Utils.GetElementByIdx(missionData.LoseRewardsSC, LastPassedStoryMissionIdxForRegion(missionData.RegionID));
        }
        else
        {
            return Utils.GetElementByIdx(missionData.LoseRewardsSC, -1);
        }
    }

    #endregion

    #region story
    /// <summary>
    /// Counts the unbroken run of passed story missions from the start of the region's story list,
    /// in config order. The loop stops at the first unpassed mission, so later passed missions are
    /// not counted. Example: story A, B, C with A and B passed gives 2, and with only B passed
    /// gives 0. The result is a count, one higher than the last passed index.
    /// </summary>
    public int LastPassedStoryMissionIdxForRegion(string regionId)
    {
        List<MissionData> passedStory = GetMissionsData(regionId, MissionClass.STORY);
        int lastIdx = 0;
        for (int i = 0; 
            i < passedStory.Count && MainSingleton.LevelProgression.IsMissionPassed(passedStory[i].MissionName); 
            ++i
        )
        {
            lastIdx = i + 1;
        }
        return lastIdx;
    }

    /// <summary>
    /// Uses the same unbroken-run rule as LastPassedStoryMissionIdxForRegion, but returns the
    /// mission and its zero-based index. With A and B passed this returns B and index 1. With none
    /// passed it returns null and index -1.
    /// </summary>
    public MissionData LastPassedStoryMissionForRegion(string regionId, out int missionIndex)
    {
        List<MissionData> passedStory = GetMissionsData(regionId, MissionClass.STORY);
        MissionData missionData = null;
        missionIndex = -1;
        for (int i = 0;
            i < passedStory.Count && MainSingleton.LevelProgression.IsMissionPassed(passedStory[i].MissionName);
            ++i
        )
        {
            missionData = passedStory[i];
            missionIndex = i;
        }
        return missionData;
    }
    #endregion

    #region stars

    /// <summary>
    /// Trajectory for the transition into the stage
    /// </summary>
    /// <param name="idx">number of the passed missions for current region</param>
    /// <returns>Trajectory for the transition into the stage</returns>
    public string TransitionTrajectoryName(MissionData missionData, int idx)
    {
        // The configured trajectory entry is prefixed to form the object name, e.g. entry "3"
        // becomes "CameraTrajectory_3".
        return "CameraTrajectory_" + Utils.GetElementByIdx(missionData.CamTransitionTrajectories, idx);
    }

    public float TransitionTimeCameraFlight(MissionData missionData, int idx)
    {
        // A mission without its own flight-time list uses the global player config value, and idx
        // is ignored.
        if (missionData.TransitionTimeCameraFlight == null)
            return PlayerHelper.Config.TransitionTimeCameraFlight;

        return Utils.GetElementByIdx(missionData.TransitionTimeCameraFlight, idx);
    }

    #endregion

    #region difficulty

    /// <summary>
    /// GRIND missions ignore idx and take their difficulty from story progress through
    /// DifficultyPoints. Other classes read the list at idx.
    /// </summary>
    public float DifficultyPointsByIdx(MissionData missionData, int idx)
    {
        if (missionData.Class == MissionClass.GRIND)
        {
            return DifficultyPoints(missionData);
        }
        else
        {
            return Utils.GetElementByIdx(missionData.DifficultyPointsList, idx);
        }
    }

    /// <summary>
    /// Uses the same index rule as RewardSC: story-progress index for GRIND, -1 for other classes.
    /// </summary>
    public float DifficultyPoints(MissionData missionData)
    {
        if (missionData.Class == MissionClass.GRIND)
        {
            return Utils.GetElementByIdx(missionData.DifficultyPointsList, LastPassedStoryMissionIdxForRegion(missionData.RegionID));
        }
        else
        {
            return Utils.GetElementByIdx(missionData.DifficultyPointsList, -1);
        }
    }
    #endregion

    #region missions

    /// <summary>
    /// Gets all the static data for given mission from selected heroic event.
    /// If no mission overriede found - create one just for this heroic event
    /// </summary>
    public MissionData GetHeroicMission(string missionID, string eventID)
    {
        // Finds the heroic entry by ID, then looks for a mission already specialised for this
        // event, matched by both name and HeroicEventId. Once a clone has been added below, later
        // calls return it from this lookup.
        var heroicMissionData = HeroicMissionsConfig.items.Find(hm => hm.HeroicMissionID == missionID);
        var missionData = MissionConfig.items.Find(m => m.MissionName == heroicMissionData.MissionNameRef 
            && m.HeroicEventId == eventID);
        if (missionData == null)
        {
            // The base mission is matched by name alone, without the event ID.
            var baseData = MissionConfig.items.Find(m => m.MissionName == heroicMissionData.MissionNameRef);
            if (baseData == null)
            {
                Debug.LogWarning("Cannot find " + heroicMissionData.MissionNameRef + " mission");
                return null;
            }
            // Works on a clone so the base mission shared by other events is not changed.
            missionData = baseData.Clone();
            missionData.HeroicEventId = eventID;

            //! determing heroic event type
            var heroicEvent = HeroicEventsConfig.items.Find(hm => hm.HeroicEventID == eventID);
            // The class comes from the event's mission type: DAILY, or an event missing from the
            // config, gives HEROIC_DAILY, and any other type gives HEROIC_ELITE.
            missionData.Class = (heroicEvent == null || heroicEvent.HeroicMissionTypeID == HeroicMissionType.DAILY) ? MissionClass.HEROIC_DAILY : MissionClass.HEROIC_ELITE;

            // Heroic events cannot be set into TrialWeapon
            missionData.TrialWeapon = string.Empty;
            
            // Heroic-specific values are layered onto the clone by Utils.OverrideObject, with the
            // ExternalVariables member excluded.
            Utils.OverrideObject(heroicMissionData, missionData, true, new List<string>() { "ExternalVariables" });
            
            // Add new Mission to the list
            MissionConfig.items.Add(missionData);
        }

        return missionData;
    }

    /// <summary>
    /// Builds region index → class → missions for every class whose enum value lies from GRIND up
    /// to, but not including, CUSTOM. The loop relies on the numeric order of MissionClass.
    /// WeaponType.NONE is passed, so every weapon's ladder missions share one list.
    /// </summary>
    public Dictionary<int, Dictionary<MissionClass, List<MissionData>>> GetMissionsPools()
    {
        Dictionary<int, Dictionary<MissionClass, List<MissionData>>> missions = new Dictionary<int, Dictionary<MissionClass, List<MissionData>>>();
        for (int regionIndex = 0; regionIndex < RegionsHelper.GetRegionsCount(); regionIndex++)
        {
            Dictionary<MissionClass, List<MissionData>> inRegion = new Dictionary<MissionClass,List<MissionData>>();
            for (int missionClass = (int)MissionClass.GRIND; missionClass < (int)MissionClass.CUSTOM; missionClass++)
            {
                List<MissionData> missionDatas = Singleton<MissionsHelper>.Instance.GetMissionsData(regionIndex, (MissionClass)missionClass, WeaponType.NONE);
                inRegion.Add((MissionClass)missionClass, missionDatas);
            }
            missions.Add(regionIndex, inRegion);
        }

        return missions;
    }

    /// <summary>
    /// Scans regions from the highest index down to 0, skipping regions not marked unlocked. Region
    /// 0 is always scanned. Within a region, classes are tried in enum order below CUSTOM. The
    /// first next mission whose RewardTC is positive is returned, and its region is written to the
    /// ref argument. When nothing matches, null is returned and region keeps its value.
    /// </summary>
    public MissionData FindMissionWithDiamonds(ref int region)
    {
        for (int currentRegion = RegionsHelper.GetRegionsCount() - 1; currentRegion >= 0; --currentRegion)
        {
            if (MainSingleton.LevelProgression.WasRegionMarkAsUnlocked(currentRegion) || currentRegion == 0)
            {
                MissionData missionData = null;
                for (int currentClass = 0; currentClass < (int)MissionClass.CUSTOM; ++currentClass)
                {
                    // Ladder progress is tracked per weapon, so each configured weapon type's
                    // ladder is checked separately.
                    if (currentClass == (int)MissionClass.LADDER)
                    {
                        for (int weaponIdx = 0; weaponIdx < PlayerHelper.Config.WeaponTypes.Length; weaponIdx++)
                        {
                            missionData = GetNextMission(currentRegion, (MissionClass)currentClass, PlayerHelper.Config.WeaponTypes[weaponIdx]);
                            if (missionData != null && missionData.RewardTC > 0)
                            {
                                region = currentRegion;
                                return missionData;
                            }
                        }
                    }
                    else
                    {
                        missionData = GetNextMission(currentRegion, (MissionClass)currentClass, WeaponType.NONE);
                        if (missionData != null && missionData.RewardTC > 0)
                        {
                            region = currentRegion;
                            return missionData;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Position of this grind mission in the region's grind pool records, matched on the pool
    /// entry's x value. Returns -1 for non-grind missions or when no record exists.
    /// </summary>
    public int CurrentMissionIndexInPool(MissionData grindMissionData)
    {
        int indexInPool = -1;
        if (grindMissionData.Class == MissionClass.GRIND)
        {
            int regionIndex = RegionsHelper.RegionId2Index(grindMissionData.RegionID);
            LevelProgression.GrindProgress progress = MainSingleton.LevelProgression.GrindProgressForRegion(
                regionIndex
            );
            indexInPool = progress.missionPools.FindIndex(v => v.x == grindMissionData.MissionName);
        }
        return indexInPool;
    }

    /// <summary>
    /// The y value of the region's pool record for this grind mission. It is empty when there is no
    /// record.
    /// </summary>
    public String GetMissionNameInPool(MissionData grindMissionData)
    {
        int regionIndex = RegionsHelper.RegionId2Index(grindMissionData.RegionID);
        LevelProgression.GrindProgress progress = MainSingleton.LevelProgression.GrindProgressForRegion(
            regionIndex
        );
        StringVector2 nameInPool = progress.missionPools.Find(v => v.x == grindMissionData.MissionName);
        if (nameInPool != null)
        {
            return nameInPool.y;
        }
        return string.Empty;
    }

    /// <summary>
    /// Lets a grind slot reuse the content of a passed ladder mission. The search starts just after
    /// the ladder ID recorded for the slot in the pool, or at the start if that ID is not in
    /// LadderIdForGrind. The first passed ID found is used. Example: with LadderIdForGrind [L1, L2,
    /// L3], recorded L1, L2 unpassed and L3 passed, L3 is used. There is no wrap-around, so if
    /// nothing from that point on is passed, the grind data is returned unchanged.
    /// </summary>
    public MissionData OverrideGrindMissionData(MissionData grindMissionData)
    {
        MissionData result = grindMissionData;
        String currentMissionNameInPool = GetMissionNameInPool(grindMissionData);
        // Without a recorded pool name no override happens, and the grind mission is returned as
        // is.
        if (!string.IsNullOrEmpty(currentMissionNameInPool))
        {
            List<string> namesInPool = new List<string>(grindMissionData.LadderIdForGrind);
            int nextIndex = namesInPool.FindIndex(id => id == currentMissionNameInPool);
            nextIndex = nextIndex == -1 ? 0 : nextIndex + 1;

            for (int i = nextIndex; i < namesInPool.Count; ++i)
            {
                if (MainSingleton.LevelProgression.IsMissionPassed(namesInPool[i]))
                {
                    // Loaded with the grind override off and no event, so this lookup does not
                    // recurse into grind handling. Cloning keeps the stored ladder mission
                    // unchanged.
                    result = GetMissionDataByName(namesInPool[i], false, string.Empty).Clone();
                    // store actual name of the mission
                    result.BaseMissionName = result.MissionName;
                    // override name of the mission to identify grind-specific content
                    result.MissionName = grindMissionData.MissionName;
                    // Difficulty, rewards, class, energy cost, trial weapon and reward item stay
                    // those of the grind slot. Only the playable content comes from the ladder
                    // mission.
                    result.DifficultyPointsList = grindMissionData.DifficultyPointsList;

                    result.RewardsSC = grindMissionData.RewardsSC;
                    result.RewardHC = grindMissionData.RewardHC;
                    result.RewardTC = grindMissionData.RewardTC;

                    result.LoseRewardsSC = grindMissionData.LoseRewardsSC;
                    result.LoseRewardHC = grindMissionData.LoseRewardHC;
                    result.LoseRewardTC = grindMissionData.LoseRewardTC;

                    result.Class = grindMissionData.Class;
                    result.energyCost = grindMissionData.energyCost;
                    result.TrialWeapon = grindMissionData.TrialWeapon;
                    result.RewardItemCount = grindMissionData.RewardItemCount;
                    result.RewardItemId = grindMissionData.RewardItemId;
                    break;
                }
            }
        }
        return result;
    }

    public MissionData GetNextGrindMission(int region)
    {
        LevelProgression.GrindProgress progress = 
            MainSingleton.LevelProgression.GrindProgressForRegion(region);
        List<MissionData> grindMissions = GetMissionsData(
            region, MissionClass.GRIND, WeaponType.NONE);
        // Rotates through the region's grind missions by win count. Example: 3 grind missions and
        // 7 wins gives index 7 % 3 = 1. The region needs at least one grind mission, because with
        // none the modulo divides by zero and throws.
        MissionData grindMissionData = grindMissions[progress.WinAmount % grindMissions.Count];

        return OverrideGrindMissionData(grindMissionData);
    }

    /// <summary>
    /// Returns the mission the player should play next in a class, or null when the class is
    /// exhausted or not handled, such as CUSTOM. Both heroic classes delegate to the same
    /// progression call without distinguishing daily from elite.
    /// </summary>
    public MissionData GetNextMission(int region, MissionClass missionClass, WeaponType weaponType)
    {
        MissionData missionData = null;

        // Grind missions
        if (missionClass == MissionClass.GRIND)
        {
            missionData = GetNextGrindMission(region);
        }
        // Heroic missions
        else if (missionClass == MissionClass.HEROIC_DAILY || missionClass == MissionClass.HEROIC_ELITE)
        {
            missionData = MainSingleton.LevelProgression
                .GetHeroicMission(region);
        }


        // Ladder and story missions
        if (missionClass == MissionClass.LADDER || missionClass == MissionClass.STORY)
        {
            // Only ladders are split by weapon. Story missions use WeaponType.NONE, so weaponType
            // is ignored for them.
            WeaponType targetWepon = (missionClass == MissionClass.LADDER ? weaponType : WeaponType.NONE);
            
            List<MissionData> missions = MissionsHelper.Instance.GetMissionsData(region, missionClass, targetWepon);

            // The number of missions completed in the class serves as the index of the next one.
            // Example: 2 completed out of 5 gives missions[2], and 5 completed gives null.
            int countInClass = MainSingleton.LevelProgression.GetClassProgress(region, missionClass, targetWepon);
            if (countInClass < missions.Count)
            {
                missionData = missions[countInClass];
            }
        }

        return missionData;
    }

    /// <summary>
    /// Converts a region index to its ID and filters by class and weapon.
    /// </summary>
    public List<MissionData> GetMissionsData(int regionIndex, MissionClass missionClass, WeaponType weaponType)
    {
        return GetMissionsData(
            RegionsHelper.Instance.GetRegionByIndex(regionIndex).RegionID, 
            missionClass,
            weaponType
            );
    }

    public List<MissionData> GetMissionsData(int regionIndex)
    {
        return GetMissionsData(
            RegionsHelper.Instance.GetRegionByIndex(regionIndex).RegionID
            );
    }

    /// <summary>
    /// Check if the region has at least one mission
    /// </summary>
    public bool HasMissions(string regionId)
    {
        List<MissionData> missions = GetMissionsData(regionId);
        return (missions != null && missions.Count > 0);
    }

    /// <summary>
    /// Filters across all regions. Entries with a null or empty WeaponTypes array are always
    /// dropped, even for WeaponType.NONE. For other weapon types only the first array entry is
    /// compared.
    /// </summary>
    public List<MissionData> GetMissionsData(MissionClass missionClass, WeaponType weaponType)
    {
        List<MissionData> levels = new List<MissionData>(MissionDatas);
        levels.RemoveAll(level =>
          level == null ||
          level.Class != missionClass ||
          level.WeaponTypes == null ||
          level.WeaponTypes.Length == 0 ||
          (weaponType != WeaponType.NONE && level.WeaponTypes[0] != weaponType)
        );

        return levels;
    }

    public List<MissionData> GetMissionsData(string regionId, MissionClass missionClass)
    {
        return GetMissionsData(regionId, missionClass, WeaponType.NONE);
    }

    /// <summary>
    /// Starts from the region's missions, then applies the same class and weapon filter as the
    /// region-less overload. The result is a fresh list that callers may modify.
    /// </summary>
    public List<MissionData> GetMissionsData(string regionId, MissionClass missionClass, WeaponType weaponType)
    {
        List<MissionData> levels = GetMissionsData(regionId);
        levels.RemoveAll(level =>
          level == null ||
          level.RegionID != regionId ||
          level.Class != missionClass ||
          level.WeaponTypes == null ||
          level.WeaponTypes.Length == 0 ||
          (weaponType != WeaponType.NONE && level.WeaponTypes[0] != weaponType)
        );

        return levels;
    }

    /// <summary>
    /// Returns a new list holding only the missions whose RegionID equals regionId.
    /// </summary>
    public List<MissionData> GetMissionsData(string regionId)
    {
        List<MissionData> levels = new List<MissionData>(MissionDatas);
        levels.RemoveAll(level =>
          level.RegionID != regionId
        );

        return levels;
    }

    /// <summary>
    /// Reads the level name and heroic event from the nearest SceneData on the object or its
    /// parents. Without one, it uses the mission named "Default".
    /// </summary>
    private MissionData GetMissionDataFromScene(GameObject gameObject)
    {
        string currentLevelName = String.Empty;
        string heroicEventId = string.Empty;
        
        SceneData sceneDataObject = gameObject.GetComponentInParent<SceneData>();
        if (sceneDataObject != null)
        {
            // Trimmed so stray spaces in the scene setup still match mission and scene names.
            currentLevelName = sceneDataObject.LevelName.Trim();
            heroicEventId = sceneDataObject.HeroicEventId;
        }
        else
        {
            // no scene is loaded. maybe it is a testing ground, so grab mission data for default scene
            currentLevelName = "Default";
        }
        return GetMissionDataByName(currentLevelName, heroicEventId);
    }

    /// <summary>
    /// Prefers the mission chosen by Loading, then the scene lookup. The result is never null: as a
    /// last resort an empty MissionData is created.
    /// </summary>
    public MissionData GetMissionData(GameObject gameObject)
    {
        MissionData missionData = null;
        if (Loading.MissionData != null)
        {
            // if loading manager instantiated the scene, get the data from it.
            missionData = Loading.MissionData;
        }
        else
        {
            missionData = GetMissionDataFromScene(gameObject);
        }
        
        if (missionData == null)
        {
            missionData = new MissionData();
        }
        
        return missionData;
    }
    
    
    /// <summary>
    /// Public entry point, which always applies the grind override.
    /// </summary>
    public MissionData GetMissionDataByName(String levelName, string heroicEventId)
    {
        return GetMissionDataByName(levelName, true, heroicEventId);
    }
    
    private MissionData GetMissionDataByName(String levelName, bool overrideGrindMission, string heroicEventId)
    {
        // The first entry whose MissionName or SceneName equals levelName wins.
        MissionData missionData = MissionDatas.Find(x => x.MissionName == levelName || x.SceneName == levelName);
        if (!string.IsNullOrEmpty(heroicEventId))
        {
            // Only if the found mission is referenced by a heroic entry is it swapped for its
            // event-specific version built by GetHeroicMission.
            var heroicMissionData = HeroicMissionsConfig.items.Find(hm => missionData != null && hm.MissionNameRef == missionData.MissionName);
            if (heroicMissionData != null)
            {
                missionData = MissionsHelper.Instance.GetHeroicMission(heroicMissionData.HeroicMissionID, heroicEventId);
            }
        } 
            
        if (missionData == null)
        {
            // Unknown names fall back to the config entry named "Default". Its SceneName is set to
            // the requested name on the shared config entry.
            missionData = MissionDatas.Find(x => x.MissionName == "Default");
            missionData.SceneName = levelName;
        }
        
        // Grind missions get ladder content substituted here unless the caller turned this off, as
        // OverrideGrindMissionData does.
        if (overrideGrindMission && missionData.Class == MissionClass.GRIND)
        {
            missionData = OverrideGrindMissionData(missionData);
        }
        
        return missionData;
    }

    public static string GetCurrentSceneName()
    {
        return Application.loadedLevelName;
    }

    /// <summary>
    /// Localized display name of a class. Classes without a string key, such as CUSTOM, give an
    /// empty string.
    /// </summary>
    public static string MissionClassName(MissionClass missionClass)
    {
        switch (missionClass)
        {
            case MissionClass.GRIND:
                return Strings.GetString("IDS_GRIND_CLASS_NAME");
            case MissionClass.LADDER:
                return Strings.GetString("IDS_LADDER_CLASS_NAME");
            case MissionClass.STORY:
                return Strings.GetString("IDS_STORY_CLASS_NAME");
            case MissionClass.HEROIC_DAILY:
                return Strings.GetString("IDS_HEROIC_DAILY_CLASS_NAME");
            case MissionClass.HEROIC_ELITE:
                return Strings.GetString("IDS_HEROIC_ELITE_CLASS_NAME");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Localized weapon label. Weapons not listed, including NONE, give an empty string.
    /// </summary>
    public static string MissionTypeByWeapon(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.RIFLE:
                return Strings.GetString("IDS_RIFLE_MISSION_TYPE_NAME");
            case WeaponType.MACHINE_GUN:
                return Strings.GetString("IDS_MACHINE_GUN_MISSION_TYPE_NAME");
            case WeaponType.ROCKET_LAUNCHER:
                return Strings.GetString("IDS_ROCKET_LAUNCHER_MISSION_TYPE_NAME");
            case WeaponType.FLAMETHROWER:
                return Strings.GetString("IDS_FLAMETHROWER_MISSION_TYPE_NAME");
            default:
                return string.Empty;
        }
    }

    public static string MissionTypeName(WeaponType weaponType, MissionClass missionClass)
    {
        string missionTypeName = MissionTypeByWeapon(weaponType);
        string missionClassName = MissionsHelper.MissionClassName(missionClass);
        // Joins weapon label and class name with a space, e.g. the rifle and ladder strings
        // together. Without a weapon label only the class name is returned.
        return (string.IsNullOrEmpty(missionTypeName) ? missionClassName : missionTypeName + " " + missionClassName);
    }

    /// <summary>
    /// A mission is locked if any of three checks fails, and short-circuiting skips the later
    /// checks once one applies. A non-empty TrialWeapon bypasses the power check and the region
    /// weapon check, but never the energy check.
    /// </summary>
    public static bool IsLocked(MissionData missionData, int regionIdx)
    {
        bool locked = false;
        // rarely, mission has to be accessible without power or region-level weapon forage
        locked = locked || (string.IsNullOrEmpty(missionData.TrialWeapon) && missionData.IsLockedByPower(missionData.GetWorseBlockingId()));

        locked = locked || (!MainSingleton.EnergyManager.IsEnoughEnergy(missionData.energyCost));

        locked = locked || (string.IsNullOrEmpty(missionData.TrialWeapon) && RegionsHelper.IsLockedByWeaponsForRegion(missionData, regionIdx));
        return locked;
    }

    /// <summary>
    /// Looks at the first unpassed ladder mission in region 0 for the machine gun, rifle and rocket
    /// launcher. Returns true only when all three have their worst blocking difficulty at
    /// IMPOSSIBLE_DOWN or IMPOSSIBLE_UP. Any one ladder that is still playable returns false.
    /// </summary>
    public static bool AreAllBaseLaddersLocked()
    {
  
        MissionData mdMachineGunLadder = MainSingleton.LevelProgression.GetFirstNotPassedLevel(
                    RegionsHelper.Instance.GetRegionByIndex(0).RegionID, MissionClass.LADDER,
                    WeaponType.MACHINE_GUN);
        MissionData mdRifleLadder = MainSingleton.LevelProgression.GetFirstNotPassedLevel(
                    RegionsHelper.Instance.GetRegionByIndex(0).RegionID, MissionClass.LADDER,
                    WeaponType.RIFLE);
        MissionData mdRocketLadder = MainSingleton.LevelProgression.GetFirstNotPassedLevel(
                    RegionsHelper.Instance.GetRegionByIndex(0).RegionID, MissionClass.LADDER,
                    WeaponType.ROCKET_LAUNCHER);
        if (mdMachineGunLadder.GetDifficultTypeForBlocking(mdMachineGunLadder.GetWorseBlockingId()) != MissionData.DifficultType.IMPOSSIBLE_DOWN &&
            mdMachineGunLadder.GetDifficultTypeForBlocking(mdMachineGunLadder.GetWorseBlockingId()) != MissionData.DifficultType.IMPOSSIBLE_UP)
        {
            return false;
        }
        if (mdRifleLadder.GetDifficultTypeForBlocking(mdRifleLadder.GetWorseBlockingId()) != MissionData.DifficultType.IMPOSSIBLE_DOWN &&
            mdRifleLadder.GetDifficultTypeForBlocking(mdRifleLadder.GetWorseBlockingId()) != MissionData.DifficultType.IMPOSSIBLE_UP)
        {
            return false;
        }
        if (mdRocketLadder.GetDifficultTypeForBlocking(mdRocketLadder.GetWorseBlockingId()) != MissionData.DifficultType.IMPOSSIBLE_DOWN &&
            mdRocketLadder.GetDifficultTypeForBlocking(mdRocketLadder.GetWorseBlockingId()) != MissionData.DifficultType.IMPOSSIBLE_UP)
        {
            return false;
        }

        return true;
    }

    public static bool AreAllMissionsLocked()
    {
        // Because && binds tighter than ||, the filter keeps ladder missions other than
        // flamethrower and tank, plus all story missions, and then only the unpassed ones. Only
        // region 0 is examined.
        List<MissionData> region0Missions = 
        Singleton<MissionsHelper>.Instance.GetMissionsData(0)
            .FindAll(m => 
                (m.Class == MissionClass.LADDER  && m.WeaponTypes[0] != WeaponType.FLAMETHROWER && m.WeaponTypes[0] != WeaponType.TANK || m.Class == MissionClass.STORY) && !MainSingleton.LevelProgression.IsMissionPassed(m.MissionName)										 
            );
        // Counts as available if the worst blocking difficulty is EASY, MEDIUM or HARD. Any other
        // difficulty type makes the mission count as locked.
        MissionData nextAvailableMission = region0Missions.Find(m => 
            m.GetDifficultTypeForBlocking(m.GetWorseBlockingId()) == MissionData.DifficultType.EASY ||
            m.GetDifficultTypeForBlocking(m.GetWorseBlockingId()) == MissionData.DifficultType.MEDIUM ||
            m.GetDifficultTypeForBlocking(m.GetWorseBlockingId()) == MissionData.DifficultType.HARD
        );
        return nextAvailableMission == null;
    }

    /// <summary>
    /// Collects every distinct win and lose ad zone across all missions, in first-seen order. The
    /// HashSet gives fast duplicate checks and the List keeps the order. Empty values and the
    /// literal "#NAME?" are skipped.
    /// </summary>
    public static string[] CollectAdZoneProviders()
    {
        HashSet<string> adZoneHashSet = new HashSet<string>();
        List<string> adZoneList = new List<string>();

        Action<string> leadAdZoneAction = adZone =>
        {
            if (!string.IsNullOrEmpty(adZone) && !adZoneHashSet.Contains(adZone) && adZone != "#NAME?")
            {
                adZoneHashSet.Add(adZone);
                adZoneList.Add(adZone);
            }
        };

        foreach (MissionData missionData in Singleton<MissionsHelper>.Instance.MissionConfig.items)
        {
            leadAdZoneAction(missionData.WinCVAAdZone);
            leadAdZoneAction(missionData.LoseCVAAdZone);
        }

        return adZoneList.ToArray();
    }

    /// <summary>
    /// Clears every cached config so the next property read calls LoadInstance again. References
    /// that callers already hold to the old configs or their lists are unaffected.
    /// </summary>
    public void ResetConfigs()
    {
        _missionsConfig = null;
        _damageModifiersConfig = null;
        _mapIconsConfig = null;
        _heroicEventsConfig = null;
        _heroicMissionsConfig = null;
        _buffsConfig = null;
    }
    #endregion
}
