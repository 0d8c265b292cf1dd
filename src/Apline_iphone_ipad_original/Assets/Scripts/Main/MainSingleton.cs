/*
 * Acts as a central hub that lazily creates and caches game managers behind static properties, as
 * plain objects or as child GameObjects under this one, and forwards a few others to their own
 * singletons. Initialize records a real-time baseline, applies an optional localization debug mode
 * and starts recurring coroutines for late setup, periodic storage flushing and gift delivery.
 * Update measures unscaled frame time and ticks the upgrade, server-timer and energy managers only
 * outside started gameplay. Saved data is flushed on pause, on quit, after a gift is credited and
 * every few seconds while no level exists.
 */
using System.Collections;
using DynamicContent;
using UnityEngine;


public class MainSingleton : SingletonSpawningMonoBehaviour<MainSingleton>
{
    ShopData _shopData = null;
    UpgradeManager _upgradeManager = null;
    EnergyManager _energyManager = null;
    TimeOffersManager _timeOffersManager = null;
    PacksLoader _packsLoader = null;
    LevelProgression _levelProgression = null;
    SoundManager _soundManager = null;
    TutorialRoot _tutorialRoot = null;
    ProjectileFactory _projectileFactory = null;
    ServerTimersManager _serverTimersManager = null;
    SeasonalContentManager _seasonalContentManager = null;
    PlayerData _playerData = null;
    VIPEventsService _vipEventsService = null;
    UpgradeCompleteNotifier _upgradeCompleteNotifier = null;
    UsersSegmentation _usersSegmentation = null;
    UserSegmentationPersistentOverrides _userSegmentationPersistentOverrides = null;

    float _realtimeAtLastFrame;
    float _dt;

    /// <summary>
    /// Builds the manager with its parameterless constructor on first call and writes it back
    /// through the ref, so the field on Instance holds it and later calls return the same object.
    /// </summary>
    private static T GetInstance<T>(ref T manager) where T : new()
    {
        if(manager == null)
            manager = new T();
        return manager;
    }

    private static T GetComponent<T>(ref T manager) where T : MonoBehaviour
    {
        if (manager == null)
        {
            manager = Instance.gameObject.AddComponent<T>();
        }
        return manager;
    }

    /// <summary>
    /// Creates a new GameObject named after the type, adds the component and parents it under this
    /// singleton's transform, so it sits in the singleton's hierarchy.
    /// </summary>
    private static T GetChildComponent<T>(ref T manager) where T : MonoBehaviour
    {
        if (manager == null)
        {
            manager = new GameObject(typeof(T).Name).AddComponent<T>();
            manager.transform.parent = Instance.transform;
        }
        return manager;
    }

    /// <summary>
    /// Only constructs here; EnergyManager and TimeOffersManager are initialized later in LateInit.
    /// </summary>
    public static EnergyManager EnergyManager { get { return GetInstance(ref Instance._energyManager); } }
    public static  TimeOffersManager TimeOffersManager { get { return GetInstance(ref Instance._timeOffersManager); } }
    public static PacksLoader PacksLoader { get { return GetInstance(ref Instance._packsLoader); } }
    public static PlayerData PlayerData { get { return GetInstance(ref Instance._playerData); } } 
    public static LevelProgression LevelProgression { get { return GetInstance(ref Instance._levelProgression); } }
    public static ServerTimersManager ServerTimers { get { return GetInstance(ref Instance._serverTimersManager); } }
    public static SeasonalContentManager SeasonalContentManager { get { return GetInstance(ref Instance._seasonalContentManager); } }
    public static ProjectileFactory ProjectileFactory { get { return GetChildComponent(ref Instance._projectileFactory); } }
    /// <summary>
    /// NUI and SoundManager are forwarded to their own owners on each access and never cached in
    /// this class.
    /// </summary>
    public static NUI NUI { get { return NUIRoot.NUI; } }

    public static SoundManager SoundManager { get { return SoundManager.Instance; } }

    public static ShopData ShopData
    {
        get
        {
            if (Instance._shopData == null)
            {
                Instance._shopData = new ShopData();
            }
            return Instance._shopData;
        }
    }

    public static UpgradeManager UpgradeManager
    {
        get
        {
            if (Instance._upgradeManager == null)
            {
                Instance._upgradeManager = new UpgradeManager();
                // Init runs exactly once, right after construction and before the first caller
                // receives the manager.
                Instance._upgradeManager.Init();
            }
            return Instance._upgradeManager;
        }
    }

	/// <summary>
	/// Does nothing if no instance exists; disabling the component stops Update, and CheckGift's
	/// loop ends at its next enabled check.
	/// </summary>
	public static void Restart () 
	{
		if (Exists) 
		{
			Instance.enabled = false;
			TutorialRoot.Restart();
		}
	}

    public static TutorialRoot TutorialRoot
    {
        get { return Instance._tutorialRoot; }
        set { Instance._tutorialRoot = value; }
    }

    public static bool IsTutorialCompleted
    {
        // Completion is inferred only from whether a tutorial root is currently assigned.
        get { return Instance._tutorialRoot == null; }
        set
        {
        }
    }

    public static VIPEventsService VIPEventsService
    {
        get
        {
            // The null check makes both event subscriptions below happen once, so hard-currency
            // spending is counted into VIP events exactly once per spend.
            if (Instance._vipEventsService == null)
            {                
                Instance._vipEventsService = new VIPEventsService(new VIPEventsUIView());                
                PlayerData.HardCurrencySpended += Instance._vipEventsService.AddSpended;
                Instance._vipEventsService.SubscribeOnAllVIPEvents(
                    GameAnalytics.VIPEventStarted,
                    GameAnalytics.VIPEventCompleted);
            }
            return Instance._vipEventsService;
        }
    }

    public static UsersSegmentation UsersSegmentation 
    {
        get
        {
            if (Instance._usersSegmentation == null)
            {
                // Segment definitions come from the configuration items loaded on first access.
                Instance._usersSegmentation =
                    new UsersSegmentation(
                        new UserSegmentsFactory(
                            UsersSegmentationConf.LoadInstance().items));                
            }
            return Instance._usersSegmentation;
        }
    }

    public static UserSegmentationPersistentOverrides UserSegmentationPersistentOverrides 
    {
        get
        {
            if (Instance._userSegmentationPersistentOverrides == null)
            {                
                Instance._userSegmentationPersistentOverrides = new UserSegmentationPersistentOverrides();
            }
            return Instance._userSegmentationPersistentOverrides;
        }
    }

    /// <summary>
    /// Unscaled seconds between the last two Update calls, or 0 when no instance exists; e.g.
    /// realtime 10.50 then 10.52 gives 0.02.
    /// </summary>
    public static float RealTimeDelta
    {
        get { return Exists ? Instance._dt : 0f; }
    }

    protected override void Initialize()
    {
        // Seeds the baseline so the first Update's delta is measured from initialization, not from
        // application start.
        _realtimeAtLastFrame = Time.realtimeSinceStartup;
        _dt = 0;

        ComponentsSingleton.Instance.InitAssetMapping(Zenmetor.Localization.Strings.Locale);

        CheckForDebugDecorator();

		TimeManager.Reset();

        StartCoroutine(LateInit());
        StartCoroutine(FlushStorageManager());
        StartCoroutine(ZenmetorOnHandler.GiftUpdate());
        StartCoroutine (CheckGift ());

        _upgradeCompleteNotifier = new UpgradeCompleteNotifier();
        StartCoroutine(_upgradeCompleteNotifier.StartPending());
        // Paired with the removal in OnDestroy so a destroyed instance is not called back.
        Zenmetor.Platform.Events.onReceivedMemoryWarning += MemoryWarningNotification;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Zenmetor.Platform.Events.onReceivedMemoryWarning -= MemoryWarningNotification;
    }

    public void MemoryWarningNotification()
    {
        if (RenderManager.Exists)
        {
        }

        // Any memory warning ends in an asset unload pass.
        GC();
    }

    void CheckForDebugDecorator()
    {
        // When this file exists in persistent storage, untranslated ids yield null and the
        // decorator turns them into a marker containing id and context, while every resolved
        // string is replaced with "###".
        string path = System.IO.Path.Combine(Application.persistentDataPath, "localization_decorate_strings.txt");
        if (System.IO.File.Exists (path))
        {
            Zenmetor.Localization.Strings.Manager.UntranslatedStringHandler = (context, id) => null;
            Zenmetor.Localization.Strings.Manager.StringDecorator = (context, id, s) => s == null ? "#^" + id + "^" + context + "^#" : "###";
        }
    }

    public static void GC()
    {
        Instance.StartGC(null);
    }

    public static void GC(System.Action onGCCompleted)
    {
        Instance.StartGC(onGCCompleted);
    }

    void StartGC(System.Action onGCCompleted)
    {
        StartCoroutine(ProcessGarbageCollection(onGCCompleted));
    }

    IEnumerator ProcessGarbageCollection(System.Action onGCCompleted)
    {
        // Waits for the asynchronous unload to finish before invoking the optional callback.
        yield return Resources.UnloadUnusedAssets();

        if (onGCCompleted != null)
        {
            onGCCompleted();
        }
    }

    void Update()
    {
        float realtimeNow = Time.realtimeSinceStartup;
        _dt = realtimeNow - _realtimeAtLastFrame;
        _realtimeAtLastFrame = realtimeNow;

        // The three managers are ticked when there is no level or its gameplay has not started, so
        // they pause during play.
        if (!LevelRoot.Exists || !LevelRoot.IsGameplayStarted)
        {
            UpgradeManager.Update(false);
            ServerTimers.Handle_Update();
            EnergyManager.Handle_Update();
        }

        if (Core.AndroidHelpers.AndroidUtils.Instance != null)
        {
            Core.AndroidHelpers.AndroidUtils.Instance.HandleUpdates();
        }
    }

    IEnumerator FlushStorageManager()
    {
        for (; ; )
        {
            // Every 5 seconds, deferred to the end of a frame, statistics are saved and storage is
            // flushed only if dirty, and only while no level exists.
            yield return new WaitForSeconds(5.0f);
            yield return new WaitForEndOfFrame();
            if (!LevelRoot.Exists)
            {
                GameStatisticAnalytics.Save();

                if (StorageManagerCached.Dirty)
                {
                    StorageManagerCached.Flush();
                }
            }
        }
    }

    IEnumerator CheckGift()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(7);

            // Conditions are rechecked after the wait because the component may have been disabled
            // or gameplay started meanwhile.
            if ((enabled && !Loading.Exists && !LevelRoot.IsGameplayStarted) && PlayerData.HCGift > 0)
            {
                var giftedCash = PlayerData.HCGift;
                PlayerData.AddHardCurrency(giftedCash, PlayerData.HCSource.Gift, "GIFT", "GIFT", false);
                // Clearing the gift and flushing right away persists the credited currency and the
                // zeroed gift together before the popup shows.
                PlayerData.HCGift = 0;
                StorageManagerCached.Flush();
                NUI.ShowCurrencyDeliveredPopup(giftedCash, Utils.HardCurrencyName());
            }
        }
    }

    IEnumerator LateInit()
    {
        // Delays this setup until after the first fixed update rather than running it inside
        // Initialize.
        yield return new WaitForFixedUpdate();

        if (NormandyQualityRenderSettings.ShowFlurryAds)
        ComponentsSingleton.Instance.InitVideoAds((uint)PlayerHelper.Config.VideoAdsRewardAmount);

        if (PlayerHelper.Config.TurnOnMoPub)
            MoPubHelper.Init();

        EnergyManager.Init();
        TimeOffersManager.Init();
        TrialPayManager.SynchronizePoints();

        LocalNotificationsManager.Instance.Run(new LocalNotificationsMessageMaker());
    }

    void OnApplicationPause(bool pause)
    {
        // Saving and flushing on pause happens on every platform; the Android helper below is
        // optional.
        if (pause)
        {
            GameStatisticAnalytics.Save();
            StorageManagerCached.Flush();
        }

        if (Core.AndroidHelpers.AndroidUtils.Instance == null)
            return;

        if (pause)
        {
            Core.AndroidHelpers.AndroidUtils.Instance.HandlePause();
        }
        else
        {
            Core.AndroidHelpers.AndroidUtils.Instance.HandleResume();
        }
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        // Flushes after the base quit handling so pending storage changes are written before exit.
        StorageManagerCached.Flush();
    }
}
