using UnityEngine;
using Xunit;

// What a won mission leaves for the map: the Cutscene mission's reward item (a bronze box) shows in the payout window
// on the way back, whose VIEW opens the shop on the box; KillN's offer shows the springfield at its price.
public class MissionRewardTests
{
    public MissionRewardTests()
    {
        MissionGame.NewPlayer();
        // a player past the tutorial who has been on the map (its time offers and the VIP event's start shown), as the
        // host's user
        GameStatistic.SetValue(GameStatistic.TUTORIAL_SHOP_COMPLETE, 1);
        TutorialRoot.Save(GameStatistic.TUTORIAL_SHOP_COMPLETE);
        Application.LoadLevel("maps");
        Assert.True(MissionGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 600));
        Assert.True(MissionGame.Until(() => Window<VIPEventLaunchPopup>() != null, 600));
        MissionGame.Tap(Window<VIPEventLaunchPopup>(), "All/CloseButton");
    }

    // The window of the type once it shows (a window opened on the way back waits under the loading window).
    static T Window<T>() where T : NUIWindow
    {
        T window = MainSingleton.NUI.windowManager.FindActiveWindowOfType<T>();
        return window != null && window.gameObject.activeInHierarchy ? window : null;
    }

    static void WinAndReturnToTheMap(string missionName, int kills)
    {
        MissionGame.Mission(missionName).StartMission();
        MissionGame.TapUntilFighting(600);
        MissionGame.Frames(2);
        if (kills > 0) MissionGame.KillEnemies(kills, 600);
        Assert.True(MissionGame.Until(() => Object.FindObjectOfType<MissionFinalPopup>() != null, 3000));
        MissionGame.Tap(Object.FindObjectOfType<MissionFinalPopup>(), "All/Base/ContinueButtonWin");
        Assert.True(MissionGame.Until(() => Application.loadedLevelName == "maps", 600));
    }

    [Fact]
    public void AMissionsRewardBoxShowsInThePayoutWindowAndViewOpensItInTheShop()
    {
        WinAndReturnToTheMap("Cutscene", 0);

        Assert.True(MissionGame.Until(() => Window<MysteryBoxPayoutPopup>() != null, 1200));
        MysteryBoxPayoutPopup payout = Window<MysteryBoxPayoutPopup>();
        Assert.Equal("BRONZE BOX", MissionGame.Label(payout, "NameLabel").text);
        Assert.Equal(1, MainSingleton.PlayerData.GetMysteryBoxSpinCount("box_bronze_reward"));

        MissionGame.Tap(payout, "ViewButton");

        Assert.True(MissionGame.Until(() => MainSingleton.NUI.screen is ShopScreen, 300));
        ShopScreen shop = (ShopScreen)MainSingleton.NUI.screen;
        Assert.Equal("box_bronze", ShopScreen.lastItemId);
        Assert.Equal("BRONZE BOX", MissionGame.Label(shop, "Items/AnimationBottom/List/Grid/MysteryBoxShopItemPlate/Panel2/Name").text);
    }

    [Fact]
    public void AnOfferTiedToAMissionShowsItsWeaponAfterIt()
    {
        WinAndReturnToTheMap("KillN", 2);

        Assert.True(MissionGame.Until(() => Window<UpsalePopup>() != null, 1200));
        UpsalePopup upsale = Window<UpsalePopup>();
        Assert.Equal("SPRINGFIELD", MissionGame.Label(upsale, "All/WeaponPanel/WeaponName").text);
        Assert.Equal("BUY", MissionGame.Label(upsale, "All/Button2/Label1").text);

        MissionGame.Tap(upsale, "All/Button1");

        Assert.True(MissionGame.Until(() => MainSingleton.NUI.screen is ShopScreen, 300));
    }

    // An offer held back while a window that holds offers is open shows when that window closes: with KillN's offer
    // pending, a weapon too dear for the war cash opens the insufficient funds window, whose PLAY MISSIONS goes to the
    // map under it; the offer shows once the window has closed.
    [Fact]
    public void AnOfferHeldBackByTheInsufficientFundsWindowShowsWhenItCloses()
    {
        MainSingleton.PlayerData.TryActivateOffer("KillN", MissionCondition.WIN); // as KillN's end leaves it
        ((WeaponShopItem)MainSingleton.ShopData.ShopConfig.FindItemById("springfield")).Purchase();
        MissionGame.Frames(2);

        MissionGame.Tap(Window<InsufficientFundsPopup>(), "Themes/Soft/Button1");

        Assert.True(MissionGame.Until(() => Window<UpsalePopup>() != null, 60));
        Assert.False(InsufficientFundsPopup.IsOpened());
    }
}
