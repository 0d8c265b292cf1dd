// Part of the stand-in for the AdX attribution SDK's native library (the calls that the AdX plugin in
// src/Core/3rdPartyLibraryExtension/AdX.cs makes), written from that plugin: calls are recorded in the ServiceLog.
namespace Zenmetor.AdX
{
    public static class AdXNative
    {
        public static void Initialize(string urlScheme, string clientId, string appleId, bool isUpgrade)
        {
            ServiceLog.Add("AdX", "init client " + clientId + (isUpgrade ? " (upgrade)" : ""));
        }

        public static void TrackAction(string eventName)
        {
            ServiceLog.Add("AdX", "action " + eventName);
        }

        public static void TrackSuccessfulPurchase(float itemPrice, string currencyCode)
        {
            ServiceLog.Add("AdX", "purchase " + itemPrice + " " + currencyCode);
        }
    }
}
