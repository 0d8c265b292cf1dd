using UnityEngine;
using Xunit;

// The home screen opens with its overlay, which shows the player's currencies and energy; its settings button opens
// the settings.
public class HomeScreenTests
{
    public HomeScreenTests() { UIGame.NewPlayer(); }

    [Fact]
    public void HomeScreenShowsCurrencies()
    {
        MainSingleton.PlayerData.AddSoftCurrency(1500, PlayerData.SCSource.Cheats);
        ServerTimeHelper.SetServerTime(TestProcess.ServerTime); // as the game server tells it
        HomeScreen home = MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);

        HomeOverlay overlay = MainSingleton.NUI.windowManager.FindActiveWindowOfType<HomeOverlay>();
        Assert.NotNull(overlay);
        Assert.Same(home, MainSingleton.NUI.screen);
        PlayerData player = MainSingleton.PlayerData;
        Assert.Equal(UIUtil.FormatScCurrencyString(player.SoftCurrency), overlay.transform.Find("TopRightMenu/Stats/SCLabel").GetComponent<UILabel>().text);
        Assert.Equal(UIUtil.FormatHcCurrencyString(player.HardCurrency), overlay.hcLabel.text);
        // Player.xml turns energy on: the overlay shows its energy block.
        Assert.True(MainSingleton.EnergyManager.TurnOnEnergy);
        Assert.True(overlay.transform.Find("TopMenu/Energy").gameObject.activeSelf);
        Assert.Equal(PlayerHelper.EnergyMax + "/" + PlayerHelper.EnergyMax, overlay.transform.Find("TopMenu/Energy/EnergyLabel").GetComponent<UILabel>().text);
    }

    // The energy bar opens the energy window, whose Restore now fills the energy for gold, also on its second opening.
    [Fact]
    public void RestoreNowFillsTheEnergyOnTheEnergyWindowsSecondOpening()
    {
        ServerTimeHelper.SetServerTime(TestProcess.ServerTime); // as the game server tells it
        MainSingleton.PlayerData.SpendEnergy(3);
        int gold = MainSingleton.PlayerData.HardCurrency;
        MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);
        HomeOverlay overlay = MainSingleton.NUI.windowManager.FindActiveWindowOfType<HomeOverlay>();

        UIGame.Tap(overlay, "TopMenu/Energy/EnergyBar/Button");
        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<EnergyStatesPopup>(), "CloseButton");
        UIGame.Tap(overlay, "TopMenu/Energy/EnergyBar/Button");
        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<EnergyStatesPopup>(), "Forward/RestoreNowBlock/Button");

        Assert.Equal(PlayerHelper.EnergyMax, MainSingleton.PlayerData.EnergySum);
        Assert.Equal(gold - PlayerHelper.Config.RestoreNowEnergyCostHC, MainSingleton.PlayerData.HardCurrency);
    }

    [Fact]
    public void SettingsButtonOpensSettings()
    {
        HomeScreen home = MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);

        UICamera.Tap(home.transform.Find("Bottom/AnimationBottom/Buttons/SettingsButton").gameObject);
        Engine.Frame();

        Assert.True(SettingsPopup.IsOpened());
    }

    internal static void PressBack()
    {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Frame();
    }

    [Fact]
    public void BackKeyOnTheHomeScreenAsksToQuitAgainClosesTheQuestionAndItsYesQuits()
    {
        MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);
        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<VIPEventLaunchPopup>(), "All/CloseButton"); // the VIP event's start, shown first

        PressBack();
        InfoPopup question = MainSingleton.NUI.windowManager.FindActiveWindowOfType<InfoPopup>();
        Assert.NotNull(question);
        Assert.Equal("QUIT GAME?", question.GetComponentInChildren<UIPopupTitle>().label.text);

        PressBack();
        Assert.False(NUIWindow.IsOpened<InfoPopup>());
        Assert.True(MainSingleton.NUI.screen is HomeScreen);

        // the question's Yes quits: the game's quit handlers (the call-back notifications) run, then the player ends
        ServiceLog.Clear();
        PressBack();
        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<InfoPopup>(), "Buttons/MainButton");
        Assert.True(Engine.HasQuit);
        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("ANotificationManager: scheduled in "));
    }

    // On a screen opened from the home screen (the shop), the back key goes back as the overlay's BACK button does.
    [Fact]
    public void BackKeyOnTheShopGoesBackToTheHomeScreen()
    {
        Assert.NotNull(ShopScreenTests.OpenFromHome("WeaponsButton"));

        PressBack();

        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 60));
        Assert.False(NUIWindow.IsOpened<InfoPopup>());
    }

    [Fact]
    public void PlusButtonOpensTheBank()
    {
        MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);

        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<HomeOverlay>(), "TopRightMenu/PlusButton");
        Engine.Frames(2);

        Assert.True(BankPopup.IsOpened());
    }

    // The overlay's energy bar opens the energy window, whose buy block shows the in-app energy refill (its energy on
    // top of the player's); its tap ends unpaid through the store's failure, as a pack of the bank does.
    [Fact]
    public void TheEnergyWindowsBuyBlockShowsItsRefillAndEndsUnpaid()
    {
        ServerTimeHelper.SetServerTime(TestProcess.ServerTime); // as the game server tells it
        int energy = MainSingleton.PlayerData.EnergySum;
        MainSingleton.NUI.OpenHomeScreen();
        Engine.Frames(3);
        UIGame.Tap(MainSingleton.NUI.windowManager.FindActiveWindowOfType<HomeOverlay>(), "TopMenu/Energy/EnergyBar/Button");
        ExtraEnergyBlock block = MainSingleton.NUI.windowManager.FindActiveWindowOfType<EnergyStatesPopup>().GetComponentInChildren<ExtraEnergyBlock>();
        Assert.Equal("10", UIGame.Label(block, "InfoBlock/EnergyLabel").text);
        Assert.Equal((energy + 10).ToString(), UIGame.Label(block, "InfoBlock/FullEnergyLabel").text);

        string failed = null;
        IAPProcessor.Instance.onTransactionFailed += (productId, error) => failed = productId;

        UIGame.Tap(block, "Button");

        Assert.True(UIGame.Until(() => failed != null, 30));
        Assert.Equal(EconomyGame.Item<IAPShopItem>("energy_refill_iap").productId, failed);
        Assert.False(NUIWindow.IsOpened<IAPBuyPopup>());
        Assert.Equal(energy, MainSingleton.PlayerData.EnergySum);
    }
}
