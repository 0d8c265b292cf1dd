/*
 * Builds and sends the game's analytics events. Each public method first gathers a string
 * dictionary of common player state and then adds sections for its own topic, such as economy,
 * IAP, ads, missions, tutorial, push, navigation, DLC or validation. It passes that dictionary to
 * LogKontagentEvent, appends the A/B group and build version, and sends the same data with object
 * values through ZenmetorAnalytics. Helpers compose compact mission identifiers from tier, type
 * and counter strings, and these identifiers appear in most events. Static fields and player prefs
 * carry ad GUIDs and the current CVA offer from window to display to conversion, and sink GUIDs
 * link a currency spend to the item received afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class GameAnalytics
{
  /// <summary>
  /// Player-pref key names. The methods below write and read these same keys as string literals, so
  /// a renamed key must change in both the ADDisplay writes and the Receive reads, or the ad type
  /// and partner stop reaching item and currency events.
  /// </summary>
  private const string ADVERTISING_PARTNER = "AdvertisingPartner";
  private const string ADVERTISING_TYPE = "AdvertisingType";
  /// <summary>
  /// Width of the per-weapon-type columns. AddPlayerItemsInformationToData uses the literal 8,
  /// which equals this value and the eight column indexes that GetOrderByWeaponType returns.
  /// </summary>
  private const int MAX_ANALYTICS_WEAPON = 8;
  /// <summary>
  /// Values callers pass as the source argument of the Receive methods. They are written under the
  /// source key, and GAME and STORE equal the strings GetNameStateInGame returns.
  /// </summary>
  public const string GAME_SOURCE = "GAME";
  public const string STORE_SOURCE = "STORE";
  public const string DAILY_SOURCE = "DAILY";
  public const string HEROIC_SOURCE = "HEROIC";
  public const string TIERED_SPENDER_SOURCE = "TS";
  public const string EMPTY_SOURCE = "";
  /// <summary>
  /// Values for the sourceType argument, written under the source_type key by
  /// AddEconomyInformationToData.
  /// </summary>
  public const string GAME_SOURCE_TYPE = "GAME";
  public const string STORE_SOURCE_TYPE = "STORE";
  public const string IAP_SOURCE_TYPE = "IAP";
  public const string ADVERTISING_SOURCE_TYPE = "AD";
  public const string REWARD_SOURCE_TYPE = "REWARD";
  public const string MYSTERY_BOX_SOURCE_TYPE = "MB";
  public const string CONVERSATION_SOURCE_TYPE = "CONVERSATION";
  public const string EMPTY_SOURCE_TYPE = "";
  /// <summary>
  /// Item category names, written under item_category. The currency methods pass CURRENCY as the
  /// literal string rather than through this constant.
  /// </summary>
  public const string WEAPON_CATEGORY_NAME = "WEAPON";
  public const string ARMOR_CATEGORY_NAME = "ARMOR";
  public const string WEAPON_UPGRADE_CATEGORY_NAME = "WEAPON_UPGRADE";
  public const string REWARD_CATEGORY_NAME = "REWARD";
  public const string CONSUMABLES_CATEGORY_NAME = "CONSUMABLES";
  public const string IAP_CATEGORY_NAME = "IAP";
  public const string PACK_CATEGORY_NAME = "PACK";
  public const string CURRENCY_CATEGORY_NAME = "CURRENCY";
  public const string MYSTERY_BOX_CATEGORY_NAME = "MBOX";
  public const string ENERGY_CATEGORY_NAME = "ENERGY";
  /// <summary>
  /// Currency codes written under cur. The Receive and Sink methods use these same three literals
  /// for hard, soft and gems currency, and the gems code is TC.
  /// </summary>
  public const string HARD_CURRENCY_TYPE = "HC";
  public const string SOFT_CURRENCY_TYPE = "SC";
  public const string GEMS_CURRENCY_TYPE = "TC";
  /// <summary>
  /// VIP event type strings. VIPEventCompleted compares against the onboarding literal directly, so
  /// the two must stay equal.
  /// </summary>
  public const string VIP_EVENT_TYPE_WEEKLY = "weekly";
  public const string VIP_EVENT_TYPE_WEEKEND = "weekend";
  public const string VIP_EVENT_TYPE_ONBOARDING = "onboarding";
  /// <summary>
  /// ADClickedVGP sets this GUID, and ADDisplayVGP reads it and then clears it, so a click and the
  /// display that follows share one GUID.
  /// </summary>
  private static string _vgpGUID = string.Empty;
  /// <summary>
  /// GUID of the current video ad. ADWindow and ADClicked(partner) create it, ADDisplay and
  /// ADClicked() read it, and ADFinished clears it.
  /// </summary>
  private static string _videoAdsGUID = string.Empty;
  /// <summary>
  /// CVA offer shown in the current ad window. ADDisplay and ADClicked() branch on it, and the
  /// partner-based ADWindow, ADClicked and ADFinished reset it to null.
  /// </summary>
  private static CVAOffer _currentCVAOffer = (CVAOffer) null;
  /// <summary>
  /// Both events start with a no-op handler, so raising them needs no null check. ItemReceived
  /// fires after ReceiveItem(CommonShopItem) has logged, and IAPPurchased fires at the end of
  /// IAPCompleted.
  /// </summary>
  public static event Action<CommonShopItem> ItemReceived = (CommonShopItem item) => {};
  public static event Action<IAPShopItem> IAPPurchased = (IAPShopItem item) => {};

  /// <summary>
  /// Copies a string dictionary into a new dictionary with object values for ZenmetorAnalytics. A
  /// null input yields null rather than an empty dictionary. The copy is a separate dictionary, so
  /// keys added to the source afterwards are not in the result.
  /// </summary>
  private static Dictionary<string, object> ConvertDictionary(Dictionary<string, string> data)
  {
    Dictionary<string, object> dictionary = (Dictionary<string, object>) null;
    if (data != null)
      dictionary = ((IEnumerable<KeyValuePair<string, string>>) data).ToDictionary<KeyValuePair<string, string>, string, object>((Func<KeyValuePair<string, string>, string>) (k => k.Key), (Func<KeyValuePair<string, string>, object>) (v => (object) v.Value));
    return dictionary;
  }

  /// <summary>
  /// Unpacks a prepared event object into the field-by-field overload. The IAP validation methods
  /// at the end of the class use it.
  /// </summary>
  private static void LogKontagentEvent(KontagentAnalytics.KontagentEvent kontagent)
  {
    GameAnalytics.LogKontagentEvent(kontagent.name, kontagent.st1, kontagent.st2, kontagent.st3, kontagent.level, kontagent.val, kontagent.data);
  }

  /// <summary>
  /// Builds the offer label used as an event name and as the key for SetCVAOfferGUID and
  /// GetCVAOfferGUID. Mission offers give MissionID and MissionResult joined by an underscore:
  /// mission 12 with a result printing as MF gives 12_MF. GET_FREE offers give the placement name.
  /// Any other placement, or a null offer, gives an empty string.
  /// </summary>
  private static string CVAOfferType(CVAOffer cvaOffer)
  {
    string str = string.Empty;
    if (cvaOffer != null)
    {
      if (cvaOffer.CVAOfferPlacement == CVAOfferPlacement.MISSION)
        str = string.Format("{0}_{1}", cvaOffer.MissionID, cvaOffer.MissionResult);
      else if (cvaOffer.CVAOfferPlacement == CVAOfferPlacement.GET_FREE)
        str = cvaOffer.CVAOfferPlacement.ToString();
    }
    return str;
  }

  /// <summary>
  /// Reads the stored mission result and normalises it for ad_type. MQ is folded into MF, an empty
  /// or null value becomes MU, and any other value passes through unchanged.
  /// </summary>
  private static string CVAAdvertisingType()
  {
    string valueString = GameStatistic.GetValueString("mission_result");
    if (valueString == "MQ")
      valueString = "MF";
    if (string.IsNullOrEmpty(valueString))
      valueString = "MU";
    return valueString;
  }

  private static void LogKontagentEvent(string eventName, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data)
  {
  }

  /// <summary>
  /// Event level: the stored mission id, capped at byte.MaxValue. For example 300 becomes 255 and
  /// 42 stays 42; the value is only capped from above, not raised from below.
  /// </summary>
  private static int KontagentLevel()
  {
    int valueInt = GameStatistic.GetValueInt("kontagent_mission_id");
    if (valueInt <= (int) byte.MaxValue)
      return valueInt;
    return (int) byte.MaxValue;
  }

  /// <summary>
  /// Returns a mission type label: story, custom, heroic for both heroic classes, or grind_ or
  /// ladder_ followed by a two-letter weapon code. Any other class gives none. Only the first
  /// weapon type is used, so WeaponTypes must hold at least one entry. Example: a GRIND mission
  /// whose first weapon is RIFLE gives grind_ri. A weapon type outside the chain below leaves the
  /// code empty and gives grind_.
  /// </summary>
  public static string KontagentMissionType(MissionData missionData)
  {
    WeaponType weaponType = missionData.WeaponTypes[0];
    string weaponCode = string.Empty;
    if (weaponType == WeaponType.MACHINE_GUN)
      weaponCode = "mg";
    else if (weaponType == WeaponType.ROCKET_LAUNCHER)
      weaponCode = "ba";
    else if (weaponType == WeaponType.RIFLE)
      weaponCode = "ri";
    else if (weaponType == WeaponType.FLAMETHROWER)
      weaponCode = "fl";
    else if (weaponType == WeaponType.TANK)
      weaponCode = "tn";
    else if (weaponType == WeaponType.STATIONARY_MAXON)
      weaponCode = "aa";
    else if (weaponType == WeaponType.STATIONARY_BROWING)
      weaponCode = "sg";
    else if (weaponType == WeaponType.TESLA)
      weaponCode = "te";
    // Stays none for any class the switch does not list.
    string missionType = "none";
    switch (missionData.Class)
    {
      case MissionClass.STORY:
        missionType = "story";
        break;
      case MissionClass.GRIND:
        missionType = string.Format("grind_{0}", weaponCode);
        break;
      case MissionClass.LADDER:
        missionType = string.Format("ladder_{0}", weaponCode);
        break;
      case MissionClass.CUSTOM:
        missionType = "custom";
        break;
      case MissionClass.HEROIC_DAILY:
      case MissionClass.HEROIC_ELITE:
        missionType = "heroic";
        break;
    }
    return missionType;
  }

  /// <summary>
  /// Zero-pads non-negative numbers to three digits. 7 gives 007, 42 gives 042, and 123 or more
  /// prints unchanged. Negative numbers print as they are, so -1 stays -1.
  /// </summary>
  private static string KontagentNumberRepresentation(int number)
  {
    return number < 0 || number >= 10 ? (number < 0 || number >= 100 ? number.ToString() : string.Format("0{0}", number.ToString())) : string.Format("00{0}", number.ToString());
  }

  /// <summary>
  /// Tier is the region's index plus one, padded. Region index 0 gives 001, and an index of -1
  /// gives 000.
  /// </summary>
  public static string KontagentMissionTier(MissionData missionData)
  {
    int regionIndex = RegionsHelper.RegionId2Index(missionData.RegionID);
    int tierNumber = regionIndex + 1;
    return GameAnalytics.KontagentNumberRepresentation(tierNumber);
  }

  /// <summary>
  /// Walks regions from this mission's region down to region 0 and stops at the first region that
  /// has a passed story mission. It returns tier_story_counter for that mission. Example: if region
  /// index 2 has no passed story mission and the last passed one in region index 1 is at index 3,
  /// the result is 002_story_004. The result is empty when MainSingleton does not exist, the region
  /// index is negative, or no region qualifies.
  /// </summary>
  private static string KontagentLastCompletedStoryMission(MissionData missionData)
  {
    string lastStoryMissionId = string.Empty;
    if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
    {
      int regionIndex = RegionsHelper.RegionId2Index(missionData.RegionID);
      if (regionIndex >= 0)
      {
        for (int region = regionIndex; region >= 0; --region)
        {
          string regionIdByIndex = Singleton<RegionsHelper>.Instance.GetRegionIdByIndex(region);
          int missionIndex;
          MissionData lastPassedMission = Singleton<MissionsHelper>.Instance.LastPassedStoryMissionForRegion(regionIdByIndex, out missionIndex);
          if (lastPassedMission != null)
          {
            // The tier comes from the found mission's own region, not from the region the search
            // started in.
            lastStoryMissionId = string.Format("{0}_story_{1}", GameAnalytics.KontagentMissionTier(lastPassedMission), GameAnalytics.KontagentNumberRepresentation(missionIndex + 1));
            break;
          }
        }
      }
    }
    return lastStoryMissionId;
  }

  /// <summary>
  /// Zero-based position of the mission within its group, chosen by class; KontagentMissionCounter
  /// adds one. Heroic missions are searched in their event's mission list, and grind missions
  /// return their completion count. All other classes return the position in the region list, which
  /// is -1 when the mission is not found and then prints as counter 000.
  /// </summary>
  public static int KontagentMissionIndex(MissionData missionData)
  {
    int index = 0;
    if (missionData.Class == MissionClass.HEROIC_DAILY || missionData.Class == MissionClass.HEROIC_ELITE)
    {
      // Without MainSingleton or level progression, heroic missions keep index 0, so their counter
      // prints as 001.
      if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists && MainSingleton.LevelProgression != null)
      {
        HeroicEventProgressionInformation eventProgressInfo = MainSingleton.LevelProgression.GetHeroicEventProgressInfo(missionData.HeroicEventId);
        int start = eventProgressInfo != null ? eventProgressInfo.progress : 0;
        HeroicEventData heroicEvent = MainSingleton.LevelProgression.GetHeroicEvent(missionData.HeroicEventId);
        if (heroicEvent != null)
        {
          // Keeps the configured heroic missions whose ID appears in the event's MissionsList.
          // They stay in config order, not in MissionsList order.
          List<HeroicMissionData> list = Enumerable.Where<HeroicMissionData>((IEnumerable<HeroicMissionData>) Singleton<MissionsHelper>.Instance.HeroicMissionsConfig.items, (Func<HeroicMissionData, bool>) (item => Array.IndexOf<string>(heroicEvent.MissionsList, item.HeroicMissionID) >= 0)).ToList<HeroicMissionData>();
          if (list != null && list.Count > 0)
          {
            int count = list.Count;
            // Clamps the starting point to the list. For example, progress 5 with 3 missions
            // starts at 2, and the loop then scans 2, 1, 0 for a matching mission name. If nothing
            // matches, index stays 0.
            int startIndex = Math.Max(0, Math.Min(start, count - 1));
            for (int heroicIndex = startIndex; heroicIndex >= 0 && heroicIndex < count; --heroicIndex)
            {
              if (list[heroicIndex].MissionNameRef == missionData.MissionName)
              {
                index = heroicIndex;
                break;
              }
            }
          }
        }
      }
    }
    else if (missionData.Class == MissionClass.GRIND)
    {
      // For grind missions the counter is how often this mission name has been completed, not a
      // list position.
      index = GameStatisticAnalytics.GetMissionCompletedCount(missionData.MissionName);
    }
    else
    {
      // Story missions are listed with WeaponType.NONE. Ladder and custom lists are filtered by
      // the mission's first weapon type.
      WeaponType type = missionData.Class == MissionClass.STORY ? WeaponType.NONE : missionData.WeaponTypes[0];
      List<MissionData> missionsData = Singleton<MissionsHelper>.Instance.GetMissionsData(missionData.RegionID, missionData.Class, type);
      index = missionsData.FindIndex(m => m.MissionName == missionData.MissionName);
    }
    return index;
  }

  public static string KontagentMissionCounter(MissionData missionData)
  {
    return GameAnalytics.KontagentNumberRepresentation(GameAnalytics.KontagentMissionIndex(missionData) + 1);
  }

  /// <summary>
  /// Full mission id for a MissionData: tier, counter and type, plus the heroic mission ID for
  /// heroic missions. That ID is taken from MissionsList at the event's current progress index, not
  /// by matching this mission, and it is added only when the index is in range.
  /// </summary>
  public static string KontagentMissionID(MissionData missionData)
  {
    string heroicMissionId = string.Empty;
    if (missionData.Class == MissionClass.HEROIC_DAILY || missionData.Class == MissionClass.HEROIC_ELITE)
    {
      if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists && MainSingleton.LevelProgression != null)
      {
        HeroicEventProgressionInformation heroicProgress = MainSingleton.LevelProgression.GetHeroicEventProgressInfo(missionData.HeroicEventId);
        if (heroicProgress != null)
        {
          // Finds the event by the name stored in the progress record. List.Find returns null when
          // no event matches, and the next check handles that.
          HeroicEventData heroicEventData = Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items.Find(eventData => eventData.HeroicEventID == heroicProgress.HeroicEventName);
          if (heroicEventData != null && heroicEventData.MissionsList != null && (heroicEventData.MissionsList.Length > heroicProgress.progress && heroicProgress.progress >= 0))
            heroicMissionId = heroicEventData.MissionsList[heroicProgress.progress];
        }
      }
    }
    return GameAnalytics.KontagentMissionID(GameAnalytics.KontagentMissionTier(missionData), GameAnalytics.KontagentMissionType(missionData), GameAnalytics.KontagentMissionCounter(missionData), heroicMissionId);
  }

  public static string KontagentMissionID(string missionTier, string missionType, string missionCounter)
  {
    return GameAnalytics.KontagentMissionID(missionTier, missionType, missionCounter, string.Empty);
  }

  /// <summary>
  /// The order here is tier_counter_type with an optional heroic suffix; KontagentMissionIDWithTier
  /// puts type before counter. Example: tier 002, counter 005 and type story give 002_005_story
  /// here and 002_story_005 there. An empty tier, type or counter makes the whole id empty, while
  /// an empty heroic id only drops the suffix.
  /// </summary>
  public static string KontagentMissionID(string missionTier, string missionType, string missionCounter, string heroicMissionID)
  {
    string missionId = string.Empty;
    if (!string.IsNullOrEmpty(missionTier) && !string.IsNullOrEmpty(missionType) && !string.IsNullOrEmpty(missionCounter))
    {
      if (!string.IsNullOrEmpty(heroicMissionID))
        missionId = string.Format("{0}_{1}_{2}_{3}", missionTier, missionCounter, missionType, heroicMissionID);
      else
        missionId = string.Format("{0}_{1}_{2}", missionTier, missionCounter, missionType);
    }
    return missionId;
  }

  public static string KontagentMissionIDWithTier(MissionData missionData)
  {
    return GameAnalytics.KontagentMissionIDWithTier(GameAnalytics.KontagentMissionTier(missionData), GameAnalytics.KontagentMissionType(missionData), GameAnalytics.KontagentMissionCounter(missionData));
  }

  public static string KontagentMissionIDWithTier(string missionTier, string missionType, string missionCounter)
  {
    return GameAnalytics.KontagentMissionIDWithTier(missionTier, missionType, missionCounter, string.Empty);
  }

  /// <summary>
  /// Same empty-input rules as KontagentMissionID but with type before counter.
  /// AddPlayerStateToData writes this form under the mall key.
  /// </summary>
  public static string KontagentMissionIDWithTier(string missionTier, string missionType, string missionCounter, string heroicMissionID)
  {
    string missionId = string.Empty;
    if (!string.IsNullOrEmpty(missionTier) && !string.IsNullOrEmpty(missionType) && !string.IsNullOrEmpty(missionCounter))
    {
      if (!string.IsNullOrEmpty(heroicMissionID))
        missionId = string.Format("{0}_{1}_{2}_{3}", missionTier, missionType, missionCounter, heroicMissionID);
      else
        missionId = string.Format("{0}_{1}_{2}", missionTier, missionType, missionCounter);
    }
    return missionId;
  }

  private static string MissionName()
  {
    return GameStatistic.GetValueString("mission_name");
  }

  /// <summary>
  /// A/B group label. It is DefaultOffline until the dynamic-content manager holds a result, and
  /// then it is the value stored under the solver's transition-history key.
  /// </summary>
  public static string ABTestingVariant()
  {
    string variant = "DefaultOffline";
    if (DynamicContent.DynamicContentManager.abTestingResult != null)
      variant = DynamicContent.DynamicContentManager.abTestingResult[Zenmetor.DecisionTable.Solver.TRANSITION_HISTORY_KEY];
    return variant;
  }

  /// <summary>
  /// GAME once gameplay has started, otherwise STORE. The IAP events write it as iap_origin.
  /// </summary>
  public static string GetNameStateInGame()
  {
    return LevelRoot.IsGameplayStarted ? "GAME" : "STORE";
  }

  /// <summary>
  /// Price in whole US cents. Every IAP event reports this integer, and only IAPCompleted converts
  /// it to dollars, for one tracker.
  /// </summary>
  private static int GetItemPriceUSD(IAPShopItem item)
  {
    return item.realUSCentPrice;
  }

  /// <summary>
  /// Maps the stored result to lmout. MC gives COMPLETED, MF or MQ give MISSION_FAILURE, and
  /// anything else gives an empty string.
  /// </summary>
  private static string GetSimplifiedMissionResult()
  {
    string valueString = GameStatistic.GetValueString("mission_result");
    bool isMissionFinished = valueString == "MC" || valueString == "MF" || valueString == "MQ";
    string simplifiedResult = string.Empty;
    if (isMissionFinished)
      simplifiedResult = valueString == "MC" ? "COMPLETED" : "MISSION_FAILURE";
    return simplifiedResult;
  }

  /// <summary>
  /// Counts a VIP event start only the first time the event starts. A start of the same type as the
  /// last played event extends the consecutive run. A different type restarts the run at 1 started
  /// and 0 completed. The three award trackers are reset to -1, so the new event reports no award
  /// until one is set.
  /// </summary>
  public static void VIPEventStarted(VIPEvent vipEvent)
  {
    if (vipEvent == null || !vipEvent.isFirstTimeStarted)
      return;
    GameStatisticAnalytics.AddVIPEventStartedCount(vipEvent.eventType, 1);
    // VIPEventCompleted writes LastPlayedVIPEventType, so this compares against the previous
    // event, not the one starting now.
    if (vipEvent.eventType == GameStatisticAnalytics.LastPlayedVIPEventType)
    {
      ++GameStatisticAnalytics.TotalNumberStartedConsequentVIPEvents;
    }
    else
    {
      GameStatisticAnalytics.TotalNumberStartedConsequentVIPEvents = 1;
      GameStatisticAnalytics.TotalNumberCompletedConsequentVIPEvents = 0;
    }
    GameStatisticAnalytics.PreviousPlayerAward = -1;
    GameStatisticAnalytics.MaxPlayerAward = -1;
    GameStatisticAnalytics.CurrentPlayerAward = -1;
  }

  /// <summary>
  /// A completion is counted only when every tier was acquired. The last-played fields and the
  /// previous-event level and award are recorded for any finished event. The type comparison must
  /// run before LastPlayedVIPEventType is overwritten below, or every completion would count as
  /// consecutive.
  /// </summary>
  public static void VIPEventCompleted(VIPEvent vipEvent)
  {
    if (vipEvent == null)
      return;
    if (vipEvent.allTiersAcquired)
    {
      if (vipEvent.eventType == "onboarding")
        GameStatisticAnalytics.IsOnboardingEventCompleted = true;
      // Example: a weekly event completed after a weekly one raises the consecutive completed
      // count by one, and after a weekend one the count becomes 1.
      if (vipEvent.eventType == GameStatisticAnalytics.LastPlayedVIPEventType)
        ++GameStatisticAnalytics.TotalNumberCompletedConsequentVIPEvents;
      else
        GameStatisticAnalytics.TotalNumberCompletedConsequentVIPEvents = 1;
      GameStatisticAnalytics.AddVIPEventCompletedCount(vipEvent.eventType, 1);
    }
    GameStatisticAnalytics.LastPlayedVIPEvent = vipEvent.id;
    GameStatisticAnalytics.LastPlayedVIPEventType = vipEvent.eventType;
    GameStatisticAnalytics.MaxPlayerLevelInPreviousVIPEvent = vipEvent.currentRewardsLevel;
    // Keeps the current award before VIPEventStarted resets it to -1 for the next event.
    GameStatisticAnalytics.MaxPlayerAwardInPreviousVIPEvent = GameStatisticAnalytics.CurrentPlayerAward;
  }

  /// <summary>
  /// Snapshot of player state without an economy section. Unlike the other events, the capped
  /// mission id goes in the value slot and the level is left empty, and 0 is passed as the level in
  /// the second call.
  /// </summary>
  public static void PlayerInfo()
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent("GAME_PLAYER_INFO", "APP", "GAME_PLAYER_INFO", (string) null, new int?(), new int?(GameAnalytics.KontagentLevel()), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("GAME_PLAYER_INFO", "APP", "GAME_PLAYER_INFO", (string) null, 0, GameAnalytics.KontagentLevel(), GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Logs an item gained. offer_name is filled only while the upsale popup is open. If
  /// ADConversation stored a CVA GUID for this item id, the ad type and partner saved by ADDisplay
  /// are attached; otherwise the ad keys are still written, with empty values.
  /// </summary>
  public static void ReceiveItem(string itemId, string itemGroupId, string itemName, string currencyType, int currencyAmount, int itemAmount, string itemRegion, string source, string sourceType)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    string offerName = UpsalePopup.IsOpened() ? itemName : string.Empty;
    string cvaOfferGuid = Utils.GetCVAOfferGUID(itemId);
    bool hasCvaOffer = !string.IsNullOrEmpty(cvaOfferGuid);
    string adType = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingType") : string.Empty;
    string adCampaignId = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingPartner") : string.Empty;
    // unique_id is read here from the item's sink GUID, so both resets below must stay after this
    // call or the purchase link would be lost.
    GameAnalytics.AddEconomyInformationToData(source, sourceType, itemId, itemName, itemGroupId, currencyType, currencyAmount, offerName, itemRegion, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(adType, adCampaignId, cvaOfferGuid, dictionary);
    // Reset after reading, so a later receive of the same item id is not tied to this ad or this
    // purchase.
    Utils.ResetCVAOfferGUID(itemId);
    Utils.ResetSinkGUID(itemId);
    GameAnalytics.LogKontagentEvent(itemName, "ECO", "ITEM_SOURCE", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(itemAmount), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(itemName, "ECO", "ITEM_SOURCE", (string) null, GameAnalytics.KontagentLevel(), itemAmount, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Null items are ignored. For a pack, each part's reward id first gets the pack's sink GUID, so
  /// receive events for the parts can carry the pack purchase's unique_id. The item is then logged
  /// with an amount of 1, and ItemReceived is raised after that.
  /// </summary>
  public static void ReceiveItem(CommonShopItem item)
  {
    if (item == null)
      return;
    PackShopItem packShopItem = item as PackShopItem;
    if (packShopItem != null && packShopItem.Parts != null)
    {
      string sinkGuid = Utils.GetSinkGUID(packShopItem.id);
      for (int index = 0; index < packShopItem.Parts.Count; ++index)
        Utils.SetSinkGUID(packShopItem.Parts[index].rewardId, sinkGuid);
    }
    GameAnalytics.ReceiveItem(item.IdForAnalytics, item.ItemCategoryForAnalytics, item.NameForAnalytics, item.CurrencyTypeForAnalytics, item.CurrencyAmountForAnalytics, 1, item.RegionNumberForAnalytics.ToString(), item.ItemSourceForAnalytics, item.ItemSourceTypeForAnalytics);
    GameAnalytics.ItemReceived(item);
  }

  /// <summary>
  /// Logs hard currency gained. Unlike ReceiveItem, the ad keys are added only when a CVA GUID
  /// exists for the currency name, for example one set by ADConversation after a rewarded video.
  /// The resets come before the ad section is written, which works because the GUID and prefs are
  /// already held in locals.
  /// </summary>
  public static void ReceiveHC(int amount, string source, string sourceType)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    string hardCurrencyName = Utils.HardCurrencyName();
    GameAnalytics.AddEconomyInformationToData(source, sourceType, hardCurrencyName, string.Empty, "CURRENCY", "HC", amount, string.Empty, string.Empty, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    string cvaOfferGuid = Utils.GetCVAOfferGUID(Utils.HardCurrencyName());
    bool hasCvaOffer = !string.IsNullOrEmpty(cvaOfferGuid);
    string adType = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingType") : string.Empty;
    string adCampaignId = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingPartner") : string.Empty;
    Utils.ResetCVAOfferGUID(hardCurrencyName);
    Utils.ResetSinkGUID(hardCurrencyName);
    if (hasCvaOffer)
      GameAnalytics.AddAdvertisingInformationToData(adType, adCampaignId, cvaOfferGuid, dictionary);
    GameAnalytics.LogKontagentEvent(sourceType, "ECO", "HC_SOURCE", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(amount), dictionary);
    // Balances fall back to 0 when MainSingleton does not exist. The mission id is rebuilt from
    // the stored last-played parts and is empty when no mission has been played.
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogCurrencySource(amount, Zenmetor.ZenmetorAnalytic.CurrencySourceType.HC_SOURCE, (string) null, source, sourceType.ToString(), missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Same flow as ReceiveHC for soft currency, but the event name is always SC_SOURCE instead of
  /// the source type.
  /// </summary>
  public static void ReceiveSC(int amount, string source, string sourceType)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    string softCurrencyName = Utils.SoftCurrencyName();
    GameAnalytics.AddEconomyInformationToData(source, sourceType, softCurrencyName, string.Empty, "CURRENCY", "SC", amount, string.Empty, string.Empty, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    string cvaOfferGuid = Utils.GetCVAOfferGUID(Utils.SoftCurrencyName());
    bool hasCvaOffer = !string.IsNullOrEmpty(cvaOfferGuid);
    string adType = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingType") : string.Empty;
    string adCampaignId = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingPartner") : string.Empty;
    Utils.ResetCVAOfferGUID(softCurrencyName);
    Utils.ResetSinkGUID(softCurrencyName);
    if (hasCvaOffer)
      GameAnalytics.AddAdvertisingInformationToData(adType, adCampaignId, cvaOfferGuid, dictionary);
    GameAnalytics.LogKontagentEvent("SC_SOURCE", "ECO", "SC_SOURCE", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(amount), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogCurrencySource(amount, Zenmetor.ZenmetorAnalytic.CurrencySourceType.SC_SOURCE, (string) null, source, sourceType.ToString(), missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Same flow for gems, with code TC. The upper-cased currency name goes in the third argument of
  /// LogCurrencySource, where the hard and soft currency versions pass null.
  /// </summary>
  public static void ReceiveGC(int amount, string source, string sourceType)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    string gemsCurrencyName = Utils.GemsCurrencyName();
    GameAnalytics.AddEconomyInformationToData(source, sourceType, gemsCurrencyName, string.Empty, "CURRENCY", "TC", amount, string.Empty, string.Empty, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    string cvaOfferGuid = Utils.GetCVAOfferGUID(Utils.GemsCurrencyName());
    bool hasCvaOffer = !string.IsNullOrEmpty(cvaOfferGuid);
    string adType = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingType") : string.Empty;
    string adCampaignId = hasCvaOffer ? Utils.GetStringPlayerPrefValue("AdvertisingPartner") : string.Empty;
    Utils.ResetCVAOfferGUID(gemsCurrencyName);
    Utils.ResetSinkGUID(gemsCurrencyName);
    if (hasCvaOffer)
      GameAnalytics.AddAdvertisingInformationToData(adType, adCampaignId, cvaOfferGuid, dictionary);
    GameAnalytics.LogKontagentEvent("TC_SOURCE", "ECO", "TC_SOURCE", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(amount), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogCurrencySource(amount, Zenmetor.ZenmetorAnalytic.CurrencySourceType.TC_SOURCE, Utils.GemsCurrencyName().ToUpper(), source, sourceType, missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Shorthand without an upgrade node, so wpnid is written as an empty string.
  /// </summary>
  public static void SinkSC(int amount, string itemId, string itemName, string itemGroupId, string itemRegion)
  {
    GameAnalytics.SinkSC(amount, itemId, itemName, itemGroupId, string.Empty, itemRegion);
  }

  /// <summary>
  /// Logs soft currency spent on an item. A new sink GUID is created and stored under the item id
  /// before the economy section reads it, so unique_id carries this GUID. A later ReceiveItem for
  /// the same id reports the same value and then resets it. Source and source type are left empty
  /// for spends.
  /// </summary>
  public static void SinkSC(int amount, string itemId, string itemName, string itemGroupId, string upgradeNodeId, string itemRegion)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    string sinkGuid = Utils.CreateSinkGUID(itemId);
    Utils.SetSinkGUID(itemId, sinkGuid);
    GameAnalytics.AddEconomyInformationToData(string.Empty, string.Empty, itemId, itemName, itemGroupId, "SC", amount, string.Empty, itemRegion, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    // wpnid carries the upgrade node when the spend buys a weapon upgrade, and is empty otherwise.
    GameAnalytics.AddDataToDictionary("wpnid", upgradeNodeId, dictionary);
    GameAnalytics.LogKontagentEvent(itemName, "ECO", "SC_SINK", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(amount), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogCurrencySink(amount, Zenmetor.ZenmetorAnalytic.CurrencySinkType.SC_SINK, (string) null, itemName, itemGroupId, missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void SinkHC(int amount, string itemId, string itemName, string itemGroupId, string itemRegion)
  {
    GameAnalytics.SinkHC(amount, itemId, itemName, itemGroupId, string.Empty, itemRegion);
  }

  /// <summary>
  /// Hard currency version of SinkSC; only the currency code and the sink type differ.
  /// </summary>
  public static void SinkHC(int amount, string itemId, string itemName, string itemGroupId, string upgradeNodeId, string itemRegion)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    string sinkGuid = Utils.CreateSinkGUID(itemId);
    Utils.SetSinkGUID(itemId, sinkGuid);
    GameAnalytics.AddEconomyInformationToData(string.Empty, string.Empty, itemId, itemName, itemGroupId, "HC", amount, string.Empty, itemRegion, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddDataToDictionary("wpnid", upgradeNodeId, dictionary);
    GameAnalytics.LogKontagentEvent(itemName, "ECO", "HC_SINK", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(amount), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogCurrencySink(amount, Zenmetor.ZenmetorAnalytic.CurrencySinkType.HC_SINK, (string) null, itemName, itemGroupId, missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void SinkGC(int amount, string itemId, string itemName, string itemGroupId, string itemRegion)
  {
    GameAnalytics.SinkGC(amount, itemId, itemName, itemGroupId, string.Empty, itemRegion);
  }

  /// <summary>
  /// Gems version of SinkSC. Like ReceiveGC, it passes the upper-cased currency name to
  /// LogCurrencySink.
  /// </summary>
  public static void SinkGC(int amount, string itemId, string itemName, string itemGroupId, string upgradeNodeId, string itemRegion)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    string sinkGuid = Utils.CreateSinkGUID(itemId);
    Utils.SetSinkGUID(itemId, sinkGuid);
    GameAnalytics.AddEconomyInformationToData(string.Empty, string.Empty, itemId, itemName, itemGroupId, "TC", amount, string.Empty, itemRegion, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddDataToDictionary("wpnid", upgradeNodeId, dictionary);
    GameAnalytics.LogKontagentEvent(itemName, "ECO", "TC_SINK", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(amount), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogCurrencySink(amount, Zenmetor.ZenmetorAnalytic.CurrencySinkType.TC_SINK, Utils.GemsCurrencyName().ToUpper(), itemName, itemGroupId, missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Null items are ignored. Otherwise the item's analytics fields feed the string overload.
  /// </summary>
  public static void SaleWindowShowed(CommonShopItem item)
  {
    if (item == null)
      return;
    GameAnalytics.SaleWindowShowed(item.IdForAnalytics, item.ItemCategoryForAnalytics, item.CurrencyTypeForAnalytics, item.CurrencyAmountForAnalytics, item.RegionNumberForAnalytics);
  }

  /// <summary>
  /// Logs a sale offer being shown. The item id fills the item, offer_name and sink-GUID lookup,
  /// and the region number becomes item_region.
  /// </summary>
  public static void SaleWindowShowed(string itemId, string itemGroupId, string currencyType, int currencyAmount, int regionNumber)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddEconomyInformationToData(string.Empty, string.Empty, itemId, itemId, itemGroupId, currencyType, currencyAmount, itemId, regionNumber.ToString(), dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent(itemId, "ECO", "ITEM_RECOMMEND", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(itemId, "ECO", "ITEM_RECOMMEND", (string) null, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void SaleBuyClicked(CommonShopItem item)
  {
    if (item == null)
      return;
    GameAnalytics.SaleBuyClicked(item.IdForAnalytics, item.ItemCategoryForAnalytics, item.CurrencyTypeForAnalytics, item.CurrencyAmountForAnalytics, item.RegionNumberForAnalytics);
  }

  /// <summary>
  /// Same data as SaleWindowShowed, logged as ITEM_RECOMMEND_CLICKED with a value of 0 in both
  /// calls.
  /// </summary>
  public static void SaleBuyClicked(string itemId, string itemGroupId, string currencyType, int currencyAmount, int regionNumber)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddEconomyInformationToData(string.Empty, string.Empty, itemId, itemId, itemGroupId, currencyType, currencyAmount, itemId, regionNumber.ToString(), dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent(itemId, "ECO", "ITEM_RECOMMEND_CLICKED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(0), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(itemId, "ECO", "ITEM_RECOMMEND_CLICKED", (string) null, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void ConsumableUsed(string itemName)
  {
  }

  /// <summary>
  /// The IAP and economy sections are written with empty values so this event carries the same keys
  /// as the purchase events. The screen name is used as the event name.
  /// </summary>
  public static void AddCurrencyClicked(string screenName)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddIAPInformationToData(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, dictionary);
    GameAnalytics.AddEconomyInformationToData(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, string.Empty, string.Empty, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent(screenName, "IAP", "IAP_ADD_CURRENCY_CLICKED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(screenName, "IAP", "IAP_ADD_CURRENCY_CLICKED", (string) null, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Logs a press on a purchase button. The economy section uses the product id as source, IAP as
  /// source type, USD as currency and the cent price as amount. The event name is the product id
  /// with its fixed prefix removed.
  /// </summary>
  public static void IAPBuyClicked(IAPShopItem item, bool isVGPBuy)
  {
    Dictionary<string, string> data = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddIAPInformationToData(string.Empty, GameAnalytics.GetNameStateInGame(), string.Empty, item.productId, item.RewardId, data);
    GameAnalytics.AddEconomyInformationToData(item.productId, "IAP", item.IdForAnalytics, item.NameForAnalytics, item.ItemCategoryForAnalytics, "USD", GameAnalytics.GetItemPriceUSD(item), string.Empty, string.Empty, data);
    GameAnalytics.AddCustomPlayerStateToData(data);
    GameAnalytics.AddPlayerItemsInformationToData(data);
    GameAnalytics.AddMissionInformationToData(data);
    GameAnalytics.LogKontagentEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_PURCHASE_CLICKED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(GameAnalytics.GetItemPriceUSD(item)), data);
    GameAnalytics.AddABTestingInformationToData(data);
    GameAnalytics.AddVersionInformationToData(data);
    ZenmetorAnalytics.LogEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_PURCHASE_CLICKED", (string) null, GameAnalytics.KontagentLevel(), GameAnalytics.GetItemPriceUSD(item), GameAnalytics.ConvertDictionary(data));
  }

  /// <summary>
  /// Same data as IAPBuyClicked, logged as a cancellation.
  /// </summary>
  public static void IAPPurchasedCancelled(IAPShopItem item)
  {
    Dictionary<string, string> data = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddIAPInformationToData(string.Empty, GameAnalytics.GetNameStateInGame(), string.Empty, item.productId, item.RewardId, data);
    GameAnalytics.AddEconomyInformationToData(item.productId, "IAP", item.IdForAnalytics, item.NameForAnalytics, item.ItemCategoryForAnalytics, "USD", GameAnalytics.GetItemPriceUSD(item), string.Empty, string.Empty, data);
    GameAnalytics.AddCustomPlayerStateToData(data);
    GameAnalytics.AddPlayerItemsInformationToData(data);
    GameAnalytics.AddMissionInformationToData(data);
    GameAnalytics.LogKontagentEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_CANCEL_CLICKED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(GameAnalytics.GetItemPriceUSD(item)), data);
    GameAnalytics.AddABTestingInformationToData(data);
    GameAnalytics.AddVersionInformationToData(data);
    ZenmetorAnalytics.LogEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_CANCEL_CLICKED", (string) null, GameAnalytics.KontagentLevel(), GameAnalytics.GetItemPriceUSD(item), GameAnalytics.ConvertDictionary(data));
  }

  /// <summary>
  /// Same data as IAPBuyClicked, logged as a deferred purchase.
  /// </summary>
  public static void IAPPurchasedDeferred(IAPShopItem item)
  {
    Dictionary<string, string> data = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddIAPInformationToData(string.Empty, GameAnalytics.GetNameStateInGame(), string.Empty, item.productId, item.RewardId, data);
    GameAnalytics.AddEconomyInformationToData(item.productId, "IAP", item.IdForAnalytics, item.NameForAnalytics, item.ItemCategoryForAnalytics, "USD", GameAnalytics.GetItemPriceUSD(item), string.Empty, string.Empty, data);
    GameAnalytics.AddCustomPlayerStateToData(data);
    GameAnalytics.AddPlayerItemsInformationToData(data);
    GameAnalytics.AddMissionInformationToData(data);
    GameAnalytics.LogKontagentEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_DEFFERED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(GameAnalytics.GetItemPriceUSD(item)), data);
    GameAnalytics.AddABTestingInformationToData(data);
    GameAnalytics.AddVersionInformationToData(data);
    ZenmetorAnalytics.LogEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_DEFFERED", (string) null, GameAnalytics.KontagentLevel(), GameAnalytics.GetItemPriceUSD(item), GameAnalytics.ConvertDictionary(data));
  }

  /// <summary>
  /// Same data as the other IAP events, with failCode written under fail_code.
  /// </summary>
  public static void IAPFailed(IAPShopItem item, string failCode)
  {
    Dictionary<string, string> data = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddIAPInformationToData(string.Empty, GameAnalytics.GetNameStateInGame(), failCode, item.productId, item.RewardId, data);
    GameAnalytics.AddEconomyInformationToData(item.productId, "IAP", item.IdForAnalytics, item.NameForAnalytics, item.ItemCategoryForAnalytics, "USD", GameAnalytics.GetItemPriceUSD(item), string.Empty, string.Empty, data);
    GameAnalytics.AddCustomPlayerStateToData(data);
    GameAnalytics.AddPlayerItemsInformationToData(data);
    GameAnalytics.AddMissionInformationToData(data);
    GameAnalytics.LogKontagentEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_FAIL", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(GameAnalytics.GetItemPriceUSD(item)), data);
    GameAnalytics.AddABTestingInformationToData(data);
    GameAnalytics.AddVersionInformationToData(data);
    ZenmetorAnalytics.LogEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_FAIL", (string) null, GameAnalytics.KontagentLevel(), GameAnalytics.GetItemPriceUSD(item), GameAnalytics.ConvertDictionary(data));
  }

  /// <summary>
  /// Reports revenue to several trackers first. Most take the price in cents, one takes only the
  /// product id, and HelpShiftHelper takes dollars. The usual event is then built with the
  /// transaction id and logged through LogIAP with the last-played mission context. IAPPurchased is
  /// raised last, so its handlers run after all logging.
  /// </summary>
  public static void IAPCompleted(IAPShopItem item, string transactionId)
  {
    int itemPriceUsd = GameAnalytics.GetItemPriceUSD(item);
    AStats_Wrapper.Instance.TrackRevenueInCents((Decimal) itemPriceUsd, item.productId);
    KontagentAnalytics.TrackRevenue(itemPriceUsd);
    NanigansAnalytics.TrackSuccessfulPurchase(item.productId, itemPriceUsd);
    AdxAnalytics.TrackSuccessfulPurchase((string) item.productId);
    // Cents to dollars: 499 becomes 4.99.
    HelpShiftHelper.TrackRevenueInUSD((float) itemPriceUsd / 100f);
    Dictionary<string, string> data = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddIAPInformationToData(transactionId, GameAnalytics.GetNameStateInGame(), string.Empty, item.productId, item.RewardId, data);
    GameAnalytics.AddEconomyInformationToData(item.productId, "IAP", item.IdForAnalytics, item.NameForAnalytics, item.ItemCategoryForAnalytics, "USD", GameAnalytics.GetItemPriceUSD(item), string.Empty, string.Empty, data);
    GameAnalytics.AddCustomPlayerStateToData(data);
    GameAnalytics.AddPlayerItemsInformationToData(data);
    GameAnalytics.AddMissionInformationToData(data);
    GameAnalytics.LogKontagentEvent(GameAnalytics.ZipIAPName(item.productId), "IAP", "IAP_SUCCESS", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(itemPriceUsd), data);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(data);
    GameAnalytics.AddVersionInformationToData(data);
    ZenmetorAnalytics.LogIAP(itemPriceUsd, GameAnalytics.ZipIAPName(item.productId), missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(data));
    GameAnalytics.IAPPurchased(item);
  }

  /// <summary>
  /// Logs a failed save load. No earlier section writes the exception key, so the Add call does not
  /// collide. LogKontagentEvent receives the full exception text.
  /// </summary>
  public static void SaveLoadFail(string saveFileName, Exception e)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    dictionary.Add("exception", e.ToString());
    GameAnalytics.LogKontagentEvent(saveFileName, "APP", "SAVE_FILE_LOAD_FAIL", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    // For a non-English system language, the exception text is blanked before the data goes to
    // ZenmetorAnalytics.
    if (Application.systemLanguage != SystemLanguage.English)
      dictionary["exception"] = string.Empty;
    ZenmetorAnalytics.LogEvent(saveFileName, "APP", "SAVE_FILE_LOAD_FAIL", (string) null, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Unlike the resolution events below, the mission id, type and tier come from the MissionData
  /// argument, not from the stored last-played values. A null argument gives empty strings.
  /// </summary>
  public static void MissionStarted(MissionData missionData)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent("MISSION_STARTED", "PROG", "MISSION_STARTED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    string missionId = missionData != null ? GameAnalytics.KontagentMissionID(missionData) : string.Empty;
    string mission = missionData != null ? GameAnalytics.KontagentMissionType(missionData) : string.Empty;
    string missionTier = missionData != null ? GameAnalytics.KontagentMissionTier(missionData) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogMissionResolution(Zenmetor.ZenmetorAnalytic.MissionResolution.MISSION_STARTED, (string) null, missionId, mission, missionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Reported to ZenmetorAnalytics as MISSION_FAILED with the reason, while the LogKontagentEvent
  /// call names it MISSION_QUIT.
  /// </summary>
  public static void MissionForfeit(string reason)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent(reason, "PROG", "MISSION_QUIT", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogMissionResolution(Zenmetor.ZenmetorAnalytic.MissionResolution.MISSION_FAILED, reason, missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void MissionFailed(int rewardSC, int rewardHC, string reason)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    // The reason is appended to the event name: reason TIMEOUT gives MISSION_FAILED_TIMEOUT.
    string key = string.Format("MISSION_FAILED_{0}", reason);
    GameAnalytics.LogKontagentEvent(key, "PROG", "MISSION_FAILED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogMissionResolution(Zenmetor.ZenmetorAnalytic.MissionResolution.MISSION_FAILED, reason, missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Resolution for a completed mission, identified from the stored last-played mission.
  /// </summary>
  public static void MissionCompleted(int rewardSC, int rewardHC)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent("MISSION_COMPLETED", "PROG", "MISSION_COMPLETED", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    int hcBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? (int) MainSingleton.PlayerData.HardCurrency : 0;
    int scBalance = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.SoftCurrency : 0;
    int secondsInGame = 0;
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogMissionResolution(Zenmetor.ZenmetorAnalytic.MissionResolution.MISSION_COMPLETED, (string) null, missionId, lastPlayedMissionType, lastPlayedMissionTier, hcBalance, scBalance, secondsInGame, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void BlockingComplete()
  {
  }

  /// <summary>
  /// The step name is stored first because the counter lookup and the mid and tid values read it
  /// back. Both keys become counter_step: counter 3 gives 003_TUTORIAL_STARTED. This replaces the
  /// mission id that the common data wrote under mid.
  /// </summary>
  public static void TutorialStarted()
  {
    GameStatisticAnalytics.TutorialStepName = "TUTORIAL_STARTED";
    int counterForStep = TutorialSteps.GetCounterForStep(GameStatisticAnalytics.TutorialStepName);
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddDataToDictionary("mid", string.Format("{0}_{1}", GameAnalytics.KontagentNumberRepresentation(counterForStep), GameStatisticAnalytics.TutorialStepName), dictionary);
    GameAnalytics.AddDataToDictionary("tid", string.Format("{0}_{1}", GameAnalytics.KontagentNumberRepresentation(counterForStep), GameStatisticAnalytics.TutorialStepName), dictionary);
    GameAnalytics.LogKontagentEvent("TUTORIAL_STARTED", "PROG", "TUTORIAL_STARTED", (string) null, new int?(counterForStep), new int?(0), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("TUTORIAL_STARTED", "PROG", "TUTORIAL_STARTED", (string) null, counterForStep, 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Notifies two other trackers, then logs like TutorialStarted, except that the level is fixed at
  /// 1 instead of the step counter.
  /// </summary>
  public static void TutorialCompleted()
  {
    GameStatisticAnalytics.TutorialStepName = "TUTORIAL_COMPLETED";
    int counterForStep = TutorialSteps.GetCounterForStep(GameStatisticAnalytics.TutorialStepName);
    NanigansAnalytics.TrackTutorialComplete();
    AdxAnalytics.LogEvent("tutorial_complete");
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddDataToDictionary("mid", string.Format("{0}_{1}", GameAnalytics.KontagentNumberRepresentation(counterForStep), GameStatisticAnalytics.TutorialStepName), dictionary);
    GameAnalytics.AddDataToDictionary("tid", string.Format("{0}_{1}", GameAnalytics.KontagentNumberRepresentation(counterForStep), GameStatisticAnalytics.TutorialStepName), dictionary);
    GameAnalytics.LogKontagentEvent("TUTORIAL_COMPLETED", "PROG", "TUTORIAL_COMPLETED", (string) null, new int?(1), new int?(0), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("TUTORIAL_COMPLETED", "PROG", "TUTORIAL_COMPLETED", (string) null, 1, 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Logs a named step with its counter. ZenmetorAnalytics gets a dedicated step call that includes
  /// whole seconds since startup.
  /// </summary>
  public static void TutorialStepCompleted(string stepName)
  {
    GameStatisticAnalytics.TutorialStepName = stepName;
    int counterForStep = TutorialSteps.GetCounterForStep(stepName);
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddDataToDictionary("mid", string.Format("{0}_{1}", GameAnalytics.KontagentNumberRepresentation(counterForStep), GameStatisticAnalytics.TutorialStepName), dictionary);
    GameAnalytics.AddDataToDictionary("tid", string.Format("{0}_{1}", GameAnalytics.KontagentNumberRepresentation(counterForStep), GameStatisticAnalytics.TutorialStepName), dictionary);
    GameAnalytics.LogKontagentEvent(GameStatisticAnalytics.TutorialStepName, "PROG", "TUTORIAL_STEP_COMPLETED", (string) null, new int?(counterForStep), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogTutorialStepComplete(stepName, counterForStep, (int) GameStatisticAnalytics.TimeInGameSinceStartup, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Starts a plain video ad flow. It drops any CVA offer and creates a fresh GUID for ADDisplay
  /// and ADClicked to read. InvalidAdvertisement maps to an empty partner name, which also serves
  /// as the event name and ad type.
  /// </summary>
  public static void ADWindow(AdvertisingPartners advertisingPartner)
  {
    GameAnalytics._currentCVAOffer = (CVAOffer) null;
    GameAnalytics._videoAdsGUID = Utils.GetRandomGUID();
    string partnerName = advertisingPartner == AdvertisingPartners.InvalidAdvertisement ? string.Empty : advertisingPartner.ToString();
    string eventName = partnerName;
    string videoAdsGuid = GameAnalytics._videoAdsGUID;
    string advertisingType = partnerName;
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddAdvertisingInformationToData(advertisingType, partnerName, videoAdsGuid, dictionary);
    GameAnalytics.LogKontagentEvent(eventName, "AD", "AD_WINDOW", "VIDEO", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(eventName, "AD", "AD_WINDOW", "VIDEO", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Starts an offer-driven ad flow. It keeps the offer for ADDisplay and ADClicked() and creates a
  /// fresh GUID. The offer must not be null, since its fields are read directly.
  /// </summary>
  public static void ADWindow(CVAOffer cvaOffer)
  {
    GameAnalytics._currentCVAOffer = cvaOffer;
    GameAnalytics._videoAdsGUID = Utils.GetRandomGUID();
    string offerType = GameAnalytics.CVAOfferType(GameAnalytics._currentCVAOffer);
    string partnerName = cvaOffer.AdvertisingPartners == AdvertisingPartners.InvalidAdvertisement ? string.Empty : cvaOffer.AdvertisingPartners.ToString();
    string videoAdsGuid = GameAnalytics._videoAdsGUID;
    // GET_FREE offers use the placement name as ad type, and other placements use the normalised
    // mission result from CVAAdvertisingType.
    string advertisingType = cvaOffer.CVAOfferPlacement == CVAOfferPlacement.GET_FREE ? cvaOffer.CVAOfferPlacement.ToString() : GameAnalytics.CVAAdvertisingType();
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddAdvertisingInformationToData(advertisingType, partnerName, videoAdsGuid, dictionary);
    GameAnalytics.LogKontagentEvent(offerType, "AD", "AD_WINDOW", "VIDEO", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(offerType, "AD", "AD_WINDOW", "VIDEO", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Attaches the GUID created by the preceding ADClickedVGP and then clears it. A second display
  /// without a new click therefore carries an empty ad_guid.
  /// </summary>
  public static void ADDisplayVGP(string productId)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(productId, "PLAYHAVEN", GameAnalytics._vgpGUID, dictionary);
    GameAnalytics._vgpGUID = string.Empty;
    GameAnalytics.LogKontagentEvent(productId, "AD", "AD_DISPLAY", "PLAYHAVEN", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(productId, "AD", "AD_DISPLAY", "PLAYHAVEN", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Creates the GUID that the next ADDisplayVGP reports.
  /// </summary>
  public static void ADClickedVGP(string productId)
  {
    GameAnalytics._vgpGUID = Utils.GetRandomGUID();
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(productId, "PLAYHAVEN", GameAnalytics._vgpGUID, dictionary);
    GameAnalytics.LogKontagentEvent("AD", "AD", "AD_CLICKED", "PLAYHAVEN", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("AD", "AD", "AD_CLICKED", "PLAYHAVEN", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Ends the ad flow. An ADDisplay without a new ADWindow after this sees no offer and an empty
  /// GUID.
  /// </summary>
  public static void ADFinished(AdvertisingPartners advertisingPartner)
  {
    GameAnalytics._currentCVAOffer = (CVAOffer) null;
    GameAnalytics._videoAdsGUID = string.Empty;
  }

  /// <summary>
  /// Records where the reward GUID can be found later, and saves the ad type and partner as player
  /// prefs that the Receive methods read. Without a CVA offer, the event name and ad type are the
  /// partner name.
  /// </summary>
  public static void ADDisplay(AdvertisingPartners advertisingPartner)
  {
    string partnerName = advertisingPartner == AdvertisingPartners.InvalidAdvertisement ? string.Empty : advertisingPartner.ToString();
    string advertisingType = partnerName;
    string videoAdsGuid = GameAnalytics._videoAdsGUID;
    string offerType = partnerName;
    if (GameAnalytics._currentCVAOffer != null)
    {
      offerType = GameAnalytics.CVAOfferType(GameAnalytics._currentCVAOffer);
      // The GUID is stored under the offer label, and ADConversation(CVAOffer) looks it up with
      // the same label.
      Utils.SetCVAOfferGUID(offerType, GameAnalytics._videoAdsGUID);
      advertisingType = GameAnalytics._currentCVAOffer.CVAOfferPlacement == CVAOfferPlacement.GET_FREE ? GameAnalytics._currentCVAOffer.CVAOfferPlacement.ToString() : GameAnalytics.CVAAdvertisingType();
    }
    else
    {
      // The GUID is stored as a player pref keyed by partner name, and ADConversation(partner,
      // rewardType) reads it back with that key.
      Utils.SetStringPlayerPrefValue(partnerName, GameAnalytics._videoAdsGUID);
      advertisingType = partnerName;
    }
    Utils.SetStringPlayerPrefValue("AdvertisingType", advertisingType);
    Utils.SetStringPlayerPrefValue("AdvertisingPartner", partnerName);
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(advertisingType, partnerName, videoAdsGuid, dictionary);
    GameAnalytics.LogKontagentEvent(offerType, "AD", "AD_DISPLAY", "VIDEO", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(offerType, "AD", "AD_DISPLAY", "VIDEO", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Click on a plain video ad. It resets the offer and creates a new GUID, so the click is not
  /// linked to an earlier window's GUID.
  /// </summary>
  public static void ADClicked(AdvertisingPartners advertisingPartner)
  {
    GameAnalytics._currentCVAOffer = (CVAOffer) null;
    GameAnalytics._videoAdsGUID = Utils.GetRandomGUID();
    string partnerName = advertisingPartner == AdvertisingPartners.InvalidAdvertisement ? string.Empty : advertisingPartner.ToString();
    string advertisingType = partnerName;
    string videoAdsGuid = GameAnalytics._videoAdsGUID;
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(advertisingType, partnerName, videoAdsGuid, dictionary);
    GameAnalytics.LogKontagentEvent("AD", "AD", "AD_CLICKED", "VIDEO", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("AD", "AD", "AD_CLICKED", "VIDEO", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Click on an offer ad. It needs _currentCVAOffer set by ADWindow(CVAOffer) and not yet cleared,
  /// because the offer's fields are read without a null check. The window's GUID is reused.
  /// </summary>
  public static void ADClicked()
  {
    string partnerName = GameAnalytics._currentCVAOffer.AdvertisingPartners == AdvertisingPartners.InvalidAdvertisement ? string.Empty : GameAnalytics._currentCVAOffer.AdvertisingPartners.ToString();
    string advertisingType = GameAnalytics._currentCVAOffer.CVAOfferPlacement == CVAOfferPlacement.GET_FREE ? GameAnalytics._currentCVAOffer.CVAOfferPlacement.ToString() : GameAnalytics.CVAAdvertisingType();
    string videoAdsGuid = GameAnalytics._videoAdsGUID;
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(advertisingType, partnerName, videoAdsGuid, dictionary);
    GameAnalytics.LogKontagentEvent("AD", "AD", "AD_CLICKED", "VIDEO", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("AD", "AD", "AD_CLICKED", "VIDEO", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Reward granted after a plain video ad. The GUID is read from the pref that ADDisplay saved
  /// under the partner name.
  /// </summary>
  public static void ADConversation(AdvertisingPartners advertisingPartner, VideoAdsHelper.RewardType rewardType)
  {
    string partnerName = advertisingPartner == AdvertisingPartners.InvalidAdvertisement ? string.Empty : advertisingPartner.ToString();
    string advertisingType = partnerName;
    string videoAdsGuid = Utils.GetStringPlayerPrefValue(partnerName);
    string eventName = partnerName;
    // Only hard currency rewards copy the GUID to the currency's CVA slot, which lets the next
    // ReceiveHC attach the ad keys.
    if (rewardType == VideoAdsHelper.RewardType.HC)
      Utils.SetCVAOfferGUID(Utils.HardCurrencyName(), videoAdsGuid);
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(advertisingType, partnerName, videoAdsGuid, dictionary);
    GameAnalytics.LogKontagentEvent(eventName, "AD", "AD_CONVERSION", "VIDEO", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(eventName, "AD", "AD_CONVERSION", "VIDEO", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Reward granted after an offer ad. A null offer logs with an empty event name and GUID.
  /// campaign_id is the saved partner pref in every case, and ad_type falls back to it when there
  /// is no offer.
  /// </summary>
  public static void ADConversation(CVAOffer cvaOffer)
  {
    string stringPlayerPrefValue = Utils.GetStringPlayerPrefValue("AdvertisingPartner");
    string advertisingType = stringPlayerPrefValue;
    string offerType = string.Empty;
    string cvaOfferGuid = string.Empty;
    if (cvaOffer != null)
    {
      advertisingType = cvaOffer.CVAOfferPlacement == CVAOfferPlacement.GET_FREE ? cvaOffer.CVAOfferPlacement.ToString() : GameAnalytics.CVAAdvertisingType();
      offerType = GameAnalytics.CVAOfferType(cvaOffer);
      // The GUID stored by ADDisplay under the offer label is copied to each currency with a
      // positive reward and to the reward id. The matching ReceiveHC, ReceiveSC, ReceiveGC or
      // ReceiveItem then carries it and clears it.
      cvaOfferGuid = Utils.GetCVAOfferGUID(offerType);
      if (cvaOffer.RewardAmounHC > 0)
        Utils.SetCVAOfferGUID(Utils.HardCurrencyName(), cvaOfferGuid);
      if (cvaOffer.RewardAmounSC > 0)
        Utils.SetCVAOfferGUID(Utils.SoftCurrencyName(), cvaOfferGuid);
      if (cvaOffer.RewardAmounGC > 0)
        Utils.SetCVAOfferGUID(Utils.GemsCurrencyName(), cvaOfferGuid);
      Utils.SetCVAOfferGUID(cvaOffer.RewardId, cvaOfferGuid);
    }
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.AddAdvertisingInformationToData(advertisingType, stringPlayerPrefValue, cvaOfferGuid, dictionary);
    GameAnalytics.LogKontagentEvent(offerType, "AD", "AD_CONVERSION", "VIDEO", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(offerType, "AD", "AD_CONVERSION", "VIDEO", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void RemoteNotificationTransmission(string text)
  {
    GameAnalytics.PushTransmission(text, "ONLINE");
  }

  public static void LocalNotificationTransmission(string text)
  {
    GameAnalytics.PushTransmission(text, "LOCAL");
  }

  /// <summary>
  /// Clears the stored campaign and records the notification text before the push section reads
  /// both. info is ONLINE or LOCAL.
  /// </summary>
  private static void PushTransmission(string text, string info)
  {
    GameStatisticAnalytics.PushContent = string.Empty;
    GameStatisticAnalytics.PushText = text;
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddPushInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent("PUSH_TRANSMISSION", "PUSH", "PUSH_TRANSMISSION", info, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("PUSH_TRANSMISSION", "PUSH", "PUSH_TRANSMISSION", info, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void RemoteNotificationDisplay()
  {
    GameAnalytics.PushDisplay("ONLINE");
  }

  public static void LocalNotificationDisplay()
  {
    GameAnalytics.PushDisplay("LOCAL");
  }

  /// <summary>
  /// Does not set PushText, so it reports the text stored by the last transmission or click.
  /// </summary>
  private static void PushDisplay(string info)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddPushInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent("PUSH_DISPLAY", "PUSH", "PUSH_DISPLAY", info, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("PUSH_DISPLAY", "PUSH", "PUSH_DISPLAY", info, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void RemoteNotificationClicked(string text)
  {
    GameAnalytics.PushClicked(text, "ONLINE");
  }

  public static void LocalNotificationClicked(string text)
  {
    GameAnalytics.PushClicked(text, "LOCAL");
  }

  /// <summary>
  /// Same as PushTransmission, logged as PUSH_CLICKED.
  /// </summary>
  private static void PushClicked(string text, string info)
  {
    GameStatisticAnalytics.PushContent = string.Empty;
    GameStatisticAnalytics.PushText = text;
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddPushInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent("PUSH_CLICKED", "PUSH", "PUSH_CLICKED", info, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent("PUSH_CLICKED", "PUSH", "PUSH_CLICKED", info, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Uses the stored origin and destination as they are, without updating them.
  /// </summary>
  public static void FisrtGameplay()
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddNavigationInformationToData(GameStatisticAnalytics.OriginNavigation, GameStatisticAnalytics.DestinationNavigation, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent(string.Empty, "NAV", "FIRST_GAMEPLAY", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(string.Empty, "NAV", "FIRST_GAMEPLAY", (string) null, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// SetNavigation updates the stored origin and destination first. The origin read afterwards is
  /// used as the event name in both calls.
  /// </summary>
  public static void NavigationBetweenScreens(string destinationNavigation)
  {
    GameStatisticAnalytics.SetNavigation(destinationNavigation);
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddNavigationInformationToData(GameStatisticAnalytics.OriginNavigation, GameStatisticAnalytics.DestinationNavigation, dictionary);
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent(GameStatisticAnalytics.OriginNavigation, "NAV", "NAVIGATION", (string) null, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(GameStatisticAnalytics.OriginNavigation, "NAV", "NAVIGATION", (string) null, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// dlc_fail is written as an empty string on both start and completion, so both events carry the
  /// key.
  /// </summary>
  public static void DLCStarted(string packName)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddDLCFailureToData(string.Empty, dictionary);
    GameAnalytics.LogKontagentEvent(packName, "APP", "DLC", "DLC_STARTED", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(packName, "APP", "DLC", "DLC_STARTED", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  public static void DLCCompleted(string packName)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddDLCFailureToData(string.Empty, dictionary);
    GameAnalytics.LogKontagentEvent(packName, "APP", "DLC", "DLC_COMPLETE", new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(packName, "APP", "DLC", "DLC_COMPLETE", GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Logs one mystery box reward under the box id, with count in the value slot of both calls.
  /// </summary>
  public static void RecievedMysteryBoxReward(string mysteryBoxId, string itemId, int count)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    GameAnalytics.AddCustomPlayerStateToData(dictionary);
    GameAnalytics.AddPlayerItemsInformationToData(dictionary);
    GameAnalytics.AddMissionInformationToData(dictionary);
    GameAnalytics.LogKontagentEvent(mysteryBoxId, "CUSTOM", "MBOX_CONTENT", "MBOX_TYPE", new int?(GameAnalytics.KontagentLevel()), new int?(count), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(mysteryBoxId, "CUSTOM", "MBOX_CONTENT", "MBOX_TYPE", GameAnalytics.KontagentLevel(), count, GameAnalytics.ConvertDictionary(dictionary));
  }

  /// <summary>
  /// Removes a fixed product-id prefix wherever it occurs. Ids without the prefix pass through, and
  /// null or empty input gives an empty string.
  /// </summary>
  public static string ZipIAPName(string iapID)
  {
    string zippedName = string.Empty;
    if (!string.IsNullOrEmpty(iapID))
      zippedName = iapID.Replace("com.zenmetor.dd2.", string.Empty);
    return zippedName;
  }

  /// <summary>
  /// Writes only the arguments that are not null, so an empty string still creates a key while null
  /// skips it; CreateIAPValidationData relies on this. It uses Add, so each dictionary should pass
  /// through it only once.
  /// </summary>
  private static Dictionary<string, string> AddIAPInformationToData(string transactionID, string iapOrigin, string failCode, string iapID, string iapType, Dictionary<string, string> data)
  {
    if (transactionID != null)
      data.Add("transaction_id", transactionID);
    if (iapOrigin != null)
      data.Add("iap_origin", iapOrigin);
    if (failCode != null)
      data.Add("fail_code", failCode);
    if (iapID != null)
      data.Add("iap_pack", iapID);
    if (iapType != null)
      data.Add("iap_type", iapType);
    return data;
  }

  private static Dictionary<string, string> AddDLCFailureToData(string dlcFailure, Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("dlc_fail", dlcFailure, data);
    return data;
  }

  /// <summary>
  /// Base section of every event, called from CreateCommonAnalyticsData. Balances, equipped armor,
  /// mission ids, ladder progress, mission counts, health and time fall back to zero or empty
  /// strings when MainSingleton or the last-played mission is missing.
  /// </summary>
  private static Dictionary<string, string> AddPlayerStateToData(Dictionary<string, string> data)
  {
    PlayerData playerData = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData : (PlayerData) null;
    int totalIapAmountBought = GameStatisticAnalytics.TotalIAPAmountBought;
    int totalMoneySpendInUsCent = GameStatisticAnalytics.TotalMoneySpendInUSCent;
    int hardCurrency = playerData != null ? (int) playerData.HardCurrency : 0;
    int softCurrency = playerData != null ? playerData.SoftCurrency : 0;
    int gemsCurrency = playerData != null ? (int) playerData.GemsCurrency : 0;
    string headId = playerData != null && playerData.EquippedHead != null ? playerData.EquippedHead.nameId : string.Empty;
    string helmetId = playerData != null && playerData.EquippedHelmet != null ? playerData.EquippedHelmet.nameId : string.Empty;
    string chestId = playerData != null && playerData.EquippedChest != null ? playerData.EquippedChest.nameId : string.Empty;
    string legsId = playerData != null && playerData.EquippedLegs != null ? playerData.EquippedLegs.nameId : string.Empty;
    // Fixed four-slot list in the order head, helmet, chest, legs. An empty slot leaves a gap, as
    // in [,h2,c1,].
    string armorSet = string.Format("[{0},{1},{2},{3}]", headId, helmetId, chestId, legsId);
    string hasOutfit = playerData != null && playerData.EquippedOutfit != null ? "1" : "0";
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    string lastPlayedHeroicMission = GameStatisticAnalytics.LastPlayedHeroicMission;
    // Built from the stored parts with the heroic suffix, unlike last_pve in
    // AddCustomPlayerStateToData, which leaves it out.
    string missionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    string lastStoryMissionId = lastPlayedMission != null ? GameAnalytics.KontagentLastCompletedStoryMission(lastPlayedMission) : string.Empty;
    string missionIdWithTier = lastPlayedMission != null ? GameAnalytics.KontagentMissionIDWithTier(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter, lastPlayedHeroicMission) : string.Empty;
    int maxHealth = playerData != null ? (int) playerData.MaxHealth : 0;
    // Truncated to an int: a health percentage of 0.5 with 250 max health gives 125.
    int health = (int) (PlayerRoot.HealthPercentage * (float) maxHealth);
    int timeInGame = (int) GameStatisticAnalytics.TotalTimeInGame;
    // Pair of the time in mission and the raw stored mission result, for example [42.5,MC].
    string timeInMission = string.Format("[{0},{1}]", GameStatistic.GetValueFloat("total_time_in_mission"), GameStatistic.GetValueString("mission_result"));
    string rocketLauncherLadderId = string.Empty;
    string machineGunLadderId = string.Empty;
    string rifleLadderId = string.Empty;
    string flamethrowerLadderId = string.Empty;
    string tankLadderId = string.Empty;
    string stationaryMaxonLadderId = string.Empty;
    string stationaryBrowingLadderId = string.Empty;
    string teslaLadderId = string.Empty;
    string heroicMissionId = string.Empty;
    if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists && lastPlayedMission != null)
    {
      int lastRegionNumberInProgressForLadder = GameStatisticAnalytics.LastRegionNumberInProgressForLadder;
      MissionData lastRifleLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.RIFLE);
      MissionData lastMachineGunLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.MACHINE_GUN);
      MissionData lastRocketLauncherLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.ROCKET_LAUNCHER);
      MissionData lastFlamethrowerLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.FLAMETHROWER);
      MissionData lastTankLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.TANK);
      MissionData lastStationaryMaxonLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.STATIONARY_MAXON);
      MissionData lastStationaryBrowingLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.STATIONARY_BROWING);
      MissionData lastTeslaLadder = MainSingleton.LevelProgression.GetLastCompletedLevel(lastRegionNumberInProgressForLadder, MissionClass.LADDER, WeaponType.TESLA);
      MissionData heroicMission = (MissionData) null;
      HeroicEventData heroicEvent = MainSingleton.LevelProgression.GetHeroicEvent(lastRegionNumberInProgressForLadder);
      if (heroicEvent != null)
      {
        HeroicEventProgressionInformation eventProgressInfo = MainSingleton.LevelProgression.GetHeroicEventProgressInfo(heroicEvent.HeroicEventID);
        // A heroic mission is picked only when progress is strictly between 0 and the list length,
        // so progress 0 reports none.
        if (eventProgressInfo != null && eventProgressInfo.progress > 0 && eventProgressInfo.progress < heroicEvent.MissionsList.Length)
          heroicMission = MainSingleton.LevelProgression.GetHeroicMission(heroicEvent.MissionsList[eventProgressInfo.progress], heroicEvent.HeroicEventID);
      }
      rocketLauncherLadderId = lastRocketLauncherLadder != null ? GameAnalytics.KontagentMissionID(lastRocketLauncherLadder) : string.Empty;
      machineGunLadderId = lastMachineGunLadder != null ? GameAnalytics.KontagentMissionID(lastMachineGunLadder) : string.Empty;
      rifleLadderId = lastRifleLadder != null ? GameAnalytics.KontagentMissionID(lastRifleLadder) : string.Empty;
      flamethrowerLadderId = lastFlamethrowerLadder != null ? GameAnalytics.KontagentMissionID(lastFlamethrowerLadder) : string.Empty;
      tankLadderId = lastTankLadder != null ? GameAnalytics.KontagentMissionID(lastTankLadder) : string.Empty;
      stationaryMaxonLadderId = lastStationaryMaxonLadder != null ? GameAnalytics.KontagentMissionID(lastStationaryMaxonLadder) : string.Empty;
      stationaryBrowingLadderId = lastStationaryBrowingLadder != null ? GameAnalytics.KontagentMissionID(lastStationaryBrowingLadder) : string.Empty;
      teslaLadderId = lastTeslaLadder != null ? GameAnalytics.KontagentMissionID(lastTeslaLadder) : string.Empty;
      heroicMissionId = heroicMission != null ? GameAnalytics.KontagentMissionID(heroicMission) : string.Empty;
    }
    // Nine entries: the eight ladder weapons in the same order as GetOrderByWeaponType, then the
    // heroic mission. Missing entries stay empty.
    string maxLadders = string.Format("[{0},{1},{2},{3},{4},{5},{6},{7},{8}]", rocketLauncherLadderId, machineGunLadderId, rifleLadderId, flamethrowerLadderId, tankLadderId, stationaryMaxonLadderId, stationaryBrowingLadderId, teslaLadderId, heroicMissionId);
    int missionStartedCount = 0;
    int missionCompletedCount = 0;
    if (lastPlayedMission != null)
    {
      // Both counts are looked up by the composed mission id.
      missionStartedCount = GameStatisticAnalytics.GetMissionStartedCount(missionId);
      missionCompletedCount = GameStatisticAnalytics.GetMissionCompletedCount(missionId);
    }
    GameAnalytics.AddDataToDictionary("armor_set", armorSet, data);
    GameAnalytics.AddDataToDictionary("set", hasOutfit, data);
    GameAnalytics.AddDataToDictionary("hm", totalIapAmountBought.ToString(), data);
    GameAnalytics.AddDataToDictionary("totrev", totalMoneySpendInUsCent.ToString(), data);
    GameAnalytics.AddDataToDictionary("hc", hardCurrency.ToString(), data);
    GameAnalytics.AddDataToDictionary("sc", softCurrency.ToString(), data);
    GameAnalytics.AddDataToDictionary("tc", gemsCurrency.ToString(), data);
    GameAnalytics.AddDataToDictionary("tier", lastPlayedMissionTier, data);
    GameAnalytics.AddDataToDictionary("mt", lastPlayedMissionType, data);
    GameAnalytics.AddDataToDictionary("mid", missionId, data);
    GameAnalytics.AddDataToDictionary("n_story", lastStoryMissionId, data);
    GameAnalytics.AddDataToDictionary("mall", missionIdWithTier, data);
    GameAnalytics.AddDataToDictionary("max_la", maxLadders, data);
    GameAnalytics.AddDataToDictionary("m_st", missionStartedCount.ToString(), data);
    GameAnalytics.AddDataToDictionary("m_cmpl", missionCompletedCount.ToString(), data);
    GameAnalytics.AddDataToDictionary("hlth", string.Format("[{0},{1}]", maxHealth, health), data);
    GameAnalytics.AddDataToDictionary("tig", timeInGame.ToString(), data);
    GameAnalytics.AddDataToDictionary("ttig", timeInGame.ToString(), data);
    GameAnalytics.AddDataToDictionary("tim", timeInMission, data);
    return data;
  }

  /// <summary>
  /// Adds session, loading-time, VIP event and heroic event fields, plus the last death and the
  /// mission outcome. The current, previous and maximum award fields report -1 unless an event id
  /// is current. pl_ts is -1 without MainSingleton.
  /// </summary>
  private static Dictionary<string, string> AddCustomPlayerStateToData(Dictionary<string, string> data)
  {
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    string lastPlayedMissionType = GameStatisticAnalytics.LastPlayedMissionType;
    string lastPlayedMissionTier = GameStatisticAnalytics.LastPlayedMissionTier;
    string lastPlayedMissionCounter = GameStatisticAnalytics.LastPlayedMissionCounter;
    // Three-part id without a heroic suffix, written under last_pve.
    string lastPveMissionId = lastPlayedMission != null ? GameAnalytics.KontagentMissionID(lastPlayedMissionTier, lastPlayedMissionType, lastPlayedMissionCounter) : string.Empty;
    int sessionNumber = GameStatisticAnalytics.SessionNumber;
    // A missing loading time is reported as 0.
    float gameLoadingTime = GameStatisticAnalytics.GameLoadingTime.HasValue ? GameStatisticAnalytics.GameLoadingTime.Value : 0.0f;
    string valueString = GameStatistic.GetValueString("player_dead");
    string deadLocation = GameStatistic.GetValueString("dead_location");
    string vipEventId = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.VIPEventsService.currentEventID : string.Empty;
    bool isVipEventActive = !string.IsNullOrEmpty(vipEventId);
    string vipEventType = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.VIPEventsService.currentEventType : string.Empty;
    int vipEventLevel = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.VIPEventsService.currentEventLevel : -1;
    int onboardingCompleted = Convert.ToInt32(GameStatisticAnalytics.IsOnboardingEventCompleted);
    int currentAward = isVipEventActive ? GameStatisticAnalytics.CurrentPlayerAward : -1;
    int maxPlayerLevelInPreviousVipEvent = GameStatisticAnalytics.MaxPlayerLevelInPreviousVIPEvent;
    int awardInPreviousVipEvent = GameStatisticAnalytics.MaxPlayerAwardInPreviousVIPEvent;
    int vipEventsStartedCount = GameStatisticAnalytics.TotalNumberStartedVIPEvents;
    int startedCount = GameStatisticAnalytics.GetVIPEventStartedCount(vipEventType);
    int completedVipEventsCount = GameStatisticAnalytics.TotalNumberCompletedVIPEvents;
    int completedCount = GameStatisticAnalytics.GetVIPEventCompletedCount(vipEventType);
    int consequentVipEventsStarted = GameStatisticAnalytics.TotalNumberStartedConsequentVIPEvents;
    int consequentVipEventsCompleted = GameStatisticAnalytics.TotalNumberCompletedConsequentVIPEvents;
    int previousAward = isVipEventActive ? GameStatisticAnalytics.PreviousPlayerAward : -1;
    int maxAward = isVipEventActive ? GameStatisticAnalytics.MaxPlayerAward : -1;
    string heroicEvents = string.Empty;
    // A stored last heroic event wins. Otherwise every region up to the last unlocked one is
    // scanned and each region's heroic event ID is listed; for example, [E1,E3] means region 1 had
    // none. Without MainSingleton the list is [].
    if (!string.IsNullOrEmpty(GameStatisticAnalytics.LastPlayedHeroicEvent))
    {
      heroicEvents = string.Format("[{0}]", GameStatisticAnalytics.LastPlayedHeroicEvent);
    }
    else
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("[");
      if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists && MainSingleton.LevelProgression != null)
      {
        int lastUnlockedRegion = MainSingleton.LevelProgression.GetLastUnlockedRegion();
        int heroicEventCount = 0;
        for (int region = 0; region <= lastUnlockedRegion; ++region)
        {
          HeroicEventData heroicEvent = MainSingleton.LevelProgression.GetHeroicEvent(region);
          if (heroicEvent != null)
          {
            if (heroicEventCount > 0)
              stringBuilder.Append(",");
            stringBuilder.Append(heroicEvent.HeroicEventID);
            ++heroicEventCount;
          }
        }
      }
      stringBuilder.Append("]");
      heroicEvents = stringBuilder.ToString();
    }
    GameAnalytics.AddDataToDictionary("sess_cnt", sessionNumber.ToString(), data);
    GameAnalytics.AddDataToDictionary("glt", gameLoadingTime.ToString(), data);
    GameAnalytics.AddDataToDictionary("pl_ts", vipEventLevel.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_event", vipEventId, data);
    GameAnalytics.AddDataToDictionary("ts_type", vipEventType, data);
    GameAnalytics.AddDataToDictionary("ts_onbrd", onboardingCompleted.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_prev_pl", maxPlayerLevelInPreviousVipEvent.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_prev_aw", awardInPreviousVipEvent.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_aw", currentAward.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_ttl", vipEventsStartedCount.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_cmpl_ttl", completedVipEventsCount.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_type_ttl", startedCount.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_ct_cmpl_ttl", completedCount.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_cons", consequentVipEventsStarted.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_cons_cmpl", consequentVipEventsCompleted.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_awf", previousAward.ToString(), data);
    GameAnalytics.AddDataToDictionary("ts_awt", maxAward.ToString(), data);
    GameAnalytics.AddDataToDictionary("hr_event", heroicEvents, data);
    GameAnalytics.AddDataToDictionary("pfail", valueString, data);
    GameAnalytics.AddDataToDictionary("plocfail", deadLocation, data);
    GameAnalytics.AddDataToDictionary("lmout", GameAnalytics.GetSimplifiedMissionResult(), data);
    GameAnalytics.AddDataToDictionary("last_pve", lastPveMissionId, data);
    return data;
  }

  /// <summary>
  /// Column index 0 to 7 for the eight tracked weapon types, in a fixed order. Any other type gives
  /// -1, and callers skip it.
  /// </summary>
  private static int GetOrderByWeaponType(WeaponType weaponType)
  {
    int order = -1;
    if (weaponType == WeaponType.ROCKET_LAUNCHER)
      order = 0;
    else if (weaponType == WeaponType.MACHINE_GUN)
      order = 1;
    else if (weaponType == WeaponType.RIFLE)
      order = 2;
    else if (weaponType == WeaponType.FLAMETHROWER)
      order = 3;
    else if (weaponType == WeaponType.TANK)
      order = 4;
    else if (weaponType == WeaponType.STATIONARY_MAXON)
      order = 5;
    else if (weaponType == WeaponType.STATIONARY_BROWING)
      order = 6;
    else if (weaponType == WeaponType.TESLA)
      order = 7;
    return order;
  }

  /// <summary>
  /// Builds five eight-column lists where the weapon type, not the slot, chooses the column, so a
  /// weapon's data always lands in the same position. Columns with no weapon stay empty: a rifle
  /// alone gives wpp as [,,P,,,,,] with its power in the third place. If two slots hold the same
  /// type, the later slot overwrites the earlier one.
  /// </summary>
  private static Dictionary<string, string> AddPlayerItemsInformationToData(Dictionary<string, string> data)
  {
    string[] requiredPowers = new string[8];
    string[] completedNodeCounts = new string[8];
    string[] lastNodeIds = new string[8];
    string[] weaponPowers = new string[8];
    string[] weaponInfos = new string[8];
    // Every column starts as an empty string, so columns that no weapon fills still show a value.
    for (int index = 0; index < 8; ++index)
    {
      requiredPowers[index] = string.Empty;
      completedNodeCounts[index] = string.Empty;
      lastNodeIds[index] = string.Empty;
      weaponPowers[index] = string.Empty;
      weaponInfos[index] = string.Empty;
    }
    for (int slot = 0; slot < 8; ++slot)
    {
      PlayerWeaponData playerWeaponData = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.GetWeaponDataFromSlot(slot) : (PlayerWeaponData) null;
      if (playerWeaponData != null)
      {
        int orderByWeaponType = GameAnalytics.GetOrderByWeaponType(playerWeaponData.Type);
        if (orderByWeaponType >= 0 && orderByWeaponType < 8)
        {
          weaponInfos[orderByWeaponType] = string.Format("{0},{1},{2}", playerWeaponData.Id, playerWeaponData.FirstRegionFromZero.ToString(), playerWeaponData.LastRegionFromZero.ToString());
          weaponPowers[orderByWeaponType] = playerWeaponData.guiPower.ToString();
          UpgradeTreeData upgradeTreeData = (UpgradeTreeData) null;
          if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists && MainSingleton.UpgradeManager.upgradeTrees.TryGetValue(playerWeaponData.UpgradeTreeId, out upgradeTreeData))
          {
            // Completed nodes are copied to a list. The last entry's id is taken as the latest
            // node and the count goes to wpnds. If no upgrade tree is found, both columns stay
            // empty.
            List<UpgradeTreeData.NodeData> list = new List<UpgradeTreeData.NodeData>(upgradeTreeData.GetAllCompletedNodes(playerWeaponData.Id));
            if (list.Count > 0)
            {
              UpgradeTreeData.NodeData nodeData = list[list.Count - 1];
              if (nodeData != null)
                lastNodeIds[orderByWeaponType] = nodeData.id;
            }
            completedNodeCounts[orderByWeaponType] = list.Count.ToString();
          }
        }
      }
    }
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    // Required power for each blocking of the last played mission, truncated to an int. A later
    // blocking of the same weapon type overwrites an earlier one.
    if (lastPlayedMission != null && lastPlayedMission.BlockingsList != null)
    {
      int length = lastPlayedMission.BlockingsList.Length;
      for (int index = 0; index < length; ++index)
      {
        WeaponType weaponTypeByBlockingId = lastPlayedMission.GetWeaponTypeByBlockingId(index);
        float difficultyPoints = lastPlayedMission.DifficultyPointsByIdx(index);
        int orderByWeaponType = GameAnalytics.GetOrderByWeaponType(weaponTypeByBlockingId);
        if (orderByWeaponType >= 0 && orderByWeaponType < 8)
          requiredPowers[orderByWeaponType] = ((int) difficultyPoints).ToString();
      }
    }
    GameAnalytics.AddDataToDictionary("wpn", string.Format("[{0}]", string.Join(",", weaponInfos)), data);
    GameAnalytics.AddDataToDictionary("wpp", string.Format("[{0}]", string.Join(",", weaponPowers)), data);
    GameAnalytics.AddDataToDictionary("rwp", string.Format("[{0}]", string.Join(",", requiredPowers)), data);
    GameAnalytics.AddDataToDictionary("wpnds", string.Format("[{0}]", string.Join(",", completedNodeCounts)), data);
    GameAnalytics.AddDataToDictionary("wpndm", string.Format("[{0}]", string.Join(",", lastNodeIds)), data);
    string armorId = string.Empty;
    if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists && MainSingleton.PlayerData.CurrentArmor != null)
      armorId = MainSingleton.PlayerData.CurrentArmor.Id;
    GameAnalytics.AddDataToDictionary("armor", string.Format("[{0}]", armorId), data);
    int airstrikesUsed = GameStatistic.GetValueInt("airstrike_used_amount");
    int lastSpendEnery = GameStatisticAnalytics.LastSpendEnery;
    int grenadesUsed = GameStatistic.GetValueInt("grenade_used_amount");
    int medkitsUsed = GameStatistic.GetValueInt("medkit_used_amount");
    int airstrikeAmount = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.AirStrikeAmount : 0;
    int energySum = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.EnergySum : 0;
    int grenadesAmount = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.GrenadesAmount : 0;
    int medkitsAmount = SingletonSpawningMonoBehaviour<MainSingleton>.Exists ? MainSingleton.PlayerData.MedkitsAmount : 0;
    // Totals and used amounts share the order airstrikes, energy, grenades, medkits. Used energy
    // comes from the last spend, not from a mission counter.
    GameAnalytics.AddDataToDictionary("wcinv_total", string.Format("[{0},{1},{2},{3}]", airstrikeAmount, energySum, grenadesAmount, medkitsAmount), data);
    GameAnalytics.AddDataToDictionary("wcinv_used", string.Format("[{0},{1},{2},{3}]", airstrikesUsed, lastSpendEnery, grenadesUsed, medkitsUsed), data);
    return data;
  }

  /// <summary>
  /// itemId itself is not written. It only selects the sink GUID stored by a Sink method, which
  /// becomes unique_id, while the item key holds itemName.
  /// </summary>
  private static Dictionary<string, string> AddEconomyInformationToData(string source, string sourceType, string itemId, string itemName, string itemCategory, string currencyType, int currencyAmount, string offerName, string itemRegion, Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("source", source, data);
    GameAnalytics.AddDataToDictionary("source_type", sourceType, data);
    GameAnalytics.AddDataToDictionary("item", itemName, data);
    GameAnalytics.AddDataToDictionary("item_category", itemCategory, data);
    GameAnalytics.AddDataToDictionary("cur", currencyType, data);
    GameAnalytics.AddDataToDictionary("amt", currencyAmount.ToString(), data);
    GameAnalytics.AddDataToDictionary("offer_name", offerName, data);
    GameAnalytics.AddDataToDictionary("unique_id", Utils.GetSinkGUID(itemId), data);
    GameAnalytics.AddDataToDictionary("item_region", itemRegion, data);
    return data;
  }

  /// <summary>
  /// Writes four mission fields. blklst lists the blockings already passed, wpntyp the last played
  /// mission's distinct weapon types, csbm the first unpassed story mission in its region, and tgm
  /// the grind weapon.
  /// </summary>
  private static Dictionary<string, string> AddMissionInformationToData(Dictionary<string, string> data)
  {
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append("[");
    if (SingletonMonoBehaviour<LevelRoot>.Exists)
    {
      int currentBlockingIndex = SingletonMonoBehaviour<LevelRoot>.Instance.CurrentBlockingIndex;
      // Stops before the current blocking: current index 2 lists blockings 0 and 1, and index 0
      // gives [].
      for (int index = 0; index < currentBlockingIndex; ++index)
      {
        if (index > 0)
          stringBuilder.Append(",");
        stringBuilder.Append(SingletonMonoBehaviour<LevelRoot>.Instance.Blockings[index].GetDebugName());
      }
    }
    stringBuilder.Append("]");
    GameAnalytics.AddDataToDictionary("blklst", stringBuilder.ToString(), data);
    string currentStoryMission = string.Empty;
    string grindWeaponType = string.Empty;
    // Empties the builder so it can be reused for the weapon type list.
    stringBuilder.Remove(0, stringBuilder.Length);
    stringBuilder.Append("[");
    MissionData lastPlayedMission = GameStatisticAnalytics.LastPlayedMission;
    if (lastPlayedMission != null)
    {
      // The set drops repeats while keeping first-appearance order: [RIFLE, TANK, RIFLE] gives
      // [RIFLE,TANK].
      HashSet<WeaponType> weaponTypeSet = new HashSet<WeaponType>();
      for (int index = 0; index < lastPlayedMission.WeaponTypes.Length; ++index)
      {
        if (!weaponTypeSet.Contains(lastPlayedMission.WeaponTypes[index]))
        {
          if (weaponTypeSet.Count > 0)
            stringBuilder.Append(",");
          stringBuilder.Append(lastPlayedMission.WeaponTypes[index].ToString());
        }
        weaponTypeSet.Add(lastPlayedMission.WeaponTypes[index]);
      }
      if (lastPlayedMission.Class == MissionClass.GRIND)
        grindWeaponType = lastPlayedMission.WeaponTypes[0].ToString();
      List<MissionData> missionsData = Singleton<MissionsHelper>.Instance.GetMissionsData(lastPlayedMission.RegionID, MissionClass.STORY, WeaponType.NONE);
      int storyIndex = 0;
      // Advances past passed story missions in the region. If all are passed, csbm stays empty.
      while (storyIndex < missionsData.Count && MainSingleton.LevelProgression.IsMissionPassed(missionsData[storyIndex].MissionName))
        storyIndex = storyIndex + 1;
      if (storyIndex < missionsData.Count)
        currentStoryMission = missionsData[storyIndex].MissionName;
    }
    stringBuilder.Append("]");
    GameAnalytics.AddDataToDictionary("wpntyp", stringBuilder.ToString(), data);
    GameAnalytics.AddDataToDictionary("csbm", currentStoryMission, data);
    GameAnalytics.AddDataToDictionary("tgm", grindWeaponType, data);
    return data;
  }

  private static Dictionary<string, string> AddTutorialInformationToData(int tutorialStepNumber, Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("step_number", tutorialStepNumber.ToString(), data);
    return data;
  }

  private static Dictionary<string, string> AddMysteryBoxInformationToData(string boxName, string boxContent, Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("bnm", boxName, data);
    GameAnalytics.AddDataToDictionary("bcnt", boxContent, data);
    return data;
  }

  private static Dictionary<string, string> AddNavigationInformationToData(string origin, string destination, Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("origin", origin, data);
    GameAnalytics.AddDataToDictionary("destination", destination, data);
    return data;
  }

  private static Dictionary<string, string> AddHCSCSinkInformationToData(string sinkSource, Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("hcsc_sink", sinkSource, data);
    return data;
  }

  /// <summary>
  /// AddPushInformationToData also writes campaign_id, so within one dictionary the later call
  /// wins.
  /// </summary>
  private static Dictionary<string, string> AddAdvertisingInformationToData(string adType, string adCampaignId, string adGUID, Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("ad_type", adType, data);
    GameAnalytics.AddDataToDictionary("campaign_id", adCampaignId, data);
    GameAnalytics.AddDataToDictionary("ad_guid", adGUID, data);
    return data;
  }

  private static Dictionary<string, string> AddPushInformationToData(Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("campaign_id", GameStatisticAnalytics.PushContent, data);
    GameAnalytics.AddDataToDictionary("text", GameStatisticAnalytics.PushText, data);
    return data;
  }

  private static Dictionary<string, string> AddABTestingInformationToData(Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("ab_group", GameAnalytics.ABTestingVariant(), data);
    return data;
  }

  private static Dictionary<string, string> AddVersionInformationToData(Dictionary<string, string> data)
  {
    GameAnalytics.AddDataToDictionary("ver", Zenmetor.UnityBuildSystem.BuildInfo.bundleShortVersionString, data);
    return data;
  }

  /// <summary>
  /// Overwrites existing keys, so the order of the Add...ToData calls decides which value is sent.
  /// A null dictionary is ignored.
  /// </summary>
  private static void AddDataToDictionary(string key, string value, Dictionary<string, string> data)
  {
    if (data == null)
      return;
    if (data.ContainsKey(key))
      data[key] = value;
    else
      data.Add(key, value);
  }

  /// <summary>
  /// Fills the given dictionary, or a new one when null, through AddPlayerStateToData. Every event
  /// starts here.
  /// </summary>
  private static Dictionary<string, string> CreateCommonAnalyticsData(Dictionary<string, string> data)
  {
    Dictionary<string, string> dictionary = data == null ? new Dictionary<string, string>() : data;
    GameAnalytics.AddPlayerStateToData(dictionary);
    return dictionary;
  }

  private static Dictionary<string, string> CreateCommonAnalyticsData()
  {
    return GameAnalytics.CreateCommonAnalyticsData((Dictionary<string, string>) null);
  }

  /// <summary>
  /// Adds the transaction id and product id only when the IAP processor knows the product, and val
  /// gets its cent price; otherwise val stays 0. Null origin, fail code and type are skipped by
  /// AddIAPInformationToData.
  /// </summary>
  private static Dictionary<string, string> CreateIAPValidationData(string productID, string transactionId, Dictionary<string, string> oldData, out int val)
  {
    val = 0;
    Dictionary<string, string> dictionary = oldData == null ? GameAnalytics.CreateCommonAnalyticsData() : oldData;
    IAPShopItem iapItemByProductId = SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.GetIAPItemByProductID(productID);
    if (iapItemByProductId != null)
    {
      GameAnalytics.AddIAPInformationToData(transactionId, (string) null, (string) null, (string) iapItemByProductId.productId, (string) null, dictionary);
      val = iapItemByProductId.realUSCentPrice;
    }
    return dictionary;
  }

  /// <summary>
  /// Prepares a validation event with st1 set to IAP, the capped level, the shortened product name
  /// and the price as value. Each caller sets st2 and may add keys.
  /// </summary>
  private static KontagentAnalytics.KontagentEvent CreateIAPValidationKontagentEvent(string productId, string transactionId)
  {
    KontagentAnalytics.KontagentEvent kontagentEvent = new KontagentAnalytics.KontagentEvent();
    int val;
    kontagentEvent.st1 = "IAP";
    kontagentEvent.level = new int?(GameAnalytics.KontagentLevel());
    kontagentEvent.name = GameAnalytics.ZipIAPName(productId);
    kontagentEvent.data = GameAnalytics.CreateIAPValidationData(productId, transactionId, (Dictionary<string, string>) null, out val);
    kontagentEvent.val = new int?(val);
    return kontagentEvent;
  }

  public static void IAPValidationStarted(string productId, string transactionId)
  {
    KontagentAnalytics.KontagentEvent kontagent = GameAnalytics.CreateIAPValidationKontagentEvent(productId, transactionId);
    kontagent.st2 = "VALIDATION_STARTED";
    GameAnalytics.LogKontagentEvent(kontagent);
    GameAnalytics.AddABTestingInformationToData(kontagent.data);
    GameAnalytics.AddVersionInformationToData(kontagent.data);
    ZenmetorAnalytics.LogEvent(kontagent.name, kontagent.st1, kontagent.st2, kontagent.st3, kontagent.level.HasValue ? kontagent.level.Value : 0, kontagent.val.HasValue ? kontagent.val.Value : 0, GameAnalytics.ConvertDictionary(kontagent.data));
  }

  public static void IAPValidationFailed(string productId, string transactionId, string errorType, string error)
  {
    KontagentAnalytics.KontagentEvent kontagent = GameAnalytics.CreateIAPValidationKontagentEvent(productId, transactionId);
    kontagent.st2 = "VALIDATION_FAILED";
    // Indexer assignment sets or replaces these keys, so they cannot collide with keys already
    // present.
    kontagent.data["valid_er_type"] = errorType;
    kontagent.data["valid_er"] = error;
    GameAnalytics.LogKontagentEvent(kontagent);
    GameAnalytics.AddABTestingInformationToData(kontagent.data);
    GameAnalytics.AddVersionInformationToData(kontagent.data);
    ZenmetorAnalytics.LogEvent(kontagent.name, kontagent.st1, kontagent.st2, kontagent.st3, kontagent.level.HasValue ? kontagent.level.Value : 0, kontagent.val.HasValue ? kontagent.val.Value : 0, GameAnalytics.ConvertDictionary(kontagent.data));
  }

  public static void IAPValidationSuccessful(string productId, string transactionId)
  {
    KontagentAnalytics.KontagentEvent kontagent = GameAnalytics.CreateIAPValidationKontagentEvent(productId, transactionId);
    kontagent.st2 = "VALIDATION_SUCCESSFUL";
    GameAnalytics.LogKontagentEvent(kontagent);
    GameAnalytics.AddABTestingInformationToData(kontagent.data);
    GameAnalytics.AddVersionInformationToData(kontagent.data);
    ZenmetorAnalytics.LogEvent(kontagent.name, kontagent.st1, kontagent.st2, kontagent.st3, kontagent.level.HasValue ? kontagent.level.Value : 0, kontagent.val.HasValue ? kontagent.val.Value : 0, GameAnalytics.ConvertDictionary(kontagent.data));
  }

  public static void IAPValidationUnknownState(string productId, string transactionId, string errorType, string error, int validationAmount)
  {
    KontagentAnalytics.KontagentEvent kontagent = GameAnalytics.CreateIAPValidationKontagentEvent(productId, transactionId);
    kontagent.st2 = "VALIDATION_UNKNOWN_STATE";
    kontagent.data["valid_er"] = error;
    // The validation amount is stored as a string under valid_amount.
    kontagent.data["valid_amount"] = validationAmount.ToString();
    GameAnalytics.LogKontagentEvent(kontagent);
    GameAnalytics.AddABTestingInformationToData(kontagent.data);
    GameAnalytics.AddVersionInformationToData(kontagent.data);
    ZenmetorAnalytics.LogEvent(kontagent.name, kontagent.st1, kontagent.st2, kontagent.st3, kontagent.level.HasValue ? kontagent.level.Value : 0, kontagent.val.HasValue ? kontagent.val.Value : 0, GameAnalytics.ConvertDictionary(kontagent.data));
  }

  public static void IAPValidationSaveCompleted(string productId, string transactionId)
  {
    KontagentAnalytics.KontagentEvent kontagent = GameAnalytics.CreateIAPValidationKontagentEvent(productId, transactionId);
    kontagent.st2 = "VALIDATION_COMPLETED";
    GameAnalytics.LogKontagentEvent(kontagent);
    GameAnalytics.AddABTestingInformationToData(kontagent.data);
    GameAnalytics.AddVersionInformationToData(kontagent.data);
    ZenmetorAnalytics.LogEvent(kontagent.name, kontagent.st1, kontagent.st2, kontagent.st3, kontagent.level.HasValue ? kontagent.level.Value : 0, kontagent.val.HasValue ? kontagent.val.Value : 0, GameAnalytics.ConvertDictionary(kontagent.data));
  }

  /// <summary>
  /// Uses GAME as the event name while in a mission and MENU otherwise, with the error under
  /// error_code.
  /// </summary>
  public static void ReportNetworkError(string error)
  {
    Dictionary<string, string> dictionary = GameAnalytics.CreateCommonAnalyticsData();
    dictionary.Add("error_code", error);
    string location = Utils.IsInMission() ? "GAME" : "MENU";
    GameAnalytics.LogKontagentEvent(location, "GAME_ERROR", "NETWORK_ERROR", string.Empty, new int?(GameAnalytics.KontagentLevel()), new int?(), dictionary);
    GameAnalytics.AddABTestingInformationToData(dictionary);
    GameAnalytics.AddVersionInformationToData(dictionary);
    ZenmetorAnalytics.LogEvent(location, "GAME_ERROR", "NETWORK_ERROR", string.Empty, GameAnalytics.KontagentLevel(), 0, GameAnalytics.ConvertDictionary(dictionary));
  }
}
