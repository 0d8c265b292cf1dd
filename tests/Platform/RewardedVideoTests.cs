using UnityEngine;
using Xunit;
using Zenmetor.VideoAds;

// The bank's "watch a video": with AdColony turned on in the player config, MainSingleton's start opens the video ads
// (VideoAdsHelper, on a device that shows them); the bank's button plays one, and its reward is paid in gold while the
// game runs, with the delivered popup.
public class RewardedVideoTests
{
    [Fact]
    public void AWatchedVideoPaysItsRewardInGold()
    {
        NormandyQualityRenderSettings.SetupQualityCategoryForCurrentDevice();
        PlayerHelper.Config.TurnOnAdColony = true;
        try
        {
            UIGame.NewPlayer();
            int gold = MainSingleton.PlayerData.HardCurrency;
            int reward = (int)VideoAds.GetExpectedReward();

            // What the bank's watch-video button does.
            AAds_Wrapper.Instance.WatchVideoButtonPressed = true;
            VideoAdsHelper.OpenInterface();
            Engine.Frames(2);

            Assert.True(reward > 0);
            Assert.Equal(gold + reward, MainSingleton.PlayerData.HardCurrency);
            Assert.NotNull(Object.FindObjectOfType<PurchaseSuccessPopup>());
        }
        finally
        {
            PlayerHelper.Config.TurnOnAdColony = false;
            AAds_Wrapper.Instance.WatchVideoButtonPressed = false;
        }
    }
}
