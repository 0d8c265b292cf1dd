using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A mission's flow as a player meets it: the pause menu, the story dialog and objective before the fight, the kill
// bonuses of the final popup, the mission's id in analytics and the save, the grind mission on the map, the tutorial
// loading over a popup.
public class MissionFlowTests
{
    public MissionFlowTests()
    {
        MissionGame.NewPlayer();
    }

    static void StartAndFight(string missionName)
    {
        MissionGame.Mission(missionName).StartMission();
        MissionGame.TapUntilFighting(600);
        Assert.True(LevelRoot.IsGameplayStarted);
        MissionGame.Frames(2);
    }

    static UIMainButton Button(Component root, string text)
    {
        foreach (UIMainButton b in root.GetComponentsInChildren<UIMainButton>())
            if (b.label1.text == text) return b;
        return null;
    }

    // The tutorial's flags as its last combat leaves them.
    static void PastTheTutorial()
    {
        foreach (string flag in new[] { GameStatistic.TUTORIAL_COMBAT_1_COMPLETE, GameStatistic.TUTORIAL_COMBAT_2_COMPLETE, GameStatistic.TUTORIAL_SHOP_COMPLETE })
        {
            GameStatistic.SetValue(flag, 1);
            TutorialRoot.Save(flag);
        }
    }

    [Fact]
    public void ThePauseButtonOpensTheMissionMenuWhoseResumeAndQuitWork()
    {
        PastTheTutorial();
        StartAndFight("KillN");
        GameObject pause = HUD_Controller.Instance.transform.Find("PauseButton").gameObject;
        Assert.True(MissionGame.Until(() => MissionGame.LivingEnemies().Count == 3, 600));

        MissionGame.Tap(pause);
        SettingsPopup menu = Object.FindObjectOfType<SettingsPopup>();
        Assert.True(menu.transform.Find("Forward/GameButtonsBlock").gameObject.activeSelf);
        Assert.False(menu.transform.Find("Forward/MapButtonsBlock").gameObject.activeSelf);
        // the menu holds the fight: the enemies, on their way to their firepoints, neither move nor go to shooting until Resume
        List<Vector3> places = MissionGame.LivingEnemies().ConvertAll(e => e.transform.position);
        List<string> states = new List<string>();
        Application.LogCallback onLog = (condition, stack, type) => { if (condition.StartsWith("AI state:")) states.Add(condition); };
        Application.logMessageReceived += onLog;
        MissionGame.Frames(450);
        Application.logMessageReceived -= onLog;
        Assert.Empty(states);
        Assert.Equal(places, MissionGame.LivingEnemies().ConvertAll(e => e.transform.position));
        MissionGame.Tap(menu, "Forward/GameButtonsBlock/ResumeBtn");
        MissionGame.Frames(2);
        Assert.False(SettingsPopup.IsOpened());
        Assert.True(LevelRoot.IsGameplayStarted);
        Assert.NotEqual(places, MissionGame.LivingEnemies().ConvertAll(e => e.transform.position));

        MissionGame.Tap(pause);
        menu = Object.FindObjectOfType<SettingsPopup>();
        MissionGame.Tap(menu, "Forward/GameButtonsBlock/QuitBtn");
        MissionGame.Frames(10);
        InfoPopup question = Object.FindObjectOfType<InfoPopup>();
        MissionGame.Tap(Button(question, Zenmetor.Localization.Strings.GetString("IDS_YES_BTN")).gameObject);

        Assert.True(MissionGame.Until(() => Application.loadedLevelName == "maps", 600));
        Assert.Equal("MQ", GameStatistic.GetValueString("mission_result"));

        // the home screen's settings then show the map's buttons
        Assert.True(MissionGame.Until(() => MainSingleton.NUI.screen is HomeScreen && MainSingleton.NUI.screen.gameObject.activeInHierarchy, 600));
        MissionGame.Tap(MainSingleton.NUI.screen, "Bottom/AnimationBottom/Buttons/SettingsButton");
        menu = Object.FindObjectOfType<SettingsPopup>();
        Assert.True(menu.transform.Find("Forward/MapButtonsBlock").gameObject.activeSelf);
        Assert.False(menu.transform.Find("Forward/GameButtonsBlock").gameObject.activeSelf);
    }

    // Before the tutorial's second combat is done, the menu has no Quit; its Resume gives the tutorial's HUD back.
    [Fact]
    public void TheMissionMenuHasNoQuitDuringTheTutorial()
    {
        TutorialRoot.CreateAndStart(LevelBuilderUtility.TUTORIAL_FILE_NAMES[0]);
        MissionGame.TapUntilFighting(600);
        MissionGame.Frames(2);

        MissionGame.Tap(HUD_Controller.Instance.transform.Find("PauseButton").gameObject);

        SettingsPopup menu = Object.FindObjectOfType<SettingsPopup>();
        Assert.False(menu.transform.Find("Forward/GameButtonsBlock/QuitBtn").gameObject.activeSelf);
        Assert.True(menu.transform.Find("Forward/GameButtonsBlock/ResumeBtn").gameObject.activeSelf);
        MissionGame.Tap(menu, "Forward/GameButtonsBlock/ResumeBtn");
        Assert.Single(Object.FindObjectsOfType<TutorialHUD>());
    }

    // The phone sends the game to the background in a fight: the save is written then.
    [Fact]
    public void TheApplicationSentToTheBackgroundInAFightWritesTheSave()
    {
        StartAndFight("KillN");
        MainSingleton.PlayerData.HCGift = 3;

        Engine.ApplicationPause(true);
        Assert.False(StorageManagerCached.Dirty);
        Engine.ApplicationPause(false);
        MissionGame.Frames(2);

        MissionGame.Restart();
        Assert.Equal(3, MainSingleton.PlayerData.HCGift);
    }

    [Fact]
    public void TheColonelsDialogAndObjectiveOpenOnceBeforeTheFight()
    {
        int dialogs = 0, objectives = 0;
        MainSingleton.NUI.windowManager.onWindowOpen += w =>
        {
            if (w is StorylineDialogWindow) dialogs++;
            if (w is Mission3DObjectiveWindow) objectives++;
        };

        MissionGame.Mission("SpecialTarget").StartMission();
        StorylineDialogWindow dialog = null;
        MissionGame.Until(delegate
        {
            dialog = Object.FindObjectOfType<StorylineDialogWindow>();
            if (dialog != null) return true;
            MissionGame.TapUntilFighting(1);
            return false;
        }, 600);
        MissionGame.Frames(30);

        // the first replica is the sergeant's, on the left plate: his portrait shows
        Transform plate = dialog.transform.Find("Left/infoPopupDialog1");
        Assert.True(plate.Find("Speakersergeant").gameObject.activeSelf);
        Assert.False(plate.Find("Speakerprivate").gameObject.activeSelf);

        MissionGame.TapUntilFighting(600);
        MissionGame.Frames(30);
        Assert.True(LevelRoot.IsGameplayStarted);
        Assert.Equal(1, dialogs);
        Assert.Equal(1, objectives);
        Assert.Null(Object.FindObjectOfType<StorylineDialogWindow>());
    }

    [Fact]
    public void KillsCountTheirHitZoneAndMultiKillsWithTheirRewards()
    {
        StartAndFight("KillN");
        Assert.True(MissionGame.Until(() => MissionGame.LivingEnemies().Count == 3, 600));
        List<AIBehaviour> enemies = MissionGame.LivingEnemies();
        int killedBefore = MainSingleton.PlayerData.NumKilledEnemies;

        // a rifle's bullet in the head of the first, then one blast that kills the two others
        Collider head = System.Array.Find(enemies[0].GetComponentsInChildren<Collider>(), c => c.name.Contains("Bip01 Head"));
        enemies[0].SendMessage("OnHit", new HitDescriptor { damage = 10000f, projectileOwner = WeaponOwner.Player, weaponType = WeaponType.RIFLE, colliders = new[] { head }, position = head.transform.position, sourcePosition = PlayerRoot.Position });
        HitDescriptor blast = new HitDescriptor { damage = 10000f, projectileOwner = WeaponOwner.Player, weaponType = WeaponType.ROCKET_LAUNCHER, sourcePosition = PlayerRoot.Position };
        enemies[1].SendMessage("OnHit", blast);
        enemies[2].SendMessage("OnHit", blast);

        Assert.True(MissionGame.Until(() => Object.FindObjectOfType<MissionFinalPopup>() != null, 600));
        MissionGame.Frames(60);
        Dictionary<string, string> bonuses = new Dictionary<string, string>();
        MissionFinalPopup popup = Object.FindObjectOfType<MissionFinalPopup>();
        for (int i = 1; i <= 6; i++)
        {
            Transform bonus = popup.transform.Find("All/Base/Rewards/Bonus" + i);
            if (bonus != null && bonus.gameObject.activeSelf) bonuses[bonus.Find("Name").GetComponent<UILabel>().text] = bonus.Find("Amount").GetComponent<UILabel>().text;
        }
        Assert.Equal("X1", bonuses[Zenmetor.Localization.Strings.GetString("HEADSHOT")]);
        Assert.Equal("X0", bonuses[Zenmetor.Localization.Strings.GetString("HEARTSHOT")]);
        Assert.Equal("X1", bonuses[Zenmetor.Localization.Strings.GetString("MULTIKILL")]);
        Assert.Equal(killedBefore + 3, MainSingleton.PlayerData.NumKilledEnemies);
    }

    [Fact]
    public void AWonMissionCarriesItsIdToAnalyticsAndTheSave()
    {
        UnityEngine.Object.DestroyImmediate(new GameObject("Boot").AddComponent<Boot>().gameObject); // its Awake starts the analytics
        ServiceLog.Clear();
        StartAndFight("KillN");
        string id = GameAnalytics.KontagentMissionID(MissionGame.Mission("KillN"));
        Assert.NotEqual("", id);
        // the "gameplay" navigation names the mission being loaded
        Assert.Contains(ServiceLog.Entries, e => e.Contains("st2=NAVIGATION") && e.Contains("destination=gameplay") && e.Contains("last_pve=" + id + ","));

        MissionGame.KillEnemies(2, 600);
        Assert.True(MissionGame.Until(() => Object.FindObjectOfType<MissionFinalPopup>() != null, 600));
        MissionGame.Frames(2);

        Assert.Equal(1, GameStatisticAnalytics.GetMissionCompletedCount(id));
        Assert.Equal(0, GameStatisticAnalytics.GetMissionCompletedCount(""));
        MissionGame.Restart();
        Assert.Equal(1, GameStatisticAnalytics.GetMissionCompletedCount(id));
    }

    [Fact]
    public void AMissionStartsWithoutAskingForAssetsWithoutAName()
    {
        List<string> warnings = new List<string>();
        Application.LogCallback onLog = (condition, stack, type) => { if (condition.StartsWith("ResourcesManager: no asset")) warnings.Add(condition); };
        Application.logMessageReceived += onLog;
        StartAndFight("KillN");
        MissionGame.Until(() => MissionGame.LivingEnemies().Count == 3, 600);
        Application.logMessageReceived -= onLog;

        Assert.DoesNotContain("ResourcesManager: no asset ", warnings);
    }

    // Normandy's story won, the region's skirmish shows on its map and is picked with its title.
    [Fact]
    public void TheGrindMissionHasItsIconAndTitleOnTheMap()
    {
        foreach (MissionData mission in Singleton<MissionsHelper>.Instance.GetMissionsData(0))
            if (mission.Class == MissionClass.STORY) MainSingleton.LevelProgression.AddLevelToList(mission.MissionName);
        Application.LoadLevel("maps");
        MissionGame.Frames(60);
        MissionsScreen screen = MainSingleton.NUI.OpenMissionsScreen();
        MissionGame.Frames(5);

        screen.SelectMission(MissionClass.GRIND, WeaponType.NONE);

        Assert.Contains(Object.FindObjectsOfType<MapIcon>(), icon => icon.missionClass == MissionClass.GRIND && icon.transform.parent.name == "Grind");
        Assert.Equal(Zenmetor.Localization.Strings.GetString("IDS_GRIND_CLASS_NAME"), MissionGame.Label(screen, "Right/InfoPanel/Unlocked/MissionInfo/MissionTitleLabel").text);
    }

    // A won grind replays the next passed ladder mission of its pool (LadderIdForGrind) under the grind's name and
    // rewards; the missions screen opens after each won grind, and a restart on that save reaches the home screen.
    [Fact]
    public void AGrindWonOnceReplaysAPassedLadderMissionOfItsPool()
    {
        PastTheTutorial();
        foreach (MissionData mission in Singleton<MissionsHelper>.Instance.GetMissionsData(0))
            if (mission.Class == MissionClass.STORY) MainSingleton.LevelProgression.AddLevelToList(mission.MissionName);
        MainSingleton.LevelProgression.AddLevelToList("KillN");
        Application.LoadLevel("maps");
        foreach (string played in new[] { "NormandyGrind", "KillN" })
        {
            MissionGame.Frames(60);
            MissionsScreen screen = MainSingleton.NUI.OpenMissionsScreen();
            MissionGame.Frames(5);
            screen.SelectMission(MissionClass.GRIND, WeaponType.NONE);
            MissionGame.Tap(screen, "Right/InfoPanel/Unlocked/StartButton");
            MissionGame.TapUntilFighting(600);
            MissionData playing = LevelRoot.Instance.LoadedMissionData;
            Assert.Equal("NormandyGrind " + played, playing.MissionName + " " + playing.BaseMissionName);
            Assert.Equal(MissionGame.Mission("NormandyGrind").RewardsSC, playing.RewardsSC);
            MissionGame.KillEnemies(2, 600);
            Assert.True(MissionGame.Until(() => Object.FindObjectOfType<MissionFinalPopup>() != null, 3000));
            MissionGame.Tap(Object.FindObjectOfType<MissionFinalPopup>(), "All/Base/ContinueButtonWin");
            Assert.True(MissionGame.Until(() => Application.loadedLevelName == "maps", 600));
        }
        MissionGame.Restart();
        Application.LoadLevel("maps");
        Assert.True(MissionGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 600));
    }

    [Fact]
    public void TheTutorialLoadsOverTheGiftsPopup()
    {
        List<string> exceptions = new List<string>();
        // (the popup's gold particles, with no currency label on screen to fly to, log theirs: not this job's)
        Application.LogCallback onLog = (condition, stack, type) => { if (type == LogType.Exception && !stack.Contains("CustomEarnMoneyParticleSystem")) exceptions.Add(condition + stack); };
        Application.logMessageReceived += onLog;
        Application.LoadLevel("boot");
        Assert.True(MissionGame.Until(() => Object.FindObjectOfType<StorylineTextWindow>() != null, 900));
        MainSingleton.NUI.ShowCurrencyDeliveredPopup(25, Utils.HardCurrencyName());
        MissionGame.Frames(30);

        MissionGame.TapUntilFighting(900);
        Application.logMessageReceived -= onLog;

        Assert.Empty(exceptions);
        Assert.Equal("Tutorial", LevelRoot.Instance.LoadedMissionData.MissionName);
    }
}
