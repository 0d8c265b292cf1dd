/*
 * Keeps player statistics for analytics in one shared instance and exposes them through static
 * properties that read and write that instance's fields. Most setters update the field and then
 * pass the new value, under a fixed key, to StorageManagerCached.WriteCached. Push text,
 * navigation, spent energy and loading time are kept only in memory. The constructor reloads every
 * field that has a storage key through StorageHelper, so the instance starts with what earlier
 * runs stored. Per-mission counters have no fields and go straight to storage under keys built
 * from the mission id, while VIP event counts are kept per event type in dictionaries that are
 * written and flushed on every change.
 */
using UnityEngine;

public class GameStatisticAnalytics : Singleton<GameStatisticAnalytics>
{
	private const string TOTAL_MONEY_SPEND_FILENAME = "Player.TotalMoneySpend";
	private const string TOTAL_TIME_IN_GAME_FILENAME = "Player.TotalTimeInGame";
	private const string TOTAL_IAP_COUNT_BOUGHT_FILENAME = "Player.TotalIAPAmountBought";
	private const string TUTORIAL_STARTED_FILENAME = "Player.IsTutorialStarted";
    private const string SESSION_NUMBER = "Player.SessionNumber";
    private const string TUTORIAL_STEPNAME_FILENAME = "Player.TutorialStepName";
	private const string LAST_PLAYED_MISSION_TYPE_FILENAME = "Player.LastPlayedMissionType";
	private const string LAST_PLAYED_MISSION_TIER_FILENAME = "Player.LastPlayedMissionTier";
	private const string LAST_PLAYED_MISSION_COUNTER_FILENAME = "Player.LastPlayedMissionCounter";
    private const string LAST_PLAYED_HEROIC_MISSION_FILENAME = "Player.LastPlayedHeroicMission";
    private const string LAST_PLAYED_HEROIC_EVENT_FILENAME = "Player.LastPlayedHeroicEvent";
    private const string LAST_PLAYED_MISSION_FILENAME = "Player.LastPlayedMission2";
	private const string LAST_REGION_NUMBER_IN_PROGRESS_FILENAME = "Player.LastRegionNumberInProgress";
    private const string LAST_REGION_NUMBER_IN_PROGRESS_FOR_LADDER_FILENAME = "Player.LastRegionNumberInProgressForLadder";
    /// <summary>
    /// string.Format fills {0} with the mission id, giving one key per mission; e.g. id "m5"
    /// becomes "Player.Mission_m5_CompletedCount".
    /// </summary>
    private const string MISSION_COMPLETED_FILENAME = "Player.Mission_{0}_CompletedCount";
    private const string MISSION_STARTED_FILENAME = "Player.Mission_{0}_StartedCount";
    private const string LAST_PLAYED_VIP_EVENT_FILENAME = "Player.LastPlayedVIPEvent";
    private const string LAST_PLAYED_VIP_EVENT_TYPE_FILENAME = "Player.LastPlayedVIPEventType";
    private const string ONBOARDING_EVENT_COMPLETED_FILENAME = "Player.IsOnboardingEventCompleted";
    private const string MAX_PLAYER_LEVEL_IN_PREVIOUS_VIP_EVENT_FILENAME = "Player.MaxLevelInPreviousVIPEvent";
    private const string MAX_PLAYER_AWARD_IN_PREVIOUS_VIP_EVENT_FILENAME = "Player.MaxAwardInPreviousVIPEvent";
    private const string CURRENT_PLAYER_AWARD_FILENAME = "Player.CurrentAwardReceived";
    private const string MAX_PLAYER_AWARD_FILENAME = "Player.MaxAwardReceived";
    private const string PREVIOUS_PLAYER_AWARD_FILENAME = "Player.PreviousAwardRecieved";
    private const string TOTAL_NUMBER_STARTED_VIP_EVENTS_FILENAME = "Player.TotalNumberStartedVIPEvents";
    private const string TOTAL_NUMBER_COMPLETED_VIP_EVENTS_FILENAME = "Player.TotalNumberCompletedVIPEvents";
    private const string TOTAL_NUMBER_STARTED_CONSEQUENT_VIP_EVENTS_FILENAME = "Player.TotalNumberStartedConsequentVIPEvents";
    private const string TOTAL_NUMBER_COMPLETED_CONSEQUENT_VIP_EVENTS_FILENAME = "Player.TotalNumberCompletedConsequentVIPEvents";

    private int _totalMoneySpendInUSCent;
	/// <summary>
	/// Play time stored by earlier runs, in seconds. This run's time is never added to this field;
	/// it is added on each read of TotalTimeInGame.
	/// </summary>
	private double _totalTimeInGame;
	private int _totalIAPAmountBought;
	private int _lastSpendEnergy;
	private bool _isTutorialStarted;
    private int _sessionNumber;
    /// <summary>
    /// Guards IncreaseSessionNumber so the counter rises at most once per instance; it has no
    /// storage key, so it starts false in every new instance.
    /// </summary>
    private bool _sessionStarted;
	private string _pushContent = string.Empty;
	private string _pushText = string.Empty;
	private string _originNavigation = string.Empty;
	private string _destinationNavigation = string.Empty;

	private string _tutorialStepName = string.Empty;
	/// <summary>
	/// Nullable so callers can tell a time that has not been measured yet from zero; the
	/// constructor and Reset set it to null, overriding the 0f initializer.
	/// </summary>
	private float? _gameLoadingTime = 0f;
	private string _lastPlayedMissionType = string.Empty;
	private string _lastPlayedMissionTier = string.Empty;
	private string _lastPlayedMissionCounter = string.Empty;
    private string _lastPlayedHeroicMission = string.Empty;
    private string _lastPlayedHeroicEvent = string.Empty;
    /// <summary>
    /// The full mission object, persisted as XML; its setter also derives and persists the type,
    /// tier, counter and heroic strings below.
    /// </summary>
    private MissionData _lastPlayedMission = null;
	private int _lastRegionNumberInProgress = 0;
    private int _lastRegionNumberInProgressForLadder = 0;
    private string _lastPlayedVIPEvent = string.Empty;
    private string _lastPlayedVIPEventType = string.Empty;
    private CVAOfferPlacement _currentCVAOfferPlacement;
    private bool _isOnboardingEventCompleted = false;
    /// <summary>
    /// -1 stands for an award that is not yet known; the constructor keeps -1 when nothing is
    /// stored, and Reset restores it.
    /// </summary>
    private int _maxPlayerAwardInPreviousVIPEvent = -1;
    private int _maxPlayerLevelInPreviousVIPEvent = 1;
    private int _currentPlayerAward = -1;
    private int _maxPlayerAward = -1;
    private int _previousPlayerAward = -1;
    /// <summary>
    /// Counts per event type; the public totals are sums over these values, recomputed on each read
    /// rather than stored.
    /// </summary>
    private XmlDictionary<string, int> _totalNumberStartedVIPEvents = new XmlDictionary<string, int>();
    private XmlDictionary<string, int> _totalNumberCompletedVIPEvents = new XmlDictionary<string, int>();
    private int _totalNumberStartedConsequentVIPEvents = 0;
    private int _totalNumberCompletedConsequentVIPEvents = 0;

	public static int TotalMoneySpendInUSCent
	{
        get { return Instance._totalMoneySpendInUSCent;  }
        set { Instance._totalMoneySpendInUSCent = value; StorageManagerCached.WriteCached(TOTAL_MONEY_SPEND_FILENAME, Instance._totalMoneySpendInUSCent); }
	}
	
	/// <summary>
	/// Adds this run's real time to the stored base. E.g. a base of 1000 s and 120 s since startup
	/// gives 1120; Save writes that value, and the next run starts from 1120.
	/// </summary>
	public static double TotalTimeInGame
	{
		get { return Instance._totalTimeInGame + Time.realtimeSinceStartup; }
	}

	public static double TimeInGameSinceStartup
	{
		// Unity's real time since startup, which keeps counting when Time.timeScale is changed.
		get { return Time.realtimeSinceStartup; }
	}

    public static int TotalIAPAmountBought
    {
        get { return Instance._totalIAPAmountBought; }
        set { Instance._totalIAPAmountBought = value; StorageManagerCached.WriteCached(TOTAL_IAP_COUNT_BOUGHT_FILENAME, Instance._totalIAPAmountBought); }
    }

	/// <summary>
	/// Kept only in memory: the setter writes nothing to storage, and the constructor sets the
	/// field to 0.
	/// </summary>
	public static int LastSpendEnery
	{
		get{ return Instance._lastSpendEnergy; }
		set{ Instance._lastSpendEnergy = value; }
	}

	public static bool IsTutorialStarted
	{
		get{ return Instance._isTutorialStarted; }
        set { Instance._isTutorialStarted = value; StorageManagerCached.WriteCached(TUTORIAL_STARTED_FILENAME, Instance._isTutorialStarted); }
	}

    public static int SessionNumber
    {
        get { return Instance._sessionNumber; }
        set { Instance._sessionNumber = value; StorageManagerCached.WriteCached(SESSION_NUMBER, Instance._sessionNumber); }
    }

    /// <summary>
    /// Meant for session start; repeated calls on the same instance do nothing. The increment goes
    /// through the SessionNumber setter, which hands the new value to WriteCached, and the Flush
    /// after it runs only on that first call.
    /// </summary>
    public static void IncreaseSessionNumber()
    {
        if (!Instance._sessionStarted)
        {
            Instance._sessionStarted = true;
            SessionNumber++;

            StorageManagerCached.Flush();
        }
    }

	/// <summary>
	/// Like PushText, this lives only in memory and is cleared by the constructor.
	/// </summary>
	public static string PushContent
	{
		get { return Instance._pushContent; }
        set { Instance._pushContent = value; }
	}

	public static string PushText
	{
		get { return Instance._pushText; }
        set { Instance._pushText = value; }
	}

	public static string OriginNavigation
	{
		get { return Instance._originNavigation; }
	}

	public static string DestinationNavigation
	{
		get { return Instance._destinationNavigation; }
	}

	/// <summary>
	/// Moves the previous destination into the origin before storing the new one, so the pair
	/// describes the last transition. E.g. calls with "A" and then "B" leave origin "A" and
	/// destination "B"; after the first call alone the origin is the empty string.
	/// </summary>
	public static void SetNavigation(string destinationNavigation)
	{
		Instance._originNavigation = Instance._destinationNavigation;
		Instance._destinationNavigation = destinationNavigation;
	}

	public static string TutorialStepName
	{
		get { return Instance._tutorialStepName; }
        set { Instance._tutorialStepName = value; StorageManagerCached.WriteCached(TUTORIAL_STEPNAME_FILENAME, Instance._tutorialStepName); }
	}

	public static float? GameLoadingTime
	{
		get { return Instance._gameLoadingTime; }
		set { Instance._gameLoadingTime = value; }
	}

	/// <summary>
	/// Private setter: only the LastPlayedMission setter assigns this and the next four strings,
	/// which keeps them consistent with the stored mission.
	/// </summary>
	public static string LastPlayedMissionType
	{
		get { return Instance._lastPlayedMissionType; }
		private set { Instance._lastPlayedMissionType = value; StorageManagerCached.WriteCached(LAST_PLAYED_MISSION_TYPE_FILENAME, value); }
	}

	public static string LastPlayedMissionTier
	{
		get { return Instance._lastPlayedMissionTier; }
		private set { Instance._lastPlayedMissionTier = value; StorageManagerCached.WriteCached(LAST_PLAYED_MISSION_TIER_FILENAME, value); }
	}

	public static string LastPlayedMissionCounter
	{
		get { return Instance._lastPlayedMissionCounter; }
		private set { Instance._lastPlayedMissionCounter = value; StorageManagerCached.WriteCached(LAST_PLAYED_MISSION_COUNTER_FILENAME, value); }
	}

	public static string LastPlayedHeroicMission
	{
		get { return Instance._lastPlayedHeroicMission; }
		private set { Instance._lastPlayedHeroicMission = value; StorageManagerCached.WriteCached(LAST_PLAYED_HEROIC_MISSION_FILENAME, value); }
	}

    public static string LastPlayedHeroicEvent
    {
        get { return Instance._lastPlayedHeroicEvent; }
        private set { Instance._lastPlayedHeroicEvent = value; StorageManagerCached.WriteCached(LAST_PLAYED_HEROIC_EVENT_FILENAME, value); }
    }

    public static MissionData LastPlayedMission
    {
        get { return Instance._lastPlayedMission; }
        set
        {
            // The type, tier and counter strings are derived from value even when it is null; what
            // they hold then depends on GameAnalytics.
            Instance._lastPlayedMission = value;

            LastPlayedMissionType = GameAnalytics.KontagentMissionType(value);
            LastPlayedMissionTier = GameAnalytics.KontagentMissionTier(value);
            LastPlayedMissionCounter = GameAnalytics.KontagentMissionCounter(value);

            // Both start empty, so any check below that fails overwrites the previous heroic
            // values with empty strings instead of keeping stale ones.
            var heroicMissionSent = string.Empty;
            var heroicEventSent = string.Empty;
            if (value != null)
            {
                // Only the two heroic classes have event progress to look up.
                if (value.Class == MissionClass.HEROIC_DAILY || value.Class == MissionClass.HEROIC_ELITE)
                {
                    // MainSingleton may not exist yet or may have no level progression; then the
                    // heroic strings stay empty.
                    if (MainSingleton.Exists && MainSingleton.LevelProgression != null)
                    {
                        // Progress is looked up by the mission's HeroicEventId; a null result
                        // leaves both heroic strings empty.
                        var progress = MainSingleton.LevelProgression.GetHeroicEventProgressInfo(value.HeroicEventId);

                        if (progress != null)
                        {
                            // The config entry is matched by comparing its event id with the
                            // progress record's HeroicEventName, not with the mission's own
                            // HeroicEventId.
                            var desiredEventData = Singleton<MissionsHelper>.Instance.HeroicEventsConfig.items.Find((eventData) => eventData.HeroicEventID == progress.HeroicEventName);

                            if (desiredEventData != null)
                            {
                                if (desiredEventData.MissionsList != null)
                                {
                                    // progress.progress indexes the event's mission list, so it
                                    // must lie in [0, Length). E.g. a list of 3 with progress 2
                                    // picks the third mission; a progress of 3 or -1 leaves both
                                    // strings empty.
                                    if (desiredEventData.MissionsList.Length > progress.progress && progress.progress >= 0)
                                    {
                                        heroicMissionSent = desiredEventData.MissionsList[progress.progress];
                                        heroicEventSent = desiredEventData.HeroicEventID;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Both are written on every assignment, even as empty strings, so each new mission
            // replaces both stored heroic values.
            LastPlayedHeroicMission = heroicMissionSent;
            LastPlayedHeroicEvent = heroicEventSent;

            // Written as-is, null included; the constructor reads it back with ReadXml, using null
            // as the fallback.
            StorageManagerCached.WriteCached(LAST_PLAYED_MISSION_FILENAME, value);
        }
    }

	public static int LastRegionNumberInProgress
	{
		get { return Instance._lastRegionNumberInProgress; }
        set { Instance._lastRegionNumberInProgress = value; StorageManagerCached.WriteCached(LAST_REGION_NUMBER_IN_PROGRESS_FILENAME, value); }
	}

    public static int LastRegionNumberInProgressForLadder
    {
        get { return Instance._lastRegionNumberInProgressForLadder; }
        set { Instance._lastRegionNumberInProgressForLadder = value; StorageManagerCached.WriteCached(LAST_REGION_NUMBER_IN_PROGRESS_FOR_LADDER_FILENAME, value);}
    }

    public static CVAOfferPlacement CurrentCVAOfferPlacement
    {
        get { return Instance._currentCVAOfferPlacement; }
        set { Instance._currentCVAOfferPlacement = value; }
    }

    /// <summary>
    /// Goes straight to storage; no field mirrors per-mission counts, so the getter reads storage
    /// on every call.
    /// </summary>
    public static void SetMissionCompletedCount(string missionID, int count)
    {  
       string key = string.Format(MISSION_COMPLETED_FILENAME, missionID);
       StorageManagerCached.WriteCached (key, count);
    }

    /// <summary>
    /// Read, add, write: e.g. a stored 4 plus a count of 2 writes 6. A mission with nothing stored
    /// reads as 0, so the first call writes count itself; a negative count lowers the total.
    /// </summary>
    public static void AddMissionCompletedCount(string missionID, int count)
    {
        int oldCount = GetMissionCompletedCount(missionID);
        oldCount += count;
        SetMissionCompletedCount(missionID, oldCount);
    }

    public static int GetMissionCompletedCount(string missionID)
    {
        string key = string.Format(MISSION_COMPLETED_FILENAME, missionID);
        int count = StorageHelper.ReadInt(key, 0);
        return count;
    }

    public static void SetMissionStartedCount(string missionID, int count)
    {  
        string key = string.Format(MISSION_STARTED_FILENAME, missionID);
        StorageManagerCached.WriteCached (key, count);
    }

    public static int GetMissionStartedCount(string missionID)
    {
        string key = string.Format(MISSION_STARTED_FILENAME, missionID);
        int count = StorageHelper.ReadInt(key, 0);
        return count;
    }

    /// <summary>
    /// The same read, add and write as AddMissionCompletedCount, on the started-count key.
    /// </summary>
    public static void AddMissionStartedCount(string missionID, int count)
    {
        int oldCount = GetMissionStartedCount(missionID);
        oldCount += count;
        SetMissionStartedCount(missionID, oldCount);
    }
    
    public static string LastPlayedVIPEvent
    {
        get { return Instance._lastPlayedVIPEvent; }
        set { Instance._lastPlayedVIPEvent = value; StorageManagerCached.WriteCached(LAST_PLAYED_VIP_EVENT_FILENAME, value); }
    } 
    
    public static string LastPlayedVIPEventType
    {
        get { return Instance._lastPlayedVIPEventType; }
        set { Instance._lastPlayedVIPEventType = value; StorageManagerCached.WriteCached(LAST_PLAYED_VIP_EVENT_TYPE_FILENAME, value); }
    }

    public static bool IsOnboardingEventCompleted
    {
        get { return Instance._isOnboardingEventCompleted; }
        set { Instance._isOnboardingEventCompleted = value; StorageManagerCached.WriteCached(ONBOARDING_EVENT_COMPLETED_FILENAME, value); }
    }

    public static int MaxPlayerLevelInPreviousVIPEvent
    {
        get { return Instance._maxPlayerLevelInPreviousVIPEvent; }
        set { Instance._maxPlayerLevelInPreviousVIPEvent = value; StorageManagerCached.WriteCached(MAX_PLAYER_LEVEL_IN_PREVIOUS_VIP_EVENT_FILENAME, value); }
    }

    public static int MaxPlayerAwardInPreviousVIPEvent
    {
        get { return Instance._maxPlayerAwardInPreviousVIPEvent; }
        set { Instance._maxPlayerAwardInPreviousVIPEvent = value; StorageManagerCached.WriteCached(MAX_PLAYER_AWARD_IN_PREVIOUS_VIP_EVENT_FILENAME, value); }
    }

    public static int CurrentPlayerAward
    {
        get { return Instance._currentPlayerAward; }
        set { Instance._currentPlayerAward = value; StorageManagerCached.WriteCached(CURRENT_PLAYER_AWARD_FILENAME, value); }
    }

    public static int MaxPlayerAward
    {
        get { return Instance._maxPlayerAward; }
        set { Instance._maxPlayerAward = value; StorageManagerCached.WriteCached(MAX_PLAYER_AWARD_FILENAME, value); }
    }

    public static int PreviousPlayerAward
    {
        get { return Instance._previousPlayerAward; }
        set { Instance._previousPlayerAward = value; StorageManagerCached.WriteCached(PREVIOUS_PLAYER_AWARD_FILENAME, value); }
    }

    /// <summary>
    /// Adds count to the entry for eventType, or creates that entry with count on first use. The
    /// whole dictionary is written under one key and flushed right away. E.g. {"x":1} plus ("x",2)
    /// stores {"x":3}; then ("y",1) stores {"x":3,"y":1}.
    /// </summary>
    public static void AddVIPEventStartedCount(string eventType, int count)
    {
        if (Instance._totalNumberStartedVIPEvents.ContainsKey(eventType))
        {
            Instance._totalNumberStartedVIPEvents[eventType] += count;
        }
        else
        {
            Instance._totalNumberStartedVIPEvents.Add(eventType, count);
        }

        StorageManagerCached.WriteCached(TOTAL_NUMBER_STARTED_VIP_EVENTS_FILENAME, Instance._totalNumberStartedVIPEvents);
        StorageManagerCached.Flush();
    }

    /// <summary>
    /// result starts at 0 and is replaced by the out value of TryGetValue; for an event type never
    /// added, that is the int default of 0.
    /// </summary>
    public static int GetVIPEventStartedCount(string eventType)
    {
        int result = 0;
        Instance._totalNumberStartedVIPEvents.TryGetValue(eventType, out result);
        return result;
    }

    /// <summary>
    /// Sum over all event types, recomputed on every read; e.g. {"x":3,"y":1} gives 4, and an empty
    /// dictionary gives 0.
    /// </summary>
    public static int TotalNumberStartedVIPEvents
    {
        get
        {
            int totalSum = 0;
            foreach (string key in Instance._totalNumberStartedVIPEvents.Keys)
            {
                totalSum += Instance._totalNumberStartedVIPEvents[key];
            }
            return totalSum;
        }
    }

    /// <summary>
    /// Mirrors AddVIPEventStartedCount for the completed counts, including the flush on every call.
    /// </summary>
    public static void AddVIPEventCompletedCount(string eventType, int count)
    {
        if (Instance._totalNumberCompletedVIPEvents.ContainsKey(eventType))
        {
            Instance._totalNumberCompletedVIPEvents[eventType] += count;
        }
        else
        {
            Instance._totalNumberCompletedVIPEvents.Add(eventType, count);
        }

        StorageManagerCached.WriteCached(TOTAL_NUMBER_COMPLETED_VIP_EVENTS_FILENAME, Instance._totalNumberCompletedVIPEvents);
        StorageManagerCached.Flush();
    }
    
    public static int GetVIPEventCompletedCount(string eventType)
    {
        int result = 0;
        Instance._totalNumberCompletedVIPEvents.TryGetValue(eventType, out result);
        return result;
    }
    
    public static int TotalNumberCompletedVIPEvents
    {
        get
        {
            int totalSum = 0;
            foreach (string key in Instance._totalNumberCompletedVIPEvents.Keys)
            {
                totalSum += Instance._totalNumberCompletedVIPEvents[key];
            }
            return totalSum;
        }
    }    
    
    /// <summary>
    /// A single counter, unlike the per-type dictionaries; the setter writes it but does not flush.
    /// </summary>
    public static int TotalNumberStartedConsequentVIPEvents
    {
        get { return Instance._totalNumberStartedConsequentVIPEvents; }
        set { Instance._totalNumberStartedConsequentVIPEvents = value; StorageManagerCached.WriteCached(TOTAL_NUMBER_STARTED_CONSEQUENT_VIP_EVENTS_FILENAME, value); }
    }

    public static int TotalNumberCompletedConsequentVIPEvents
    {
        get { return Instance._totalNumberCompletedConsequentVIPEvents; }
        set { Instance._totalNumberCompletedConsequentVIPEvents = value; StorageManagerCached.WriteCached(TOTAL_NUMBER_COMPLETED_CONSEQUENT_VIP_EVENTS_FILENAME, value); }
    }

    public GameStatisticAnalytics()
    {
        // Each field is loaded from its own key; reads that give no explicit default fall back to
        // StorageHelper's own default.
        _isTutorialStarted = StorageHelper.ReadBool(TUTORIAL_STARTED_FILENAME);
        _tutorialStepName = StorageHelper.ReadString(TUTORIAL_STEPNAME_FILENAME);

        _totalMoneySpendInUSCent = StorageHelper.ReadInt(TOTAL_MONEY_SPEND_FILENAME);
        _totalTimeInGame = StorageHelper.ReadDouble(TOTAL_TIME_IN_GAME_FILENAME);
        _totalIAPAmountBought = StorageHelper.ReadInt(TOTAL_IAP_COUNT_BOUGHT_FILENAME);

        // The patch is installed only around this one read and cleared right after, so other reads
        // see the stored XML unchanged. It rewrites a Class attribute of "HEROIC" to
        // "HEROIC_DAILY" before the mission is deserialized, so such records load as the
        // HEROIC_DAILY class.
        StorageManagerCached.xmlStringPatch = (xmlString) => {return xmlString.Replace("Class=\"HEROIC\"", "Class=\"HEROIC_DAILY\"");};
        _lastPlayedMission = StorageHelper.ReadXml<MissionData>(LAST_PLAYED_MISSION_FILENAME, null);
        StorageManagerCached.xmlStringPatch = null;

        // These derived strings are read from their own keys rather than recomputed from the
        // mission loaded above.
        _lastPlayedMissionType = StorageHelper.ReadString(LAST_PLAYED_MISSION_TYPE_FILENAME);
        _lastPlayedMissionTier = StorageHelper.ReadString(LAST_PLAYED_MISSION_TIER_FILENAME);
        _lastPlayedMissionCounter = StorageHelper.ReadString(LAST_PLAYED_MISSION_COUNTER_FILENAME);

        _lastPlayedHeroicMission = StorageHelper.ReadString(LAST_PLAYED_HEROIC_MISSION_FILENAME);
        _lastPlayedHeroicEvent = StorageHelper.ReadString(LAST_PLAYED_HEROIC_EVENT_FILENAME);
        _lastRegionNumberInProgress = StorageHelper.ReadInt(LAST_REGION_NUMBER_IN_PROGRESS_FILENAME);
        _lastRegionNumberInProgressForLadder = StorageHelper.ReadInt(LAST_REGION_NUMBER_IN_PROGRESS_FOR_LADDER_FILENAME);

        _sessionNumber = StorageHelper.ReadInt(SESSION_NUMBER);

        _lastPlayedVIPEvent = StorageHelper.ReadString(LAST_PLAYED_VIP_EVENT_FILENAME, string.Empty);
        _lastPlayedVIPEventType = StorageHelper.ReadString(LAST_PLAYED_VIP_EVENT_TYPE_FILENAME, string.Empty);
        _isOnboardingEventCompleted = StorageHelper.ReadBool(ONBOARDING_EVENT_COMPLETED_FILENAME);
        _maxPlayerAwardInPreviousVIPEvent = StorageHelper.ReadInt(MAX_PLAYER_AWARD_IN_PREVIOUS_VIP_EVENT_FILENAME, -1);
        // With nothing stored this falls back to -1, replacing the field's initial value of 1.
        _maxPlayerLevelInPreviousVIPEvent = StorageHelper.ReadInt(MAX_PLAYER_LEVEL_IN_PREVIOUS_VIP_EVENT_FILENAME, -1);
        _maxPlayerAward = StorageHelper.ReadInt(MAX_PLAYER_AWARD_FILENAME, -1);
        _previousPlayerAward = StorageHelper.ReadInt(PREVIOUS_PLAYER_AWARD_FILENAME, -1);
        _currentPlayerAward = StorageHelper.ReadInt(CURRENT_PLAYER_AWARD_FILENAME, -1);
        // The empty dictionaries from the field initializers are passed as fallbacks for when
        // nothing is stored under these keys.
        _totalNumberStartedVIPEvents = StorageHelper.ReadXml<XmlDictionary<string, int>>(TOTAL_NUMBER_STARTED_VIP_EVENTS_FILENAME, _totalNumberStartedVIPEvents);
        _totalNumberCompletedVIPEvents = StorageHelper.ReadXml<XmlDictionary<string, int>>(TOTAL_NUMBER_COMPLETED_VIP_EVENTS_FILENAME, _totalNumberCompletedVIPEvents);
        _totalNumberStartedConsequentVIPEvents = StorageHelper.ReadInt(TOTAL_NUMBER_STARTED_CONSEQUENT_VIP_EVENTS_FILENAME, 0);
        _totalNumberCompletedConsequentVIPEvents = StorageHelper.ReadInt(TOTAL_NUMBER_COMPLETED_CONSEQUENT_VIP_EVENTS_FILENAME, 0);

        // Session-only state: these fields have no storage key and start blank in every instance;
        // _gameLoadingTime becomes null, overriding its 0f initializer.
        _lastSpendEnergy = 0;
        _pushContent = string.Empty;
        _pushText = string.Empty;
        _originNavigation = string.Empty;
        _destinationNavigation = string.Empty;
        _gameLoadingTime = null;
    }

	/// <summary>
	/// Clears fields in memory only and writes nothing to storage, so persisted values stay until
	/// their setters run again. The session number, IAP count, _sessionStarted and
	/// _currentCVAOfferPlacement are left as they are.
	/// </summary>
	void Reset()
	{
		_totalMoneySpendInUSCent = 0;
		_totalTimeInGame = 0f;
		_lastSpendEnergy = 0;
		_isTutorialStarted = false;

		_pushContent = string.Empty;
		_pushText = string.Empty;
		_originNavigation = string.Empty;
		_destinationNavigation = string.Empty;
		_tutorialStepName = string.Empty;

		_lastPlayedMission = null;
		_lastPlayedMissionType = string.Empty;
		_lastPlayedMissionTier = string.Empty;
		_lastPlayedMissionCounter = string.Empty;
	    _lastPlayedHeroicMission = string.Empty;
	    _lastPlayedHeroicEvent = string.Empty;
		_lastRegionNumberInProgress = 0;
        _lastRegionNumberInProgressForLadder = 0;

        _lastPlayedVIPEvent = string.Empty;
        _lastPlayedVIPEventType = string.Empty;

		_gameLoadingTime = null;
        _isOnboardingEventCompleted = false;

        _maxPlayerAwardInPreviousVIPEvent = -1;
        _maxPlayerLevelInPreviousVIPEvent = -1;
        _maxPlayerAward = -1;
        _previousPlayerAward = -1;
        _currentPlayerAward = -1;
        // Clear keeps the same dictionary instances, which the Add methods then fill and write
        // again.
        _totalNumberStartedVIPEvents.Clear();
        _totalNumberCompletedVIPEvents.Clear();
        _totalNumberStartedConsequentVIPEvents = 0;
        _totalNumberCompletedConsequentVIPEvents = 0;
	}
	
	/// <summary>
	/// Saves only the play time: the stored base plus this run's real time. Because
	/// _totalTimeInGame is not updated here, repeated calls in one run overwrite the key with a
	/// growing total instead of counting time twice.
	/// </summary>
	public static void Save()
	{
        StorageManagerCached.WriteCached(TOTAL_TIME_IN_GAME_FILENAME, TotalTimeInGame);
    }
}
