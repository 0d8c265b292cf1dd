using System.Collections.Generic;
using Zenmetor.Localization;
using Zenmetor.VideoAds;
using Zenmetor.VideoAds.Providers;

/// <summary>
/// Rewarded videos of the bank ("watch a video"): AdColony first, Flurry when AdColony has none, through VideoAds.
/// A video the player watches to the end pays its reward in hard currency. Initialising AdColony here also opens the
/// zones of the CVA offers (missions' and CVA.xml's), which AAds_Wrapper plays.
/// </summary>
public static class VideoAdsHelper
{
	public enum RewardType
	{
		HC
	}

	private const string ADCOLONY_APP_VERSION = "version:1.0,store:google";
	private const string ADCOLONY_APP_ID = "ADCOLONY_APP_ID";
	private const string ADCOLONY_ZONE_ID = "ADCOLONY_VIDEO_ZONE_ID";
	private const string FLURRY_API_KEY = "FLURRY_API_KEY";
	private const string FLURRY_AD_SPACE = "VideoAds";
	private const string FUNDING_SOURCE = "AD";

	private static bool _wasInited = false;
	private static uint _pendingReward = 0;

	public static bool IsTurnedOn
	{
		get { return _wasInited; }
	}

	public static AdvertisingPartners LastAdvertisingPartnerPlayed { get; set; }

	public static void Init(uint flurryVideoRewardAmount)
	{
		if (_wasInited)
		{
			return;
		}
		string userId = ZenmetorAnalytics.GetUserID();
		List<IProvider> providers = new List<IProvider>();
		if (PlayerHelper.Config.TurnOnAdColony)
		{
			List<string> zones = new List<string>(MissionsHelper.CollectAdZoneProviders());
			CVAHelper.AddCVAAdZones(zones);
			providers.Add(new AdColonyProvider(ADCOLONY_APP_VERSION, ADCOLONY_APP_ID, ADCOLONY_ZONE_ID, userId, zones.ToArray()));
		}
		if (PlayerHelper.Config.TurnOnFlurryAds)
		{
			providers.Add(new FlurryAdsProvider(FLURRY_API_KEY, FLURRY_AD_SPACE, flurryVideoRewardAmount, userId));
		}
		if (providers.Count == 0)
		{
			return;
		}
		VideoAds.onStarted += OnStarted;
		VideoAds.onFinished += OnFinished;
		VideoAds.onReward += OnReward;
		VideoAds.Init(providers.ToArray());
		_wasInited = true;
	}

	public static void OpenInterface()
	{
		if (!_wasInited || !VideoAds.isAvailable)
		{
			ShowNotAvailablePopup();
			return;
		}
		LastAdvertisingPartnerPlayed = PlayerHelper.Config.TurnOnAdColony && AdColony.IsV4VCAvailable(ADCOLONY_ZONE_ID) ? AdvertisingPartners.ADCOLONY : AdvertisingPartners.FLURRY;
		GameAnalytics.ADClicked(LastAdvertisingPartnerPlayed);
		VideoAds.Show();
	}

	public static void ShowNotAvailablePopup()
	{
		InfoPopup popup = InfoPopup.Open();
		popup.Init(Strings.GetString("VIDEO NOT AVAILABLE"), Strings.GetString("No video is available right now. Please try again later."));
	}

	// The reward is paid here, from ComponentsSingleton's Update, while the main game runs.
	public static void Handle_Update()
	{
		if (_pendingReward == 0)
		{
			return;
		}
		int amount = (int)_pendingReward;
		_pendingReward = 0;
		string partner = LastAdvertisingPartnerPlayed.ToString();
		GameAnalytics.ADConversation(LastAdvertisingPartnerPlayed, RewardType.HC);
		MainSingleton.PlayerData.AddHardCurrency(amount, PlayerData.HCSource.VideoAds, partner, FUNDING_SOURCE);
		MainSingleton.NUI.ShowCurrencyDeliveredPopup(amount, Utils.HardCurrencyName());
	}

	// VideoAds reports every AdColony video, a CVA one too (AAds_Wrapper plays those); the bank's video is the one
	// that the player asked for with the bank's button.
	private static bool IsBankVideo
	{
		get { return AAds_Wrapper.Instance.WatchVideoButtonPressed; }
	}

	private static void OnStarted()
	{
		if (IsBankVideo)
		{
			GameAnalytics.ADDisplay(LastAdvertisingPartnerPlayed);
		}
	}

	private static void OnFinished()
	{
		if (IsBankVideo)
		{
			GameAnalytics.ADFinished(LastAdvertisingPartnerPlayed);
		}
	}

	private static void OnReward(uint amount)
	{
		if (IsBankVideo)
		{
			_pendingReward += amount;
		}
	}
}
