using UnityEngine;
using Xunit;

// Scene "maps": its flow opens the home screen; the missions button opens the missions map (the region, its next
// mission and the battle button), whose back button returns home.
public class MissionsMapTests
{
    public MissionsMapTests()
    {
        UIGame.NewPlayer();
        Application.LoadLevel("maps");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 300));
    }

    static T Window<T>() where T : NUIWindow
    {
        return MainSingleton.NUI.windowManager.FindActiveWindowOfType<T>();
    }

    [Fact]
    public void MissionsButtonOpensTheMapOfTheFirstRegionAndBackReturnsHome()
    {
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is MissionsScreen, 60));

        MissionsScreen map = (MissionsScreen)MainSingleton.NUI.screen;
        Assert.Equal("Normandy", UIGame.Label(map, "Up/RegionPanel/NameLabel").text);
        Assert.True(map.transform.Find("Right/InfoPanel/Unlocked/StartButton").gameObject.activeInHierarchy);
        Assert.NotEqual("", UIGame.Label(map, "Right/InfoPanel/Unlocked/MissionInfo/MissionTitleLabel").text);

        UIGame.Tap(Window<HomeOverlay>(), "TopMenu/BackButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 60));
    }

    // The second region tells to complete the first.
    [Fact]
    public void TheNextRegionIsLockedUntilTheFirstIsDone()
    {
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is MissionsScreen, 60));
        MissionsScreen map = (MissionsScreen)MainSingleton.NUI.screen;

        UIGame.Tap(map, "Up/RegionPanel/Switch/NextButton");

        Assert.Equal(1, map.SelectedRegion);
        Assert.Equal("Ardennes", UIGame.Label(map, "Up/RegionPanel/NameLabel").text);
        Assert.True(map.transform.Find("Right/InfoPanel/Locked").gameObject.activeSelf);
        Assert.False(map.transform.Find("Right/InfoPanel/Unlocked").gameObject.activeSelf);
        Assert.Equal(Zenmetor.Localization.Strings.GetStringFormat("COMPLETE ALL 5 STARS IN {0}", "R1 Normandy"),
            UIGame.Label(map, "Right/InfoPanel/Locked/RegionLockedInfoLabel").text);
    }

    // With the first region's stories won, the map congratulates on the second: closed by the back key as by its OK,
    // the popup switches the map to that region, and it is not shown again.
    [Fact]
    public void TheNextRegionsCongratulationsClosedByTheBackKeySwitchesTheMapToItOnce()
    {
        MainSingleton.LevelProgression.AddLevelToList("Cutscene");
        MainSingleton.LevelProgression.AddLevelToList("SpecialTarget");
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(UIGame.Until(() => Window<InfoPopup>() != null, 120));
        MissionsScreen map = (MissionsScreen)MainSingleton.NUI.screen;

        for (int i = 0; i < 3 && Window<InfoPopup>() != null; i++)
        {
            HomeScreenTests.PressBack();
            UIGame.Frames(30);
        }

        Assert.True(MainSingleton.LevelProgression.WasRegionMarkAsUnlocked(1));
        Assert.True(UIGame.Until(() => UIGame.Label(map, "Up/RegionPanel/NameLabel").text == "Ardennes", 120));
        UIGame.Tap(Window<HomeOverlay>(), "TopMenu/BackButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 60));
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        UIGame.Frames(60);
        Assert.Null(Window<InfoPopup>());
    }

    // A mission costs energy: with less than its cost, the battle button shows the energy window instead of the brief's start.
    [Fact]
    public void WithTooLittleEnergyTheBattleButtonShowsTheEnergyWindow()
    {
        ServerTimeHelper.SetServerTime(TestProcess.ServerTime); // as the game server tells it
        MainSingleton.PlayerData.SpendEnergy(MainSingleton.PlayerData.EnergySum);
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is MissionsScreen, 60));

        UIGame.Tap(MainSingleton.NUI.screen, "Right/InfoPanel/Unlocked/StartButton");
        Assert.True(UIGame.Until(() => EnergyStatesPopup.IsOpened(), 60));

        EnergyStatesPopup popup = Window<EnergyStatesPopup>();
        Assert.Equal("INSUFFICIENT ENERGY", UIGame.Label(popup, "Forward/Title/TitleLabel").text);
        Assert.StartsWith("MORE IN ", UIGame.Label(popup, "Forward/Title/SubTitle/TimerLabel").text);
        Assert.Equal("maps", Application.loadedLevelName);
    }
}
