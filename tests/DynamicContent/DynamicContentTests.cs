using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DynamicContent;
using UnityEngine;
using Xunit;
using Zenmetor.AssetBundles;
using Zenmetor.AsyncOperations;
using Zenmetor.DownloadableFiles;
using Zenmetor.DynamicContentPipeline;
using Zenmetor.UnityBuildSystem;

// Boot's content update (DynamicContentManager.Update, as DCPUpdateAction starts it) and the pack jobs, against the
// content server serving a copy of Assets/Content, run by the engine's frame loop.
public class DynamicContentTests : IDisposable
{
    const string BaseUrl = "http://content.example/live";
    const string Packs = "http://content.example/live/android/packs/v1/";
    static readonly string[] Configs = { "VIPEventTiers.xml" };

    readonly ContentServer _server;
    readonly Application.LogCallback _onLog;
    string _lastException;
    ForcedUpdateStatus? _forcedUpdateStatus;
    string _forcedUpdateUrl;

    public DynamicContentTests()
    {
        _onLog = (text, stackTrace, type) => { if (type == LogType.Exception) _lastException = stackTrace; };
        Application.logMessageReceived += _onLog;
        _server = new ContentServer();
        // A new install (its save loaded, as Boot loads it before the update, whose analytics events read it).
        TestProcess.Install("dlc");
        ContentLayout.host = _server.Url;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= _onLog;
        _server.Dispose();
    }

    [Fact]
    public void ObsoleteVersionAsksForTheUpdateAndStops()
    {
        _server.Write("live/android/ForcedUpdate.xml", "<forced_update><obsolete_version version=\"" + BuildInfo.buildTag + "\" /><update_url url=\"market://details?id=x\" /></forced_update>");

        KeyValuePair<SharedPackState?, Exception> finish = Update();

        Assert.Equal(ForcedUpdateStatus.Obsolete, _forcedUpdateStatus);
        Assert.Equal("market://details?id=x", _forcedUpdateUrl);
        Assert.Null(finish.Key);
        Assert.Equal("ForcedUpdate Stop", finish.Value.Message);
    }

    [Fact]
    public void FirstRunDownloadsTheTableConfigsAndIndexPackSecondRunDownloadsNothing()
    {
        KeyValuePair<SharedPackState?, Exception> first = Update();

        Assert.Null(first.Value);
        Assert.Equal(SharedPackState.Loaded, first.Key);
        Assert.Equal(ForcedUpdateStatus.UptoDate, _forcedUpdateStatus);
        Assert.True(DynamicContentManager.hasDownloadBeenStarted);
        string variant = DynamicContentManager.abTestingResult[Zenmetor.DecisionTable.Solver.TRANSITION_HISTORY_KEY];
        Assert.Contains(variant, new[] { "A", "A>B" });
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "ABTesting-" + BuildInfo.buildTag + ".xml.tag")));
        string config = Path.Combine(Application.temporaryCachePath, BuildInfo.buildTag + "_VIPEventTiers.xml");
        Assert.Equal(_server.Read("live/android/1.0.0/configs/" + (variant == "A" ? "A" : "B") + "/VIPEventTiers.xml"), File.ReadAllText(config));
        Assert.True(AssetBundles.Contains("Assets/Configs/XML/DLCEntities.xml"));
        Assert.Equal("index pack 1", ResourcesManager.Load<TextAsset>("Assets/Configs/XML/PackInfo.txt").text);
        Assert.True(_server.Requests.Contains("GET /live/android/packs/v1/index_1_data.unity3d"), string.Join("\n", _server.Requests));

        _server.ClearRequests();
        AssetBundles.UnloadAll(true);
        DependencyRegistration.ClearPackCache();
        KeyValuePair<SharedPackState?, Exception> second = Update();

        Assert.Equal(SharedPackState.Loaded, second.Key);
        Assert.False(DynamicContentManager.hasDownloadBeenStarted);
        // Only the forced-update file, which has no tag (the first run's background check may fetch it too).
        List<string> downloads = _server.Requests.FindAll(r => r.StartsWith("GET "));
        Assert.Contains("GET /live/android/ForcedUpdate.xml", downloads);
        Assert.All(downloads, r => Assert.Equal("GET /live/android/ForcedUpdate.xml", r));
        Assert.True(AssetBundles.Contains("Assets/Configs/XML/DLCEntities.xml"));
    }

    [Fact]
    public void ServerDownFallsBackToTheBuiltInTableAndPack()
    {
        _server.Dispose();
        ContentLayout.host = "http://127.0.0.1:" + _server.Port;

        KeyValuePair<SharedPackState?, Exception> finish = Update();

        Assert.Null(finish.Value);
        Assert.Equal(SharedPackState.Loaded, finish.Key);
        Assert.Equal("Builtin", DynamicContentManager.abTestingResult[Zenmetor.DecisionTable.Solver.TRANSITION_HISTORY_KEY]);
        Assert.Equal("index pack 0, built in", ResourcesManager.Load<TextAsset>("Assets/Configs/XML/PackInfo.txt").text);
    }

    [Fact]
    public void EntityGivesItsPacksAndTheirUrls()
    {
        Update();

        Assert.Equal(new[] { Packs + "region2", Packs + "region1" }, AssetBundlePacksProvider.GetAllUrlsForEntity("mission_2_1"));
        Assert.Equal(3, AssetBundlePacksProvider.GetAllPackUrls().Count);
    }

    [Fact]
    public void PackListIsCheckedDownloadedDecompressedAndLoaded()
    {
        Update();
        IList<string> urls = new[] { Packs + "region1" };
        ISharedPackHandler handler = DependencyRegistration.sharedPackHandlerFactory(urls[0]);
        ISharedPackCheck check = handler.Check();
        RunUntil(() => check.isFinished);
        Assert.Equal(SharedPackState.AvailableOnline, check.result.state);

        IPackListHandlerLoadFromCacheOrDownload load = DependencyRegistration.packListHandlerFactory(urls).LoadFromCacheOrDownload();
        RunUntil(() => load.isFinished);

        Assert.Null(load.exception);
        Assert.Equal(DLCError.None, DLCErrorDetector.Detect(load));
        Assert.Equal(SharedPackState.Loaded, handler.currentState);
        Assert.Equal("region 1", ResourcesManager.Load<TextAsset>("Assets/Configs/XML/Regions/Region1.txt").text);
        Assert.True(Caching.IsVersionCached("file://" + Path.Combine(Application.temporaryCachePath, "AssetBundles", "region1_data.unity3d"), 0));
    }

    [Fact]
    public void ReadyPacksAreLoadedAtBoot()
    {
        Update();
        IPackListHandlerLoadFromCacheOrDownload load = DependencyRegistration.packListHandlerFactory(new[] { Packs + "region1" }).LoadFromCacheOrDownload();
        RunUntil(() => load.isFinished);
        AssetBundles.UnloadAll(true);
        DependencyRegistration.ClearPackCache();
        Update();
        Assert.False(AssetBundles.Contains("Assets/Configs/XML/Regions/Region1.txt"));

        bool loaded = false;
        new LoadAllReadyPacks(AssetBundlePacksProvider.GetAllPackUrls(), DependencyRegistration.sharedPackHandlerFactory, DependencyRegistration.packListHandlerFactory, operation => loaded = operation.exception == null);
        RunUntil(() => loaded);

        Assert.True(AssetBundles.Contains("Assets/Configs/XML/Regions/Region1.txt"));
        Assert.False(AssetBundles.Contains("Assets/Configs/XML/Regions/Region2.txt"));
    }

    [Fact]
    public void PacksNoLongerListedAreDeletedAtTheNextStart()
    {
        Update();
        IPackListHandlerLoadFromCacheOrDownload load = DependencyRegistration.packListHandlerFactory(new[] { Packs + "region2" }).LoadFromCacheOrDownload();
        RunUntil(() => load.isFinished);
        string bundles = Path.Combine(Application.temporaryCachePath, "AssetBundles");
        Assert.True(File.Exists(Path.Combine(bundles, "region2_data.unity3d")));

        _server.Write("live/android/1.0.0/ABTesting.xml", _server.Read("live/android/1.0.0/ABTesting.xml").Replace("<Entry Key=\"region2Urls\" Value=\"v1/region2\" />", ""));
        AssetBundles.UnloadAll(true);
        DependencyRegistration.ClearPackCache();
        Update();
        new CleanableLocalRepository(bundles, path => new LocalRepository(path, DependencyRegistration.coroutineStarter));

        Assert.False(File.Exists(Path.Combine(bundles, "region2.unity3d")));
        Assert.False(File.Exists(Path.Combine(bundles, "region2_data.unity3d")));
        Assert.True(File.Exists(Path.Combine(bundles, "index_1_data.unity3d")));
    }

    // The second region's pack is not on the device: its map offers the download, which RegionDownloadPopup runs; the
    // pack is loaded and the region is ready.
    [Fact]
    public void TheSecondRegionsPackIsDownloadedThroughItsWindowAndLoaded()
    {
        GameHost.NewPlayer();
        ContentLayout.host = _server.Url;
        Update();
        Application.LoadLevel("maps");
        Assert.True(GameHost.Until(() => MainSingleton.NUI.screen is HomeScreen, 300));
        GameHost.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(GameHost.Until(() => MainSingleton.NUI.screen is MissionsScreen, 60));
        MissionsScreen map = (MissionsScreen)MainSingleton.NUI.screen;
        GameHost.Tap(map, "Up/RegionPanel/Switch/NextButton");
        Transform preload = map.transform.Find("Right/InfoPanel/Locked/PreloadButton");
        Assert.True(preload.gameObject.activeInHierarchy);

        GameHost.Tap(preload.gameObject);
        Assert.True(RegionDownloadPopup.IsOpened());
        RunUntil(() => !RegionDownloadPopup.IsOpened());

        Assert.Contains("GET /live/android/packs/v1/region2_data.unity3d", string.Join("\n", _server.Requests));
        Assert.Equal("region 2", ResourcesManager.Load<TextAsset>("Assets/Configs/XML/Regions/Region2.txt").text);
        Assert.True(Singleton<RegionsHelper>.Instance.GetRegionByIndex(1).ArePacksForRegionReadyOrLoaded());
        Assert.False(preload.gameObject.activeInHierarchy);
    }

    // A second region's weapon owned and equipped while its pack is not on the device: the missions screen opens
    // ContentOwnedDownloadPopup, whose download loads the pack; the weapon stays equipped.
    [Fact]
    public void TheEquippedWeaponsPackIsDownloadedThroughItsWindowFromTheMissionsScreen()
    {
        GameHost.NewPlayer();
        ContentLayout.host = _server.Url;
        Update();
        WeaponShopItem kar98k = (WeaponShopItem)MainSingleton.ShopData.ShopConfig.FindItemById("kar98k");
        kar98k.Give();
        kar98k.Equip();
        Application.LoadLevel("maps");
        Assert.True(GameHost.Until(() => MainSingleton.NUI.screen is HomeScreen, 300));

        GameHost.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(GameHost.Until(() => NUIWindow.IsOpened<ContentOwnedDownloadPopup>(), 60));
        RunUntil(() => !NUIWindow.IsOpened<ContentOwnedDownloadPopup>());

        Assert.Contains("GET /live/android/packs/v1/region2_data.unity3d", string.Join("\n", _server.Requests));
        Assert.Equal("region 2", ResourcesManager.Load<TextAsset>("Assets/Configs/XML/Regions/Region2.txt").text);
        Assert.Equal("kar98k", MainSingleton.PlayerData.GetWeaponDataForType(WeaponType.RIFLE).Id);
    }

    // The time offer's kar98k (a second region's weapon, its pack not on the device) starts the pack's download and is
    // closed at once: the VIP event's start then shows its prize's download and loads the pack.
    [Fact]
    public void AWeaponImageClosedDuringItsDownloadLeavesTheDownloadToTheNextImage()
    {
        GameHost.NewPlayer();
        ContentLayout.host = _server.Url;
        Update();
        Application.LoadLevel("maps");
        Assert.True(GameHost.Until(() => NUIWindow.IsOpened<TimeOffersPopup>(), 300));
        while (NUIWindow.IsOpened<TimeOffersPopup>())
            GameHost.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<TimeOffersPopup>(), "CloseButton");
        Assert.True(GameHost.Until(() => NUIWindow.IsOpened<VIPEventLaunchPopup>(), 300));
        Transform loading = MainSingleton.NUI.windowManager.FindActiveWindowOfType<VIPEventLaunchPopup>().transform.Find("All/Weapon/ShopItemImage/Loading");
        Assert.True(GameHost.Until(() => loading.gameObject.activeSelf, 10));
        RunUntil(() => !loading.gameObject.activeSelf);

        Assert.True(WeaponManager.Instance.GetWeaponById("kar98k").ArePacksReady());
    }

    [Fact]
    public void BackgroundCheckEveryThirtySecondsSeesAnObsoleteVersion()
    {
        Update();
        RunUntil(() => DynamicContentManager.currentCheck.lastCheckResult != null && DynamicContentManager.currentCheck.lastCheckResult.indexPackCheckResult != null);
        Assert.False(DynamicContentManager.NeedRebootAfterGameplay());

        _server.Write("live/android/ForcedUpdate.xml", "<forced_update><obsolete_version version=\"" + BuildInfo.buildTag + "\" /></forced_update>");
        float start = Time.realtimeSinceStartup;
        RunUntil(() => DynamicContentManager.NeedRebootAfterGameplay());

        Assert.True(Time.realtimeSinceStartup - start >= 29f);
        Assert.False(DynamicContentManager.ArePacksChanged());
    }

    // Starts the update as DCPUpdateAction does, its forced-update handler answering as the player would (go on unless
    // obsolete), and runs frames until it finishes.
    KeyValuePair<SharedPackState?, Exception> Update()
    {
        bool done = false;
        KeyValuePair<SharedPackState?, Exception> finish = default(KeyValuePair<SharedPackState?, Exception>);
        DynamicContentManager.Update(BaseUrl, BuildInfo.buildTag, Configs,
            (url, status, fileStatus, callback) => new ForcedUpdateHandler(url, status, fileStatus, HandleForcedUpdate, callback),
            (state, exception) =>
            {
                finish = new KeyValuePair<SharedPackState?, Exception>(state, exception);
                done = true;
            });
        RunUntil(() => done);
        return finish;
    }

    void HandleForcedUpdate(string url, ForcedUpdateStatus? status, FileStatus? fileStatus, Action<bool> callback)
    {
        _forcedUpdateStatus = status;
        _forcedUpdateUrl = url;
        callback(status != ForcedUpdateStatus.Obsolete);
    }

    void RunUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out; last exception logged: " + _lastException);
            Engine.Frame();
            Thread.Sleep(1);
        }
    }
}
