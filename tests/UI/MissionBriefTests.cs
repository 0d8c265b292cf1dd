using UnityEngine;
using Xunit;

// The brief's checks before a mission, as the missions map's battle button meets them: with the first region's
// stories won, the second region's story asks for a weapon of its region (the starting rifle is of the first only).
public class MissionBriefTests
{
    public MissionBriefTests()
    {
        UIGame.NewPlayer();
        Application.LoadLevel("maps");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 300));
    }

    [Fact]
    public void ARegionsStoryWithAWeaponOfAnotherRegionOpensTheWeaponRequirement()
    {
        MainSingleton.LevelProgression.AddLevelToList("Cutscene");
        MainSingleton.LevelProgression.AddLevelToList("SpecialTarget");
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is MissionsScreen, 60));
        MissionsScreen map = (MissionsScreen)MainSingleton.NUI.screen;
        UIGame.Tap(map, "Up/RegionPanel/Switch/NextButton");
        UIGame.Frames(10);
        foreach (MapIcon icon in Object.FindObjectsOfType<MapIcon>())
            if (icon.missionClass == MissionClass.STORY && icon.gameObject.activeInHierarchy) UIGame.Tap(icon.gameObject);
        Assert.Equal(UIGame.Label(map, "Right/InfoPanel/Unlocked/MissionInfo/MissionTitleLabel").text, MissionGame.Mission("ArdennesStory").Name);

        UIGame.Tap(map, "Right/InfoPanel/Unlocked/StartButton");
        UIGame.Frames(10);

        RequirementWeaponPopup popup = MainSingleton.NUI.windowManager.FindActiveWindowOfType<RequirementWeaponPopup>();
        Assert.NotNull(popup);
        Assert.Contains("WEAPON CHANGE REQUIRED!", UIGame.Label(popup, "PopupTitle/Label").text);
        Assert.Contains("Region 2", popup.GetComponentInChildren<UIRequirementWeaponInfoBlock>().transform.Find("TextLabel").GetComponent<UILabel>().text);
        UIGame.Tap(popup, "Buttons/Store");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is ShopScreen, 120));
    }

    // A mission with a trial weapon shows it before the battle; its Battle starts the mission with that weapon.
    [Fact]
    public void AMissionsTrialWeaponIsShownAndItsBattleStartsTheMission()
    {
        MainSingleton.LevelProgression.AddLevelToList("KillN");
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is MissionsScreen, 60));
        MissionsScreen map = (MissionsScreen)MainSingleton.NUI.screen;
        map.SelectMission(MissionClass.LADDER, WeaponType.RIFLE);

        UIGame.Tap(map, "Right/InfoPanel/Unlocked/StartButton");
        UIGame.Frames(10);

        TrialWeaponPopup popup = MainSingleton.NUI.windowManager.FindActiveWindowOfType<TrialWeaponPopup>();
        Assert.NotNull(popup);
        Assert.Contains("SPRINGFIELD", UIGame.Label(popup, "All/Title").text);
        Assert.Equal(Zenmetor.Localization.Strings.GetString("IDS_TRIAL_SPRINGFIELD"), UIGame.Label(popup, "All/Text").text);
        UIGame.Tap(popup, "All/Button");
        MissionGame.TapUntilFighting(600);
        Assert.Equal("KillAll", LevelRoot.Instance.LoadedMissionData.MissionName);
    }

    // A ladder mission harder than the player's weapon (Escape: 30 points, the Thompson 25) warns before the battle;
    // PROCEED WITH CAUTION starts it.
    [Fact]
    public void ALadderHarderThanTheWeaponWarnsAndProceedStartsIt()
    {
        MainSingleton.LevelProgression.AddLevelToList("Timer");
        UIGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/MissionsButton");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is MissionsScreen, 60));
        MissionsScreen map = (MissionsScreen)MainSingleton.NUI.screen;
        map.SelectMission(MissionClass.LADDER, WeaponType.MACHINE_GUN);

        UIGame.Tap(map, "Right/InfoPanel/Unlocked/StartButton");
        UIGame.Frames(10);

        RequirementWeaponPowerPopup popup = MainSingleton.NUI.windowManager.FindActiveWindowOfType<RequirementWeaponPowerPopup>();
        Assert.NotNull(popup);
        Assert.Contains("DIFFICULT", UIGame.Label(popup, "PopupTitle/Label").text);
        Assert.Contains("30", popup.GetComponentInChildren<UIRequirementWeaponInfoBlock>().transform.Find("TextLabel").GetComponent<UILabel>().text);
        UIGame.Tap(popup, "Buttons/ProceedWithCaution");
        MissionGame.TapUntilFighting(600);
        Assert.Equal("Escape", LevelRoot.Instance.LoadedMissionData.MissionName);
    }
}
