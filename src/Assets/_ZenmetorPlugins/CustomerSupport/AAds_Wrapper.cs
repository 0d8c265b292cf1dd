using System;

/// <summary>
/// The ads plugin's wrapper. CVA offers: a video of an AdColony zone (opened by VideoAdsHelper) that, watched to the
/// end, pays the offer's reward through CVAPopup; placement ads (PlayHaven, else MoPub); TrialPay's free credits.
/// The bank's own video sets WatchVideoButtonPressed, and its reward is VideoAdsHelper's.
/// </summary>
public class AAds_Wrapper
{
	private const string REGION_COMPLETE_PLACEMENT = "region_complete";

	private static AAds_Wrapper mInstance = null;

	private bool _cvaVideoPlaying;

	public Action CVAFailedCallback;

	public bool WatchVideoButtonPressed;

	public AAds_Wrapper()
	{
	}

	public static AAds_Wrapper Instance
	{
		get
		{
			if (mInstance == null)
			{
				Init();
			}
			return mInstance;
		}
	}

	public static void Init()
	{
		if (mInstance == null)
		{
			mInstance = new AAds_Wrapper();
			AdColony.OnVideoStarted += mInstance.OnVideoStarted;
			AdColony.OnVideoFinished += mInstance.OnVideoFinished;
			AdColony.OnV4VCResult += mInstance.OnV4VCResult;
		}
	}

	// Gifting needs a friends service, which this build has not.
	public bool IsGiftingSupported
	{
		get { return false; }
	}

	public bool IsCVASupported()
	{
		return VideoAdsHelper.IsTurnedOn && PlayerHelper.Config.TurnOnAdColony;
	}

	public string GetCVAZone()
	{
		return MainSingleton.PlayerData.GetCVAAdZone();
	}

	public void PreloadVideoAd(string zone, Action onReady, Action onFailed)
	{
		if (IsCVASupported() && AdColony.IsV4VCAvailable(zone))
		{
			if (onReady != null)
			{
				onReady();
			}
		}
		else if (onFailed != null)
		{
			onFailed();
		}
	}

	public void ShowVideoAd(string zone)
	{
		if (!IsCVASupported() || !AdColony.IsV4VCAvailable(zone))
		{
			CVAFailed();
			return;
		}
		VideoAdsHelper.LastAdvertisingPartnerPlayed = AdvertisingPartners.ADCOLONY;
		GameAnalytics.ADClicked();
		_cvaVideoPlaying = true;
		if (!AdColony.ShowV4VC(false, zone))
		{
			_cvaVideoPlaying = false;
			CVAFailed();
		}
	}

	public void ClearCVACallBacks()
	{
		CVAFailedCallback = null;
	}

	// Rewards earned outside the game while it was away (TrialPay's offers) are paid at start.
	public void QueryRewards()
	{
		if (TrialPayManager.IsTurnedOn)
		{
			TrialPayManager.SynchronizePoints();
		}
	}

	public void LaunchFreeCredits()
	{
		TrialPayManager.GetFreeGold();
	}

	public void LaunchGifting()
	{
	}

	public void RegionComplete(int completedRegion)
	{
		ShowPlacementAd(REGION_COMPLETE_PLACEMENT);
	}

	public void ShowPlacementAd(string placement)
	{
		if (PlayerHelper.Config.TurnOnPlayHavenPlacements)
		{
			PlayHavenHelper.ShowPlacement(placement);
		}
		else if (PlayerHelper.Config.TurnOnMoPub)
		{
			MoPubHelper.ShowInterstitial();
		}
	}

	private void CVAFailed()
	{
		if (CVAFailedCallback != null)
		{
			CVAFailedCallback();
		}
	}

	private void OnVideoStarted()
	{
		if (_cvaVideoPlaying && !WatchVideoButtonPressed)
		{
			GameAnalytics.ADDisplay(AdvertisingPartners.ADCOLONY);
		}
	}

	private void OnVideoFinished(bool adShown)
	{
		if (_cvaVideoPlaying && !WatchVideoButtonPressed)
		{
			GameAnalytics.ADFinished(AdvertisingPartners.ADCOLONY);
		}
	}

	// A CVA video watched to the end pays the offer's reward (CVAPopup's ReceiveReward); one not watched fails the offer.
	private void OnV4VCResult(bool success, string name, int amount)
	{
		if (!_cvaVideoPlaying || WatchVideoButtonPressed)
		{
			return;
		}
		_cvaVideoPlaying = false;
		if (success)
		{
			CVAPopup.Open().Init(CVAPopup.CVAPopupMode.ReceiveReward);
		}
		else
		{
			CVAFailed();
		}
	}
}
