// Part of the stand-in for the MoPub ads SDK, written from the game's callers (MoPubHelper): a requested interstitial
// loads at once; shown, it is dismissed at once. Calls go to the ServiceLog.
using System.Collections.Generic;

public static class MoPub
{
    static readonly HashSet<string> s_loaded = new HashSet<string>();

    public static void requestInterstitialAd(string adUnitId, string keywords)
    {
        s_loaded.Add(adUnitId);
        ServiceLog.Add("MoPub", "interstitial loaded for " + adUnitId);
    }

    public static bool isInterstitialReady(string adUnitId)
    {
        return s_loaded.Contains(adUnitId);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        if (!s_loaded.Remove(adUnitId)) return;
        ServiceLog.Add("MoPub", "interstitial shown and dismissed for " + adUnitId);
    }
}
