using Zenmetor.AdX;

/// <summary>
/// Reports the game's events and purchases to AdX, which attributes players to ad campaigns.
/// </summary>
public static class AdxAnalytics
{
    private const string ADX_URL_SCHEME = "normandy";
    private const string ADX_CLIENT_ID = "ADX_CLIENT_ID";
    private const string ADX_APPLE_ID = "";

    private static bool _wasInited = false;

    public static void Init()
    {
        if (_wasInited) return;

        AdX.Init(ADX_URL_SCHEME, ADX_CLIENT_ID, ADX_APPLE_ID);

        _wasInited = true;
    }

    public static void LogEvent(string eventName)
    {
        if (!_wasInited) return;

        AdX.TrackAction(eventName);
    }

    public static void TrackSuccessfulPurchase(string productId)
    {
        if (!_wasInited) return;

        AdX.TrackAction("purchase_" + productId);
    }
}
