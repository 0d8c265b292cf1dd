/*
 * Runs as a self-spawning singleton component. Initialize calls each helper service's Init in
 * turn, quit and resume are passed on to some helpers, and Update polls two of them each frame;
 * video ads and the locale are set up only through their separate Init methods.
 */
using UnityEngine;

public class ComponentsSingleton : SingletonSpawningMonoBehaviour<ComponentsSingleton>
{
	protected override void Initialize()
	{
		NanigansAnalytics.Init();
        AdxAnalytics.Init();

        ServerTimeHelper.InitServerTime();

		HelpShiftHelper.Init();
		TrialPayManager.Init();
		PlayHavenHelper.Init();
		new Zenmetor.CrashReporter.CrashReporterRuntime(new Zenmetor.AsyncOperations.Coroutines.CoroutineStarter()).SendReports();

        RenderSwitcher.Init();
	}

    public void InitVideoAds(uint flurryVideoRewardAmount)
    {
        VideoAdsHelper.Init(flurryVideoRewardAmount);
    }

    public void InitAssetMapping(string locale)
    {
        LocaleSetter.SetLocale(locale);
    }

	protected override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		PlayHavenHelper.Destroy();
	}

	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			PlayHavenHelper.Resume();
			TrialPayManager.Resume();
		}
	}

	void Update()
	{
        // Polling runs only once MainSingleton exists and no Loading instance does.
        if (MainSingleton.Exists && !Loading.Exists)
        {
            TrialPayManager.Handle_Update();
            VideoAdsHelper.Handle_Update();
        }
    }
}
