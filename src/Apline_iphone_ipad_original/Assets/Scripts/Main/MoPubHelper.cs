/// <summary>
/// MoPub's interstitial ads: one is requested at start and after each one shown, so that a placement finds one ready.
/// </summary>
public static class MoPubHelper
{
	private const string MOPUB_INTERSTITIAL_AD_UNIT_ID = "MOPUB_INTERSTITIAL_AD_UNIT_ID";

	private static bool _wasInited = false;

	public static void Init()
	{
		if (_wasInited)
		{
			return;
		}
		MoPub.requestInterstitialAd(MOPUB_INTERSTITIAL_AD_UNIT_ID, string.Empty);
		_wasInited = true;
	}

	public static void ShowInterstitial()
	{
		if (!_wasInited)
		{
			return;
		}
		if (MoPub.isInterstitialReady(MOPUB_INTERSTITIAL_AD_UNIT_ID))
		{
			MoPub.showInterstitialAd(MOPUB_INTERSTITIAL_AD_UNIT_ID);
		}
		MoPub.requestInterstitialAd(MOPUB_INTERSTITIAL_AD_UNIT_ID, string.Empty);
	}
}
