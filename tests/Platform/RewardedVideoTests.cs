using UnityEngine;
using Xunit;

// The bank's "watch a video": with AdColony turned on in the shipped player config, MainSingleton's start opens the
// video ads (VideoAdsHelper, on a device whose quality category shows them) and the bank shows its watch-video button; a video played from it
// pays its reward in gold while the game runs, with the delivered popup, and the bank's label follows the balance.
public class RewardedVideoTests
{
    [Fact]
    public void AVideoWatchedFromTheBankPaysItsRewardInGold()
    {
        try
        {
            UIGame.NewPlayer();
            int gold = MainSingleton.PlayerData.HardCurrency;
            BankPopup.TryToOpen("home");
            Engine.Frames(2);

            UIGame.Tap(Object.FindObjectOfType<BankPopup>(), "WatchVideoButton");
            Engine.Frames(2);

            Assert.True(gold < MainSingleton.PlayerData.HardCurrency);
            Assert.Equal(gold + (int)Zenmetor.VideoAds.VideoAds.GetExpectedReward(), MainSingleton.PlayerData.HardCurrency);
            Assert.NotNull(Object.FindObjectOfType<PurchaseSuccessPopup>());
            // the reward's gold flies to the bank's label, which then shows the new balance
            Assert.True(GameHost.Until(() => !NUIWindow.IsOpened<PurchaseSuccessPopup>(), 600));
            Assert.Equal(UIUtil.FormatHcCurrencyString(MainSingleton.PlayerData.HardCurrency, true), GameHost.Label(Object.FindObjectOfType<BankPopup>(), "HCLabel").text);
        }
        finally
        {
            AAds_Wrapper.Instance.WatchVideoButtonPressed = false;
        }
    }
}
