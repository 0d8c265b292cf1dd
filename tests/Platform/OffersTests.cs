using UnityEngine;
using Xunit;

// The offers and ads that the shipped player config turns on: the home overlay's FREE GOLD (a CVA video for the
// offer's reward), the bank's GET MORE (TrialPay's offerwall, paid when the player comes back to the game) and the
// bank's placements (PlayHaven's content, before MoPub's interstitial in the code's order).
public class OffersTests
{
    public OffersTests() { UIGame.NewPlayer(); }

    [Fact]
    public void FreeGoldOnTheHomeOverlayPaysTheOffersRewardForAVideo()
    {
        int gold = MainSingleton.PlayerData.HardCurrency;
        MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);
        HomeOverlay overlay = MainSingleton.NUI.windowManager.FindActiveWindowOfType<HomeOverlay>();

        UIGame.Tap(overlay, "TopMenu/FreeGoldButton");
        UIGame.Tap(Object.FindObjectOfType<CVAPopup>(), "All/Button1");
        Engine.Frames(3);

        Assert.True(gold < MainSingleton.PlayerData.HardCurrency);
        Assert.Equal(gold + MainSingleton.PlayerData.GetCVARewardAmount(), MainSingleton.PlayerData.HardCurrency);
    }

    [Fact]
    public void TrialPaysOfferIsPaidWhenThePlayerComesBack()
    {
        int gold = MainSingleton.PlayerData.HardCurrency;
        BankPopup.TryToOpen("home");
        Engine.Frames(2);

        UIGame.Tap(Object.FindObjectOfType<BankPopup>(), "FreeGoldButton");
        Assert.Equal(gold, MainSingleton.PlayerData.HardCurrency);
        Engine.ApplicationPause(true);
        Engine.ApplicationPause(false);
        Engine.Frames(2);

        Assert.True(gold < MainSingleton.PlayerData.HardCurrency);
        Assert.Equal(MainSingleton.PlayerData.TrialPayPoints, MainSingleton.PlayerData.HardCurrency - gold);
        AAds_Wrapper.Instance.WatchVideoButtonPressed = false;
    }

    [Fact]
    public void TheBanksOpeningShowsItsPlacement()
    {
        ServiceLog.Clear();
        BankPopup.TryToOpen("home");
        Engine.Frames(2);

        Assert.Contains("PlayHaven: content shown and dismissed for placement " + AdvertisingHelper.BANK_LAUNCH_PLACEMENT, ServiceLog.Entries);
    }
}
