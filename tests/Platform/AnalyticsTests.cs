using UnityEngine;
using Xunit;
using Zenmetor.Plugins.AInAppPurchase;

// Scene "boot"'s Boot starts Kontagent's session and the maker's analytics in its Awake (once in the application's
// life); a purchase that the store delivers then reaches both, Kontagent's revenue and the maker's IAP event.
public class AnalyticsTests
{
    public AnalyticsTests() { UIGame.NewPlayer(); }

    [Fact]
    public void ADeliveredPurchaseReachesKontagentAndTheMakersAnalytics()
    {
        // Boot's Awake, without the start that follows it.
        Object.DestroyImmediate(new GameObject("Boot").AddComponent<Boot>().gameObject);
        IAPProcessor.Instance.StartProcessing();
        // with the game server's validation off, as the game's setting allows for testing (its stand-in refuses every receipt)
        ZenmetorOnHandler.Configs.GetEnvironmentState().validateIAPs = "false";
        ServiceLog.Clear();

        AInAppPurchase.TestDeliverReceipt("com.example.normandy.gold_small", ItemType.Managed);
        Engine.Frames(2);

        // KontagentAnalytics passes events on only once its session is started.
        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("Kontagent: revenue "));
        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("ZenmetorAnalytics: IAP {price_us_cents="));
    }
}
