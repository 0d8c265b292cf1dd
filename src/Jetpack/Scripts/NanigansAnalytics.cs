using System.Collections.Generic;
using Nanigans;

/// <summary>
/// Reports installs, purchases and the end of the tutorial to Nanigans, which attributes players to ad campaigns.
/// </summary>
public static class NanigansAnalytics
{
    private const string NANIGANS_APP_ID = "NANIGANS_APP_ID";

    private static bool _wasInited = false;

    public static void Init()
    {
        if (_wasInited) return;

        NanigansSDK.Init(NANIGANS_APP_ID);
        NanigansSDK.TrackEvent("visit", "dau", null);

        _wasInited = true;
    }

    public static void TrackSuccessfulPurchase(string productId, int priceInUSCents)
    {
        if (!_wasInited) return;

        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes["sku"] = productId;
        attributes["value"] = priceInUSCents.ToString();
        NanigansSDK.TrackEvent("purchase", "main", attributes);
    }

    public static void TrackTutorialComplete()
    {
        if (!_wasInited) return;

        NanigansSDK.TrackEvent("user", "tutorial", null);
    }
}
