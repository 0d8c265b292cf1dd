/*
 * Tracks player progression: which missions have been won, how far each heroic event has advanced,
 * grind wins per region, and whether grind has been unlocked. The constructor loads four stored
 * values, and most changing methods call Save, which writes all four back through the cached
 * storage writer. Whether a region is locked is worked out on every query by counting passed STORY
 * missions of the previous region index. Region unlock marks are separate per-region boolean keys.
 * Heroic events are chosen by server UTC time and region, and each event's progress integer
 * indexes its MissionsList, so a heroic win moves the player on to the next heroic mission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelProgression
{
    /// <summary>
    /// Grind record for one region, stored under "Region.GrindProgress". WinAmount counts grind
    /// wins. Each missionPools entry pairs a grind mission name (x) with its base mission name (y),
    /// and there is one entry per mission name.
    /// </summary>
    public class GrindProgress
    {
        public int WinAmount;
        public List<StringVector2> missionPools = new List<StringVector2>();
    }

    /// <summary>
    /// Having an entry means the mission has been won at least once. Lookups everywhere match on
    /// MissionName, and AddLevelToList keeps the names unique.
    /// </summary>
    private List<LevelProgressionInformation> _levels;
    /// <summary>
    /// Records keyed by HeroicEventName, whose progress is an index into that event's MissionsList.
    /// </summary>
    private List<HeroicEventProgressionInformation> _heroicEvents;
    /// <summary>
    /// Indexed by region number; GrindProgressForRegion grows it on demand.
    /// </summary>
    private List<GrindProgress> _grindRegionProgressions = new List<GrindProgress>();
    /// <summary>
    /// Once set to true and saved, IsGrindLocked returns false from then on.
    /// </summary>
    private bool _wasGrindUnlocked;

    /// <summary>
    /// Starts with an empty delegate so it can be raised without a null check. It is raised only
    /// when a region is marked unlocked for the first time.
    /// </summary>
    public event Action RegionUnlocked = () => { };

    public LevelProgression()
    {
        Load();
    }

    /// <summary>
    /// Replaced by ReplaceLastProgressionStatistics. UpdateAfterWin sets Victory on it, so that
    /// method must have run for the mission before a win is recorded.
    /// </summary>
    public ProgressionStatistics LastProgressionStatistics { get; private set; }
    /// <summary>
    /// Counts passed-mission entries; it is not a region or level index.
    /// </summary>
    public int PassedLevelsCount { get { return _levels == null ? 0 : _levels.Count; } }

    public bool IsGrindLocked()
    {
        // Grind stays locked only while all four hold: it was never latched unlocked, region 1 is
        // still locked, the configured gate mission is not passed, and not all base ladders are
        // locked. Finishing region index 0's story or passing the gate mission is enough to unlock
        // it.
        return !_wasGrindUnlocked && IsRegionLocked(1)
            && !IsMissionPassed(PlayerHelper.Config.ShowGrindButtonAfterCompletingMission)
            && !MissionsHelper.AreAllBaseLaddersLocked();
    }
    public bool GrindJustUnLocked()
    {
        // Returns true only on the first call that sees grind unlocked. That call latches and
        // persists the flag, so later calls return false.
        if (!_wasGrindUnlocked && !IsGrindLocked())
        {
            _wasGrindUnlocked = true;
            Save();
            return true;
        }

        return false;
    }

    private void Load()
    {
        // Each read passes an empty list or false as the default for a missing key.
        _levels = StorageHelper.ReadXml("Level.Passed", new List<LevelProgressionInformation>());
        _heroicEvents = StorageHelper.ReadXml("Events.Passed", new List<HeroicEventProgressionInformation>());
        _grindRegionProgressions = StorageHelper.ReadXml("Region.GrindProgress", new List<GrindProgress>());
        _wasGrindUnlocked = StorageHelper.ReadBool("Region.GrindUnlocked", false);
    }
    private void Save()
    {
        // All four keys are written together, so any change saves the whole progression state.
        StorageManagerCached.WriteCached("Level.Passed", _levels);
        StorageManagerCached.WriteCached("Events.Passed", _heroicEvents);
        StorageManagerCached.WriteCached("Region.GrindProgress", _grindRegionProgressions);
        StorageManagerCached.WriteCached("Region.GrindUnlocked", _wasGrindUnlocked);
    }

    public int GetLastUnlockedRegion()
    {
        int lastUnlockedRegion = 0;
        // Scans every region index and keeps the highest one marked, even when lower regions are
        // not marked. It returns 0 both when none is marked and when only region 0 is.
        for (int i = 0; i < RegionsHelper.GetRegionsCount(); i++)
        {
            if (WasRegionMarkAsUnlocked(i))
                lastUnlockedRegion = i;
        }
        return lastUnlockedRegion;
    }

    /// <summary>
    /// Reads the flag that MarkRegionAsUnlocked writes. This is independent of IsRegionLocked,
    /// which derives lock state from mission progress.
    /// </summary>
    public bool WasRegionMarkAsUnlocked(int regionNumber)
    {
        var key = string.Format("Region_{0}.Unlocked", regionNumber);
        return StorageHelper.ReadBool(key, false);
    }

    public void MarkRegionAsUnlocked(int regionNumber)
    {
        // The old flag is read before writing, so RegionUnlocked fires only on the first mark.
        // Repeated calls still write and Save but raise nothing.
        var wasUnlocked = WasRegionMarkAsUnlocked(regionNumber);
        var key = string.Format("Region_{0}.Unlocked", regionNumber);
        StorageManagerCached.WriteCached(key, true);
        Save();
        if(!wasUnlocked)
            RegionUnlocked();
    }
    
    public bool IsRegionLocked(int regionNumber)
    {
        // Region N unlocks when every STORY mission of region index N-1 is passed. Example:
        // regionNumber 3 checks index 2, and with 3 of 4 stories passed it stays locked. Region 0
        // maps to index -1 and is never locked. An index past the last region keeps the initial
        // locked value. A previous region with no stories unlocks it, because 0 < 0 is false.
        int lastLevelNumber = RegionsHelper.GetRegionsCount() - 1;
        int curRegionIndex = regionNumber - 1;
        var isLocked = curRegionIndex >= 0;
        if (curRegionIndex >= 0 && curRegionIndex <= lastLevelNumber)
        {
            var list = Singleton<MissionsHelper>.Instance.GetMissionsData(curRegionIndex);
            var stories = list.FindAll(m => m.Class == MissionClass.STORY);
            var completedStoriesCount = stories.FindAll(m => RetrieveLevelProgression(m.MissionName) != null).Count;
            isLocked = completedStoriesCount < stories.Count;
        }

        return isLocked;
    }

    public LevelProgressionInformation RetrieveLevelProgression(string missionName)
    {
        // Returns null when the mission has never been won. Several methods here treat a non-null
        // result as "passed".
        return _levels.Find(lpi => lpi.MissionName == missionName);
    }

    public bool IsMissionPassed(string missionName)
    {
        return null != _levels.Find(lpi => lpi.MissionName == missionName);
    }

    public int GetPassedLevelsNumber(MissionClass missionClass)
    {
        // Resolves each passed entry to its MissionData by name and counts those whose Class
        // matches missionClass.
        return _levels.FindAll(
            lpi =>
                Singleton<MissionsHelper>.Instance.MissionDatas.Find(m => m.MissionName == lpi.MissionName).Class ==
                missionClass).Count;
    }

    public MissionData GetLastCompletedLevel(int regionNumber, MissionClass missionClass, WeaponType weaponType)
    {
        var regionData = Singleton<RegionsHelper>.Instance.GetRegionByIndex(regionNumber);
        // An index with no region data falls back to an empty region id.
        var regionId = regionData != null ? regionData.RegionID : string.Empty;
        return GetLastCompletedLevel(regionId, missionClass, weaponType);
    }
    
    public MissionData GetLastCompletedLevel(string regionId, MissionClass missionClass, WeaponType weaponType)
    {
        MissionData lastCompleted = null;
        var missions = Singleton<MissionsHelper>.Instance.GetMissionsData(regionId, missionClass, weaponType);
        if (missions != null && missions.Count > 0)
        {
            // Keeps the passed missions in the list order of the region, class and weapon filter.
            // The result is the furthest passed mission in that order, not the most recently won
            // one. It is null when nothing in the filter is passed.
            var levels = missions.FindAll(m => _levels.FindIndex(l => l.MissionName == m.MissionName) >= 0);
            if (levels != null && levels.Count > 0)
            {
                lastCompleted = levels[levels.Count - 1];
            }
        }

        return lastCompleted;
    }

    public MissionData GetFirstNotPassedLevel(string regionId, MissionClass missionClass, WeaponType weaponType)
    {
        MissionData lastCompleted = null;
        var missions = Singleton<MissionsHelper>.Instance.GetMissionsData(regionId, missionClass, weaponType);
        if (missions != null && missions.Count > 0)
        {
            var levels = missions.FindAll(m => _levels.FindIndex(l => l.MissionName == m.MissionName) >= 0);
            // The number of passed missions is used as the index of the next one. Example: with 5
            // missions and 2 passed it returns missions[2]; with all 5 passed the clamp gives
            // index 4, so the last mission is returned again. This index matches only when the
            // passed missions form a leading run of the list.
            var indexStart = 0;
            if (levels != null && levels.Count > 0)
            {
                indexStart = Mathf.Clamp(levels.Count, 0, missions.Count - 1);
            }
            lastCompleted = missions[indexStart];
        }

        return lastCompleted;
    }

    public GrindProgress GrindProgressForRegion(int regionNumber)
    {
        // Pads with empty records up to regionNumber so any non-negative index is valid. The
        // record returned is the stored one, so changes to it persist on the next Save.
        while (_grindRegionProgressions.Count <= regionNumber)
            _grindRegionProgressions.Add(new GrindProgress());
        return _grindRegionProgressions[regionNumber];
    }

    public void UpdateAfterWin(MissionData missionData, out bool levelWonFirstTime)
    {
        // Heroic missions advance their event by one step, which selects the next entry of
        // MissionsList. Progress starts from 0 when the event has no record yet.
        if (!string.IsNullOrEmpty(missionData.HeroicEventId))
        {
            levelWonFirstTime = false;
            SetEventoList(missionData.HeroicEventId, (GetHeroicEventProgressInfo(missionData.HeroicEventId).progress + 1));
        }
        else if(missionData.Class == MissionClass.GRIND)
        {
            levelWonFirstTime = false;
            // Grind wins are counted against the player's CurrentRegion, not against the mission's
            // RegionID.
            var prog = GrindProgressForRegion(MainSingleton.PlayerData.CurrentRegion);
            // WinAmount goes back to 0 rather than climbing to Int32.MaxValue.
            if(prog.WinAmount < Int32.MaxValue - 1)
            {
                prog.WinAmount++;
            }
            else
            {
                prog.WinAmount = 0;
            }            
            // Keeps one pool entry per grind mission name, and y is overwritten with the base
            // mission name on every win.
            var mp = prog.missionPools.Find(v => v.x == missionData.MissionName);
            if (mp == null)
            {
                mp = new StringVector2(missionData.MissionName, string.Empty);
                prog.missionPools.Add(mp);
            }
            mp.y = missionData.BaseMissionName;
            Save();
        }
        else
        {
            var progress = RetrieveLevelProgression(missionData.MissionName);
            // Only non-heroic, non-grind missions can report a first-time win, and it is true
            // exactly when no entry existed before this call.
            levelWonFirstTime = progress == null;
            AddLevelToList(missionData.MissionName);
        }

        int regionNumber = RegionsHelper.RegionId2Index(missionData.RegionID);
        // Keeps the highest region index reached so far. Ladder and both heroic classes also raise
        // the separate ladder value.
        GameStatisticAnalytics.LastRegionNumberInProgress = Mathf.Max(regionNumber, GameStatisticAnalytics.LastRegionNumberInProgress);
        if (missionData.Class == MissionClass.LADDER || missionData.Class == MissionClass.HEROIC_DAILY || missionData.Class == MissionClass.HEROIC_ELITE)
        {
            GameStatisticAnalytics.LastRegionNumberInProgressForLadder = Mathf.Max(regionNumber, GameStatisticAnalytics.LastRegionNumberInProgressForLadder);
        }
        LastProgressionStatistics.Victory = true;
    }

    public void AddLevelToList(string level)
    {
        // Adding a mission that is already present creates no duplicate, but Save still runs.
        var passedMission = _levels.Find(l => l.MissionName == level);
        if (passedMission == null)
        {
            var progression = new LevelProgressionInformation {MissionName = level};
            _levels.Add(progression);
        }

        Save();
    }

    public bool IsClassDifficultyEasy(int region, MissionClass missionClass, WeaponType searchWeaponType)
    {
        return CheckClassDifficulty(region, missionClass, searchWeaponType, MissionData.DifficultType.EASY);
    }
    
    public bool CheckClassDifficulty(int region, MissionClass missionClass, WeaponType searchWeaponType, MissionData.DifficultType difficultyType)
    {
        var list = Singleton<MissionsHelper>.Instance.GetMissionsData(region, missionClass, searchWeaponType);
        // Looks at the next unpassed mission in the filtered list, whose index equals the passed
        // count, and compares the difficulty of its worst blocking id with the requested type.
        // Example: with 3 missions and 1 passed it checks list[1]; with 3 passed it returns false.
        var nextLevelNumber = GetClassProgress(region, missionClass, searchWeaponType);
        if (nextLevelNumber >= list.Count)
            return false;
        return list[nextLevelNumber].GetDifficultTypeForBlocking(list[nextLevelNumber].GetWorseBlockingId()) == difficultyType;
    }
    
    public int GetClassProgress(int region, MissionClass missionClass, WeaponType type)
    {
        // The passed count within the region, class and weapon filter, which callers also use as
        // the index of the next mission.
        return Singleton<MissionsHelper>.Instance.GetMissionsData(region, missionClass, type).
            FindAll(l => RetrieveLevelProgression(l.MissionName) != null).Count;

    }

    public bool ShowLadder(WeaponType type)
    {
        if (type == WeaponType.FLAMETHROWER)
        {
            // The Flamethrower gate combines a mission-count threshold with a list of required
            // missions, and a null list counts as met. In conjunctive mode both must hold;
            // otherwise either one is enough.
            bool unlockAfterCompletingNumberOfMissions = 
                MainSingleton.PlayerData.NumMissionsCompleted >= PlayerHelper.Config.UnlockFlamethrowerAfterCompletingNumberOfMissions;
            var unlockAfterCompletinglistedMissions = true;
            if (PlayerHelper.Config.UnlockFlamethrowerAfterCompletingMissions != null)
            {
                foreach (var mission in PlayerHelper.Config.UnlockFlamethrowerAfterCompletingMissions)
                {
                    if (!MainSingleton.PlayerData.IsMissionCompleted(mission))
                    {
                        unlockAfterCompletinglistedMissions = false;
                        break;
                    }
                }
            }
            if (PlayerHelper.Config.UnlockFlamethrowerConditionIsConjunctive)
            {
                if (!unlockAfterCompletingNumberOfMissions || !unlockAfterCompletinglistedMissions)
                    return false;
            }
            else
            {
                if (!unlockAfterCompletingNumberOfMissions && !unlockAfterCompletinglistedMissions)
                    return false;
            }
        }
  
        // The ladder is shown only if the current region has ladder missions for this weapon and
        // not all of them are passed.
        return (Singleton<MissionsHelper>.Instance.GetMissionsData(MainSingleton.PlayerData.CurrentRegion, MissionClass.LADDER, type).Count > 0)
               && !IsClassCompleted(MissionClass.LADDER, type);
    }

    public HeroicEventData GetCurrentHeroicEvent()
    {
        return GetHeroicEvent(MainSingleton.PlayerData.CurrentRegion);
    }

    public HeroicEventData GetHeroicEvent(int region)
    {
        // Returns null while server time is unavailable, so no heroic event is active.
        if (!ServerTimeHelper.ServerTimeIsAvailable)
            return null;

        DateTime now = GetHeroicTime();

        // From the events active at the server time whose Region maps to this index, the last one
        // in config order is returned. A later entry therefore wins when two events overlap.
        var foundEvents = Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items
            .FindAll(he => Util.InRange(now, he.Start, he.Stop) && RegionsHelper.RegionId2Index(he.Region) == region);

        return foundEvents.Count > 0 ? foundEvents[foundEvents.Count - 1] : null;
    }

    /// <summary>
    /// Возвращает бафы, которые действуют в селектшене, когда выбирается вот-это заработок.
    /// </summary>
    /// <param name="selectedMission">Вот это заработок.</param>
    /// <returns>Бафы для вот-этого заработка или null.</returns>
    public BuffData[] GetHeroicEventBuffs(MissionData selectedMission)
    {
        // Returns null unless the mission has an event id, that event exists in config, and the
        // heroic mission linked by MissionNameRef has buffs. A buff id not found in BuffsConfig
        // becomes a null element.
        if (string.IsNullOrEmpty(selectedMission.HeroicEventId) || GetHeroicEvent(selectedMission.HeroicEventId) == null || GetHeroicMission(selectedMission).BuffsList == null)
            return null;

        return Array.ConvertAll(GetHeroicMission(selectedMission).BuffsList, 
            bufId => Singleton<MissionsHelper>.Instance.BuffsConfig.items.Find(b => b.BuffID == bufId));
    }

    /// <summary>
    /// Возвращает все бафы, которые действуют на вот-это героическое событие.
    /// </summary>
    /// <param name="heroicEventID">ID вот-этого героического события.</param>
    /// <returns>Бафы для вот-этого героического события или null.</returns>
    public BuffData[] GetHeroicEventBuffs(string heroicEventID)
    {
        if (string.IsNullOrEmpty(heroicEventID) || GetHeroicEvent(heroicEventID) == null)
            return null;
        var eventData = GetHeroicEvent(heroicEventID);
        // Gathers the heroic missions whose ID appears in the event's MissionsList. Their buff ids
        // are then deduplicated by BuffID in first-seen order. The result is an empty array when
        // no buffs are found, and null only for a missing id or event.
        var heroicMissions = Singleton<MissionsHelper>.Instance.HeroicMissionsConfig.items
            .FindAll(hm => (eventData.MissionsList != null && Array.Find(eventData.MissionsList, s => s == hm.HeroicMissionID) != null));

        List<BuffData> bd = new List<BuffData>();
        
        foreach (var mission in heroicMissions)
        {
            if (mission.BuffsList != null)
                foreach (var item in mission.BuffsList)
                {
                    var buffId = item;
                    if (bd.Find(b => b.BuffID == buffId) == null)
                    {
                        var buff = Singleton<MissionsHelper>.Instance.BuffsConfig.items.Find(b => b.BuffID == buffId);
                        if (buff != null)
                            bd.Add(buff);
                        else
                            Debug.LogWarning("No Buff with id=" + buffId);
                    }
                }
        }


        return bd.ToArray();
    }
    /// <summary>
    /// Returns all suit that can be used at this heroic event.
    /// </summary>
    public string[] GetHeroicEventSuitIds(string heroicEventID)
    {
        // Maps each event buff's OwnedEquipmentID to a suit's outfitId without duplicates. The
        // result is an empty array when the event has no buffs.
        BuffData[] badge = GetHeroicEventBuffs(heroicEventID);
        List<string> heriosList = new List<string>();
        if (badge != null)
        {
            foreach (var buff in badge)
            {
                SuitShopItem item = MainSingleton.ShopData.ShopConfig.FindItemById(buff.OwnedEquipmentID) as SuitShopItem;
                if (!heriosList.Contains(item.outfitId))
                {
                    heriosList.Add(item.outfitId);
                }
            }
        }
        return heriosList.ToArray();
    }


    public HeroicEventData GetHeroicEvent(string heroicEventID)
    {
        // Looks up an event by ID alone, ignoring time and region, unlike GetHeroicEvent(int).
        return Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items.Find(he => he.HeroicEventID == heroicEventID);
    }

    public static DateTime GetHeroicTime()
    {
        // Heroic scheduling uses server UTC time rather than the device clock.
        return ServerTimeHelper.GetUtcTime();
    }

    public int GetHeroicEventProgress(int region)
    {
        var hepi = GetHeroicEventProgressInfo(region);
        // Gives 0 when there is no active event or no progress record for it.
        return hepi != null ? hepi.progress : 0;
    }

    public HeroicEventProgressionInformation GetHeroicEventProgressInfo(int region)
    {
        var hed = GetHeroicEvent(region);

        return hed == null ? null : GetHeroicEventProgressInfo(hed.HeroicEventID);
    }

    public int GetCurrentHeroicEventProgress()
    {
        var hepi = GetCurrentHeroicEventProgressInfo();

        return hepi != null ? hepi.progress : 0;
    }

    public HeroicEventProgressionInformation GetCurrentHeroicEventProgressInfo()
    {

        var hed = GetCurrentHeroicEvent();

        return hed == null ? null : GetHeroicEventProgressInfo(hed.HeroicEventID);
    }

    public HeroicEventProgressionInformation GetHeroicEventProgressInfo(string heroicEventID)
    {
        // Returns null until SetEventoList creates the record, either on the first heroic win or
        // on a reset in HeroicUpdated.
        return _heroicEvents.Find(i => i.HeroicEventName == heroicEventID);
    }

    public MissionData GetHeroicMission(string missionID, string eventID)
    {
        return Singleton<MissionsHelper>.Instance.GetHeroicMission(missionID, eventID);
    }

    public HeroicMissionData GetHeroicMission(HeroicEventData eventData)
    {

        var hepi = GetHeroicEventProgressInfo(eventData.HeroicEventID);
        // Progress selects the current mission, and null means no record or all missions done.
        // Example: with MissionsList length 3, progress 3 yields null.
        if (hepi == null || hepi.progress >= eventData.MissionsList.Length)
            return null;
        return Singleton<MissionsHelper>.Instance.HeroicMissionsConfig.items.Find(
            hm => hm.HeroicMissionID == eventData.MissionsList[hepi.progress]);
    }
    public HeroicMissionData GetHeroicMission(MissionData missionData)
    {
        // Follows the reverse link from a regular mission to its heroic entry through
        // MissionNameRef.
        return Singleton<MissionsHelper>.Instance.HeroicMissionsConfig.items.Find(
            hm => hm.MissionNameRef == missionData.MissionName);
    }

    public bool IsLastProgressionMissionLastHeroic()
    {
        // Gives true once per finished event: the last played mission was a heroic victory and is
        // the final entry of its event's MissionsList. It then sets HeroicFinishShown, so later
        // calls return false.
        if (LastProgressionStatistics == null || LastProgressionStatistics.HeroicFinishShown || !LastProgressionStatistics.Victory
            || LastProgressionStatistics.missionData == null || string.IsNullOrEmpty(LastProgressionStatistics.missionData.HeroicEventId))
            return false;
        var ed = Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items.Find(e => e.HeroicEventID == LastProgressionStatistics.missionData.HeroicEventId);
        var em = ed.MissionsList;
        var hmd = Singleton<MissionsHelper>.Instance.HeroicMissionsConfig.items.Find(hm => hm.HeroicMissionID == em[em.Length - 1]);
        var result = hmd.MissionNameRef == LastProgressionStatistics.missionData.MissionName;
        if (result)
            LastProgressionStatistics.HeroicFinishShown = true;
        return result;
    }

    public void GetEliteAndDailyMissions(ref MissionData dailyData, ref MissionData eliteData)
    {
        // Fills at most one of the two refs, chosen by the event's mission type. When there is no
        // current heroic mission or event, both refs keep the caller's values.
        var mData = MainSingleton.LevelProgression.GetCurrentHeroicMission();
        if(mData != null)
        {
            var eData = Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items.Find(eD => eD.HeroicEventID == mData.HeroicEventId);

            if(eData != null)
            {
                if(eData.HeroicMissionTypeID == HeroicMissionType.DAILY)
                    dailyData = mData;
                else
                    eliteData = mData;
            }
        }    
    }

    public MissionData GetHeroicMission(int region)
    {
        var ed = GetHeroicEvent(region);
        // The same selection as GetCurrentHeroicMission but for any region; the event's progress
        // picks the entry of MissionsList.
        if (ed == null || GetHeroicEventProgressInfo(region) == null || GetHeroicEventProgressInfo(region).progress >= ed.MissionsList.Length)
            return null;
        return GetHeroicMission(ed.MissionsList[GetHeroicEventProgressInfo(region).progress], ed.HeroicEventID);
    }

    public MissionData GetCurrentHeroicMission()
    {
        var ed = GetCurrentHeroicEvent();
        if (ed == null || GetCurrentHeroicEventProgress() >= ed.MissionsList.Length)
            return null;
        return GetHeroicMission(ed.MissionsList[GetCurrentHeroicEventProgress()], ed.HeroicEventID);
    }

    private void SetEventoList(string heroicEventID, int heroicEventProgress)
    {
        // Updates the existing record or creates one, then saves everything.
        var ip = GetHeroicEventProgressInfo(heroicEventID);
        if (ip != null)
        {
            ip.progress = heroicEventProgress;
        }
        else
        {
            _heroicEvents.Add(new HeroicEventProgressionInformation() { HeroicEventName = heroicEventID, progress = heroicEventProgress });
        }

        Save();
    }

    public string GetHeroicEventCounterText()
    {
        var hepi = GetCurrentHeroicEventProgressInfo();
        return hepi != null ? hepi.GetTimeCounterText() : string.Empty;
    }

    public void ResetHeroics()
    {
        // Zeroes progress and ticksToReset on every record and writes only the events key.
        _heroicEvents.ForEach(i => { i.progress = 0; i.ticksToReset = 0; });
        StorageManagerCached.WriteCached("Events.Passed", _heroicEvents);
    }

    public bool HeroicUpdated(int region, ref HeroicEventData lastEventData)
    {
        HeroicEventData ed = GetHeroicEvent(region);
        HeroicEventProgressionInformation epi = ed == null ? null : GetHeroicEventProgressInfo(ed.HeroicEventID);
        // Returns true when the region's active event differs by reference from lastEventData, or
        // when it needs a restart. A restart also happens when no record exists yet: progress is
        // reset to 0 and StartProgress is called on the record. Storing ed into lastEventData
        // makes a repeat call with the same, still-running event return false.
        var needToReset = ed != null && (epi == null || epi.NeedToRestart());
        if (!ReferenceEquals(lastEventData, ed) || needToReset)
        {
            if (needToReset)
            {
                SetEventoList(ed.HeroicEventID, 0);
                epi = GetHeroicEventProgressInfo(ed.HeroicEventID);
                epi.StartProgress(ed);
            }
            lastEventData = ed;
            return true;
        }
        return false;
    }

    public bool IsClassCompleted(MissionClass missionClass, WeaponType type)
    {
        // A class with no missions in the current region counts as completed, because 0 == 0.
        var progress = GetClassProgress(MainSingleton.PlayerData.CurrentRegion, missionClass, type);
        var missionsAmount = Singleton<MissionsHelper>.Instance
            .GetMissionsData(MainSingleton.PlayerData.CurrentRegion, missionClass, type).Count;
        return progress == missionsAmount;
    }

    public int GetRegionProgress(int region)
    {
        // The passed count across every mission of the region, of any class.
        return Singleton<MissionsHelper>.Instance.GetMissionsData(region).FindAll(l => 
            RetrieveLevelProgression(l.MissionName) != null).Count;
    }

    public int GetClassWeaponProgress(MissionClass missionClass, WeaponType type)
    {
        // The passed count for the class and weapon across all regions.
        return Singleton<MissionsHelper>.Instance.GetMissionsData(missionClass, type).FindAll(l =>
            RetrieveLevelProgression(l.MissionName) != null).Count;
    }

    public void ReplaceLastProgressionStatistics(MissionData missionData)
    {
        // A new object replaces the old one, so the Victory and HeroicFinishShown values of the
        // previous mission do not carry over.
        LastProgressionStatistics = new ProgressionStatistics();
        LastProgressionStatistics.missionData = missionData;
    }
}
