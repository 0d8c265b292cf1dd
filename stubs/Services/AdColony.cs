// Part of the stand-in for the AdColony video ads SDK, written from the game's callers: every configured zone has a
// video ready; a video plays at once (started, finished) and its V4VC reward is granted. Calls go to the ServiceLog.
using System.Collections.Generic;

public static class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate(bool adShown);
    public delegate void V4VCResultDelegate(bool success, string name, int amount);

    // The reward of a V4VC video, as set for the zone on AdColony's side.
    const int V4VCAmount = 1;
    const string V4VCCurrency = "credits";

    static readonly HashSet<string> s_zones = new HashSet<string>();

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;
    public static V4VCResultDelegate OnV4VCResult;

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        if (zoneIds != null)
            foreach (string zone in zoneIds)
                if (!string.IsNullOrEmpty(zone)) s_zones.Add(zone);
        ServiceLog.Add("AdColony", "configured app " + appId + " zones " + string.Join(",", s_zones));
    }

    public static void SetCustomID(string customId)
    {
        ServiceLog.Add("AdColony", "custom id " + customId);
    }

    public static bool IsV4VCAvailable(string zoneId)
    {
        return zoneId != null && s_zones.Contains(zoneId);
    }

    public static int GetV4VCAmount()
    {
        return V4VCAmount;
    }

    public static bool ShowV4VC(bool popupResult, string zoneId)
    {
        if (!IsV4VCAvailable(zoneId)) return false;
        ServiceLog.Add("AdColony", "video played in zone " + zoneId);
        if (OnVideoStarted != null) OnVideoStarted();
        if (OnVideoFinished != null) OnVideoFinished(true);
        if (OnV4VCResult != null) OnV4VCResult(true, V4VCCurrency, V4VCAmount);
        return true;
    }
}
