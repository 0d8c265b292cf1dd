/*
 * Drives game startup. Awake stamps the boot start and initialises quality settings, analytics and
 * Android helpers. Start, a coroutine, halts behind a popup if the device is unsupported or short
 * of storage. Otherwise it starts the substances scene loading in parallel, plays the intro, opens
 * the boot window, tears down previous-session singletons and runs DCPUpdate. The content update's
 * success callback Done starts StartGameplay, which rebuilds the persistent roots, loads cached
 * asset bundles, waits for the substances scene and opens the tutorial or the map. Most static
 * float fields first hold a start time in seconds and are then overwritten with the elapsed
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AJavaTools;
using DynamicContent;
using Zenmetor.AssetBundles;
using UnityEngine;
using MoviePlayer;

public class Boot : MonoBehaviour
{
	private const string INTRO_MOVIE_FILENAME = "movies/Intro.3gp";

	public static float StartBootLoadTime;

	public static float DCPBootLoadTime;

	public static float ComponentsBootLoadTime;

	public static float GameplayBootInitTime;

	public static float SubstanceLoadTime;

	public static float AssetBundlesLoadTime;

	private string _gameLaunchStatus;

	private float _gameLaunchTimer;

	/// <summary>
	/// Set in Awake to TickCount/1000 and replaced in StartGameplay by the difference. A start at
	/// 5000 ms and an end at 12000 ms give 7.0 seconds.
	/// </summary>
	public static float FullBootLoadTime = 0f;

	public static float BootLoadLevelPart1;

	public static float BootLoadLevelPart2;

	public static float BootLoadLevelPart3;

	public static float BootLoadLevelPart4;

	public static float BootLoadLevelPart5;

	public static float BootLoadLevelPart6;

	private Coroutine _substanceLoading;

	/// <summary>
	/// Static, so it survives the boot scene reload done by Restart, and the intro plays at most
	/// once per process.
	/// </summary>
	private static bool _skipIntro = false;

	/// <summary>
	/// Cleared when cache loading begins and set by the LoadAllReadyPacks callback. LoadFirstScene
	/// hands its negation to Loading.LoadScene.
	/// </summary>
	public static bool _cachedPacksLoaded = false;

	private void Awake()
	{
		FullBootLoadTime = (float)Environment.TickCount / 1000f;
		NormandyQualityRenderSettings.SetupQualityCategoryForCurrentDevice();
		KontagentAnalytics.Init();
		ZenmetorAnalytics.Init();
		AndroidUtils.Init();
	}

	public static void ShowDeviceNotSupportedPopup()
	{
		InfoPopup infoPopup = InfoPopup.Open();
		infoPopup.Init(DCPUpdateAction.MessageDeviceNotSupportedTitle, DCPUpdateAction.MessageDeviceNotSupportedText);
		infoPopup.closeButtonEnabled = false;
		infoPopup.closeOnTapOutsideOfWindow = false;
	}

	private void NotEnoughMemoryPopup()
	{
		InfoPopup infoPopup = InfoPopup.Open();
		infoPopup.Init(DCPUpdateAction.MessageTitle, DCPUpdateAction.MessageDiskOutOfFreeSpace);
		infoPopup.closeButtonEnabled = false;
	}

	/// <summary>
	/// The callback clears waitMovie once the movie completes, and the loop polls it every frame.
	/// The measured time stays local.
	/// </summary>
	private IEnumerator PlayIntroMovie()
	{
		float playingIntroMovieTime = (float)Environment.TickCount;
		yield return null;
		if (!_skipIntro)
		{
			_skipIntro = true;
			bool waitMovie = true;
			MoviePlayer.MoviePlayer.PlayMovie("movies/Intro.3gp", true, delegate
			{
				waitMovie = false;
			});
			while (waitMovie)
			{
				yield return null;
			}
		}
		playingIntroMovieTime = ((float)Environment.TickCount - playingIntroMovieTime) / 1000f;
	}

	private IEnumerator SubstanceLoading()
	{
		SubstanceLoadTime = (float)Environment.TickCount;
		AsyncOperation asyncSubstanceLoading = Application.LoadLevelAdditiveAsync("SubstancesLoader");
		yield return asyncSubstanceLoading;
		SubstanceLoadTime = ((float)Environment.TickCount - SubstanceLoadTime) / 1000f;
	}

	/// <summary>
	/// When SmartPacksLoad is on, it checks the region packs and waits for that check, then loads
	/// only the non-region packs. When it is off, it loads every pack URL. The LoadAllReadyPacks
	/// object is not kept, so completion is seen only through the callback flag polled below.
	/// </summary>
	private IEnumerator AssetBundlesLoadingFromCache()
	{
		AssetBundlesLoadTime = (float)Environment.TickCount;
		_cachedPacksLoaded = false;
		IList<string> allPackUrls = null;
		if (PacksLoader.SmartPacksLoad)
		{
			IList<string> allPackUrlsForRegions;
			allPackUrls = PacksLoader.GetAllPacksUrlExceptRegions(out allPackUrlsForRegions);
			Zenmetor.AsyncOperations.IAsyncFunc<IProgress, IPackListCheckResult> check = DependencyRegistration.packListHandlerFactory.Invoke(allPackUrlsForRegions).Check(null);
			while (!check.isFinished)
			{
				yield return null;
			}
		}
		else
		{
			allPackUrls = AssetBundlePacksProvider.GetAllPackUrls();
		}
		new LoadAllReadyPacks(allPackUrls, DependencyRegistration.sharedPackHandlerFactory, DependencyRegistration.packListHandlerFactory, delegate
		{
			_cachedPacksLoaded = true;
			PacksLoader.LogInfoOpenDescriptors();
		});
		while (!_cachedPacksLoaded)
		{
			yield return null;
		}
		AssetBundlesLoadTime = ((float)Environment.TickCount - AssetBundlesLoadTime) / 1000f;
	}

	private IEnumerator UnloadUnusedAssets()
	{
		float unloadingAssetsTime = (float)Environment.TickCount;
		yield return Resources.UnloadUnusedAssets();
		unloadingAssetsTime = ((float)Environment.TickCount - unloadingAssetsTime) / 1000f;
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine. The endless yield loops below keep boot
	/// stopped with the popup on screen.
	/// </summary>
	private IEnumerator Start()
	{
		StartBootLoadTime = (float)Environment.TickCount / 1000f;
		if (NormandyQualityRenderSettings.NotSupported())
		{
			ShowDeviceNotSupportedPopup();
			while (true)
			{
				yield return null;
			}
		}
		// 31457280 bytes is 30 × 1024 × 1024, that is 30 MiB.
		if (DeviceInfo.GetFreeSpace("/sdcard/") < 31457280)
		{
			NotEnoughMemoryPopup();
			while (true)
			{
				yield return null;
			}
		}
		BootLoadLevelPart1 = (float)Environment.TickCount / 1000f;
		// Not awaited here. The handle is kept so that StartGameplay can yield on it just before
		// loading the first scene.
		_substanceLoading = StartCoroutine(SubstanceLoading());
		BootLoadLevelPart1 = (float)Environment.TickCount / 1000f - BootLoadLevelPart1;
		BootLoadLevelPart2 = (float)Environment.TickCount / 1000f;
		yield return StartCoroutine(PlayIntroMovie());
		BootLoadLevelPart2 = (float)Environment.TickCount / 1000f - BootLoadLevelPart2;
		yield return new WaitForEndOfFrame();
		if (SingletonSpawningMonoBehaviour<NUIRoot>.Exists)
		{
			SingletonSpawningMonoBehaviour<NUIRoot>.DestroyInstance();
		}
		BootLoadLevelPart3 = (float)Environment.TickCount / 1000f;
		BootWindow.Open();
		yield return new WaitForSeconds(BootWindow.GetFadeInDuration());
		BootLoadLevelPart3 = (float)Environment.TickCount / 1000f - BootLoadLevelPart3;
		BootWindow.SetInfoText(DCPUpdateAction.LabelLoading);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		BootWindow.SetProgress(0.02f);
		BootLoadLevelPart4 = (float)Environment.TickCount / 1000f;
		StorageManagerCached.Reset();
		BootLoadLevelPart4 = (float)Environment.TickCount / 1000f - BootLoadLevelPart4;
		GameStatisticAnalytics.IncreaseSessionNumber();
		BootWindow.SetProgress(0.08f);
		ComponentsBootLoadTime = (float)Environment.TickCount / 1000f;
		SingletonSpawningMonoBehaviour<ComponentsSingleton>.Get();
		ComponentsBootLoadTime = (float)Environment.TickCount / 1000f - ComponentsBootLoadTime;
		BootWindow.SetProgress(0.15f);
		// Singletons left over from a previous session, for example after Restart reloads this
		// scene, are destroyed so the later Get calls build fresh ones. The tutorial is stopped
		// before MainSingleton is destroyed, while it can still be reached.
		SingletonSpawningMonoBehaviour<IAPProcessor>.DestroyInstanceSafely();
		SingletonSpawningMonoBehaviour<ZenmetorOnHandler>.DestroyInstanceSafely();
		SingletonSpawningMonoBehaviour<LocalNotificationsManager>.DestroyInstanceSafely();
		if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
		{
			if (MainSingleton.TutorialRoot != null)
			{
				MainSingleton.TutorialRoot.Stop();
			}
			SingletonSpawningMonoBehaviour<MainSingleton>.DestroyInstance();
		}
		BootWindow.SetProgress(0.25f);
		SingletonSpawningMonoBehaviour<SoundManager>.DestroyInstanceSafely();
		BootLoadLevelPart5 = (float)Environment.TickCount / 1000f;
		// SoundManager is destroyed just above and recreated here, so sound always starts from a
		// new instance.
		SingletonSpawningMonoBehaviour<SoundManager>.Get();
		BootLoadLevelPart5 = (float)Environment.TickCount / 1000f - BootLoadLevelPart5;
		BootLoadLevelPart6 = (float)Environment.TickCount / 1000f;
		BootWindow.SetProgress(0.35f);
		SingletonMonoBehaviour<EffectsRoot>.DestroyInstanceSafely();
		SingletonMonoBehaviour<PlayerWeaponRoot>.DestroyInstanceSafely();
		SingletonMonoBehaviour<PlayerRoot>.DestroyInstanceSafely();
		SingletonMonoBehaviour<CameraRoot>.DestroyInstanceSafely();
		SingletonMonoBehaviour<SuperBullet>.DestroyInstanceSafely();
		SingletonMonoBehaviour<TrailsCacher>.DestroyInstanceSafely();
		DestroySingletons();
		BootLoadLevelPart6 = (float)Environment.TickCount / 1000f - BootLoadLevelPart6;
		BootWindow.SetProgress(0.5f);
		// DCPUpdate returns after its fixed wait whatever the update outcome is. Gameplay itself
		// starts only from the Done callback.
		yield return StartCoroutine(DCPUpdate());
		BootWindow.SetProgress(0.7f);
		StartBootLoadTime = (float)Environment.TickCount / 1000f - StartBootLoadTime;
	}

	/// <summary>
	/// The loop waits up to 20 one-second steps for a download to start. If one starts, it breaks
	/// and then waits the remaining i seconds. If a download starts after 5 steps, i is 15 and 15
	/// more seconds pass, so the total is about 20 seconds either way. If no download starts, i
	/// ends at 0 and no extra wait happens.
	/// </summary>
	private IEnumerator DCPUpdate()
	{
		DCPUpdateAction dcpUpdateAction = new DCPUpdateAction();
		dcpUpdateAction.OnShowFailDialog += Fail;
		dcpUpdateAction.OnSucces += Done;
		dcpUpdateAction.Start();
		DCPBootLoadTime = (float)Environment.TickCount / 1000f;
		int i;
		for (i = 20; i > 0; i--)
		{
			if (DynamicContentManager.hasDownloadBeenStarted)
			{
				BootWindow.SetInfoText(DCPUpdateAction.LabelDownloading);
				break;
			}
			yield return new WaitForSeconds(1f);
		}
		if (i > 0)
		{
			yield return new WaitForSeconds(i * 1f);
		}
		// If the action's state value is still below 3 after that wait, the label switches to the
		// slow-internet text.
		if ((int)dcpUpdateAction.actionState < 3)
		{
			BootWindow.SetInfoText(DCPUpdateAction.LabelSlowInternet);
		}
		yield return null;
	}

	private void DestroySingletons()
	{
		Singleton<AIConfiguration>.DestroyInstance();
		Singleton<MissionsHelper>.DestroyInstance();
		Singleton<WeaponManager>.DestroyInstance();
		Singleton<PlayerHelper>.DestroyInstance();
		Singleton<RegionsHelper>.DestroyInstance();
		Singleton<CVAHelper>.DestroyInstance();
		Singleton<StorylineHelper>.DestroyInstance();
		Singleton<GameStatisticAnalytics>.DestroyInstance();
	}

	private void Done()
	{
		DCPBootLoadTime = (float)Environment.TickCount / 1000f - DCPBootLoadTime;
		RunGame();
	}

	/// <summary>
	/// Records the elapsed update time only and does not start gameplay.
	/// </summary>
	private void Fail(string message)
	{
		DCPBootLoadTime = (float)Environment.TickCount / 1000f - DCPBootLoadTime;
	}

	/// <summary>
	/// Each persistent root is created if absent and kept across scene loads. The camera starts
	/// disabled and SuperBullet hidden.
	/// </summary>
	private IEnumerator StartGameplay()
	{
		BootWindow.SetProgress(0.7f);
		float startGameplayTime = (float)Environment.TickCount;
		GameplayBootInitTime = (float)Environment.TickCount / 1000f;
		if (SingletonSpawningMonoBehaviour<MainSingleton>.Get() != null)
		{
			BootWindow.ReInitLabel();
		}
		BootWindow.SetProgress(0.75f);
		Utils.Helper_InstantiateIfNotPresent<EffectsRoot>();
		if (SingletonMonoBehaviour<EffectsRoot>.Exists)
		{
			SingletonMonoBehaviour<EffectsRoot>.DontDestroyOnLoad();
		}
		Utils.Helper_InstantiateIfNotPresent<PlayerWeaponRoot>();
		if (SingletonMonoBehaviour<PlayerWeaponRoot>.Exists)
		{
			SingletonMonoBehaviour<PlayerWeaponRoot>.DontDestroyOnLoad();
		}
		BootWindow.SetProgress(0.8f);
		Utils.Helper_InstantiateIfNotPresent<PlayerRoot>();
		if (SingletonMonoBehaviour<PlayerRoot>.Exists)
		{
			SingletonMonoBehaviour<PlayerRoot>.DontDestroyOnLoad();
		}
		Utils.Helper_InstantiateIfNotPresent<CameraRoot>();
		if (SingletonMonoBehaviour<CameraRoot>.Exists)
		{
			CameraRoot.UnityCamera.enabled = false;
			SingletonMonoBehaviour<CameraRoot>.DontDestroyOnLoad();
		}
		BootWindow.SetProgress(0.85f);
		Utils.Helper_InstantiateIfNotPresent<SuperBullet>();
		if (SingletonMonoBehaviour<SuperBullet>.Exists)
		{
			SuperBullet.Hide();
			SingletonMonoBehaviour<SuperBullet>.DontDestroyOnLoad();
		}
		Utils.Helper_InstantiateIfNotPresent<TrailsCacher>();
		if (SingletonMonoBehaviour<TrailsCacher>.Exists)
		{
			SingletonMonoBehaviour<TrailsCacher>.DontDestroyOnLoad();
		}
		BootWindow.SetProgress(0.9f);
		SingletonSpawningMonoBehaviour<GlobalFreeList>.Get();
		GameAnalytics.PlayerInfo();
		GameplayBootInitTime = (float)Environment.TickCount / 1000f - GameplayBootInitTime;
		FullBootLoadTime = (float)Environment.TickCount / 1000f - FullBootLoadTime;
		SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.AskForProducts();
		SingletonSpawningMonoBehaviour<IAPProcessor>.Instance.StartProcessing();
		BootWindow.SetProgress(0.95f);
		// Waits for the cached bundles first. On a first run before the tutorial is complete, it
		// also waits for the boot window's fade-out. It then waits for the substances scene
		// started in Start.
		yield return StartCoroutine(AssetBundlesLoadingFromCache());
		yield return new WaitForFixedUpdate();
		if (!TutorialRoot.IsMainCompleted())
		{
			yield return StartCoroutine(BootWindow.WaitFadeOutCoroutine());
		}
		yield return _substanceLoading;
		yield return new WaitForEndOfFrame();
		BootWindow.SetOverlayDepthOrderPriority();
		BootWindow.SetProgress(1f);
		LoadFirstScene();
		if (TutorialRoot.IsMainCompleted())
		{
			BootWindow.WaitLoading();
		}
		startGameplayTime = ((float)Environment.TickCount - startGameplayTime) / 1000f;
		AAds_Wrapper.Instance.QueryRewards();
	}

	private void LoadFirstScene()
	{
		if (!TutorialRoot.IsMainCompleted())
		{
			TutorialRoot.CreateAndStart(LevelBuilderUtility.TUTORIAL_FILE_NAMES[0]);
		}
		else
		{
			MainSingleton.NUI.GetComponent<UIMaterialsUnloader>().ReloadUIAtlases();
			// The predicate given to LoadScene is true while cached packs are not yet flagged as
			// loaded.
			Loading.LoadScene("maps", () => !_cachedPacksLoaded);
		}
	}

	private void RunGame()
	{
		StartCoroutine(StartGameplay());
	}

	/// <summary>
	/// Running cache and download operations are cancelled before the boot scene reloads. The
	/// reloaded Start then destroys the remaining singletons.
	/// </summary>
	public static void Restart()
	{
		MainSingleton.Restart();
		DependencyRegistration.loadFromCacheOrDownloadManager.CancelAllRunningOperations();
		Application.LoadLevel("boot");
	}
}
