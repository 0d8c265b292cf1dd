using UnityEngine;
using Xunit;

// The missions' jobs, driven frame by frame as the host drives them: a mission is picked and started, its action tree
// runs, a win or a loss ends it with the final popup, the first start runs the tutorial, a region's story is told once.
public class MissionJobsTests
{
    public MissionJobsTests()
    {
        MissionGame.NewPlayer();
    }

    static MissionFinalPopup FinalPopup()
    {
        return Object.FindObjectOfType<MissionFinalPopup>();
    }

    static UILabel Label(Component root, string path)
    {
        Transform t = root.transform.Find(path);
        return t != null ? t.GetComponent<UILabel>() : null;
    }

    static void StartAndFight(string missionName)
    {
        MissionGame.Mission(missionName).StartMission();
        MissionGame.TapUntilFighting(600);
        Assert.True(LevelRoot.IsGameplayStarted);
        MissionGame.Frames(2);
    }

    [Fact]
    public void AMissionPickedOnTheMapStartsInItsScene()
    {
        Application.LoadLevel("maps");
        MissionGame.Frames(60);
        MissionsScreen screen = MainSingleton.NUI.OpenMissionsScreen();

        screen.SelectMission(MissionClass.LADDER, WeaponType.RIFLE);
        screen.ClickStartButton();
        MissionGame.TapUntilFighting(600);

        Assert.Equal("normandy_1", Application.loadedLevelName);
        Assert.Equal("KillN", LevelRoot.Instance.LoadedMissionData.MissionName);
        Assert.Equal(1, LevelRoot.Instance.Blockings.Length);
        Assert.Equal("Blocking_KillN", LevelRoot.CurrentBlocking.GetDebugName());
    }

    [Fact]
    public void TheMissionsActionTreeRunsItsNodes()
    {
        StartAndFight("KillN");

        Blocking blocking = (Blocking)LevelRoot.CurrentBlocking;
        ANode_AIHumanSpawner spawner = blocking.CollectTreeElements<ANode_AIHumanSpawner>()[0];
        Cond_KillN killN = blocking.CollectTreeElements<Cond_KillN>()[0];
        Assert.True(spawner.GetComponent<GameplayNode>().IsActive());
        Assert.Equal(2, killN.n);
        Assert.True(MissionGame.Until(() => MissionGame.LivingEnemies().Count == 3, 600));
        Assert.False(blocking.CollectTreeElements<ANode_Win>()[0].IsActivated());
    }

    [Fact]
    public void TheHudShowsTheKillCounterAndTheTimer()
    {
        StartAndFight("Timer");
        HUD_Controller hud = HUD_Controller.Instance;
        UILabel counter = Label(hud, "Counters/counterHigh");
        UILabel timer = Label(hud, "TimerPanel/text");

        MissionGame.Frames(30);
        Assert.Equal(Zenmetor.Localization.Strings.GetString("Killed") + " 0/3", counter.text);
        Assert.StartsWith("00:2", timer.text);

        MissionGame.KillEnemies(1, 600);
        MissionGame.Frames(2);
        Assert.Equal(Zenmetor.Localization.Strings.GetString("Killed") + " 1/3", counter.text);
    }

    [Fact]
    public void TheEscapeMissionsCounterCountsTheEscaped()
    {
        StartAndFight("Escape");
        MissionGame.Frames(30);

        Assert.Equal(Zenmetor.Localization.Strings.GetString("Escaped") + " 0/2", Label(HUD_Controller.Instance, "Counters/counterHigh").text);
    }

    [Fact]
    public void AWinOpensTheFinalPopupWithTheRewardAndSavesTheProgression()
    {
        StartAndFight("KillN");
        int money = MainSingleton.PlayerData.SoftCurrency;

        MissionGame.KillEnemies(2, 600);
        Assert.True(MissionGame.Until(() => FinalPopup() != null, 600));

        MissionFinalPopup popup = FinalPopup();
        Assert.Equal(Zenmetor.Localization.Strings.GetString("VICTORY"), Label(popup, "All/Base/WingsOfWin/Title").text);
        Assert.True(MainSingleton.PlayerData.SoftCurrency >= money + MissionGame.Mission("KillN").RewardSC());
        Assert.True(MainSingleton.LevelProgression.IsMissionPassed("KillN"));

        MissionGame.Tap(popup.transform.Find("All/Base/ContinueButtonWin").gameObject);
        MissionGame.Frames(10);
        Assert.True(MissionGame.Until(() => Application.loadedLevelName == "maps", 600));

        MissionGame.Restart();
        Assert.True(MainSingleton.LevelProgression.IsMissionPassed("KillN"));
    }

    // The kill-all mission's blocking brings a tank with its soldiers: the level's log shows both spawn, their states
    // as they change and each soldier's death counted; the soldiers dead, the mission is won.
    [Fact]
    public void TheKillAllMissionsTankAndSoldiersShowInTheLog()
    {
        System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
        Application.LogCallback onLog = (condition, stack, type) => log.Add(condition);
        Application.logMessageReceived += onLog;
        StartAndFight("KillAll");

        Assert.True(MissionGame.Until(() => log.Exists(l => l.StartsWith("AI state: EnemyHeavyVehicle2") && l.Contains(" GunFire ")), 60 * 20));
        Assert.Contains(log, l => l.StartsWith("AI spawned: enemy EnemyHeavyVehicle2 at (-10.0, 0.0, 60.0)"));
        Assert.Contains(log, l => l.StartsWith("AI state: EnemyHeavyVehicle2") && l.Contains(" Move "));
        Assert.Contains(log, l => l.StartsWith("AI state: EnemyStandard") && l.Contains(" FirepointLoop "));

        int killed = 0;
        Assert.True(MissionGame.Until(delegate
        {
            foreach (AIBehaviour enemy in MissionGame.LivingEnemies())
            {
                if (enemy is AIHumanBehaviour_Wrapper) { MissionGame.Kill(enemy); killed++; }
            }
            return FinalPopup() != null;
        }, 600));
        Assert.Equal(2, killed);
        Assert.Contains(log, l => l.StartsWith("AI died: enemy EnemyStandard") && l.EndsWith("(enemies killed: 2)"));
        Assert.Contains(MissionGame.LivingEnemies(), e => e is AITankBehaviour_Wrapper);
        Assert.True(MainSingleton.LevelProgression.IsMissionPassed("KillAll"));
        Application.logMessageReceived -= onLog;
    }

    // The region's heroic event (HeroicEvents.xml) puts its icon on the map once the server's time is known; the icon
    // opens the event's popup (its rules on their first page), its mission plays as a heroic copy of its mission (its
    // start spending its energy), and a win moves the event on.
    [Fact]
    public void AHeroicEventShowsOnTheMapAndItsMissionPlays()
    {
        ServerTimeHelper.SetServerTime(TestProcess.ServerTime); // as the game server tells it
        Application.LoadLevel("maps");
        MissionGame.Frames(60);
        MissionsScreen screen = MainSingleton.NUI.OpenMissionsScreen();
        MissionGame.Frames(5);

        MapIcon icon = System.Array.Find(Object.FindObjectsOfType<MapIcon>(), i => i.missionClass == MissionClass.HEROIC_DAILY);
        Assert.NotNull(icon);
        MissionGame.Tap(icon.gameObject);
        HeroicPopup popup = Object.FindObjectOfType<HeroicPopup>();
        Assert.True(HeroicPopup.IsOpened());
        Assert.Equal("HEROIC NORMANDY", Label(popup, "Title").text);
        Assert.Single(popup.GetComponentsInChildren<HeroicPopupSlot>());
        // the rules open on their first (and only) page; NEXT stays there
        Assert.Equal("HEROIC EVENT", Label(popup, "Rules/Label").text);
        Assert.Equal("NEXT", Label(popup, "Rules/ButtonNext/Label1").text);
        MissionGame.Tap(popup, "Rules/ButtonNext");
        Assert.Equal("Win the heroic mission before the day's reset.", Label(popup, "Rules/Label2").text);
        MissionGame.Tap(popup.transform.Find("CloseButton").gameObject);
        Assert.False(HeroicPopup.IsOpened());

        screen.ClickStartButton();
        MissionGame.TapUntilFighting(600);
        Assert.Equal("heroic_normandy", LevelRoot.Instance.LoadedMissionData.HeroicEventId);
        Assert.Equal(MissionClass.HEROIC_DAILY, LevelRoot.Instance.LoadedMissionData.Class);
        // its start spent the heroic mission's energy
        Assert.Equal(PlayerHelper.EnergyMax - 1, MainSingleton.PlayerData.EnergySum);
        MissionGame.KillEnemies(2, 600);
        Assert.True(MissionGame.Until(() => FinalPopup() != null, 600));
        Assert.Equal(1, MainSingleton.LevelProgression.GetHeroicEventProgress(0));
    }

    [Fact]
    public void RunningOutOfTimeOpensTheFinalPopupAsFailed()
    {
        StartAndFight("Timer");

        Assert.True(MissionGame.Until(() => FinalPopup() != null, 60 * 30));

        Assert.Equal(Zenmetor.Localization.Strings.GetString("DEFEAT"), Label(FinalPopup(), "All/Base/WingsOfLoose/Title").text);
        Assert.False(MainSingleton.LevelProgression.IsMissionPassed("Timer"));
    }

    [Fact]
    public void ThePlayersDeathOpensTheFinalPopupAsFailed()
    {
        StartAndFight("KillAll");
        // out of cover, where the enemies' bullets hit
        GameMessenger.Send(GameMessenger.Messages.InputButtonDown, GameInput.Buttons.Cover);
        GameMessenger.Send(GameMessenger.Messages.InputButtonUp, GameInput.Buttons.Cover);
        MissionGame.Frames(30);

        HitDescriptor hit = new HitDescriptor { damage = 100000f, projectileOwner = WeaponOwner.EnemyHuman, weaponType = WeaponType.AIHUMAN_RIFLE, sourcePosition = PlayerRoot.Position + Vector3.forward * 20f };
        MissionGame.Until(delegate
        {
            if (PlayerRoot.IsAlive) SingletonMonoBehaviour<PlayerRoot>.Instance.SendMessage("OnHit", hit);
            return FinalPopup() != null;
        }, 900);

        Assert.False(PlayerRoot.IsAlive);
        Assert.NotNull(FinalPopup());
        Assert.Equal(Zenmetor.Localization.Strings.GetString("DEFEAT"), Label(FinalPopup(), "All/Base/WingsOfLoose/Title").text);
        Assert.False(MainSingleton.LevelProgression.IsMissionPassed("KillAll"));
    }

    [Fact]
    public void TheFirstStartRunsTheTutorialToItsEnd()
    {
        Application.LoadLevel("boot");
        Assert.True(MissionGame.Until(() => MainSingleton.TutorialRoot != null, 900));
        Assert.False(TutorialRoot.IsMainCompleted());

        MissionGame.TapUntilFighting(900);
        Assert.Equal("Tutorial", LevelRoot.Instance.LoadedMissionData.MissionName);
        MissionGame.Frames(2);
        Assert.Equal(WeaponType.RIFLE, PlayerWeaponRoot.Type);
        UILabel hint = Label(Object.FindObjectOfType<TutorialHUD>(), "Hint/text");
        Assert.Equal(Zenmetor.Localization.Strings.GetString("IDS_TUTORIAL_FIRE"), hint.text);
        // the tutorial's tree keeps the player's health at 20 at least: an enemy's killing shot can't lose it
        PlayerRoot.DoDamage(PlayerMissionJobsTests.EnemyBullet(1000f));
        Assert.True(PlayerRoot.IsAlive);
        Assert.Equal(0.2f, PlayerRoot.HealthPercentage, 3);

        // the player taps the fire button until the enemies in his sights are dead
        GameObject fire = HUD_Controller.Instance.transform.Find("FireButton").gameObject;
        int frame = 0;
        Assert.True(MissionGame.Until(delegate
        {
            if (++frame % 30 == 0 && FinalPopup() == null) UICamera.Tap(fire);
            return FinalPopup() != null;
        }, 1800));

        Assert.True(TutorialRoot.IsFirstCombatCompleted());
        Assert.True(TutorialRoot.IsMainCompleted());
        Assert.Null(MainSingleton.TutorialRoot);
        // NEXT shows the map with no tutorial HUD over it, and in the next mission the player can be killed
        MissionGame.Tap(FinalPopup(), "All/Base/ContinueButtonWin");
        Assert.True(MissionGame.Until(() => MainSingleton.NUI.screen is MissionsScreen && Object.FindObjectOfType<LoadingWindow>() == null, 600));
        Assert.Null(Object.FindObjectOfType<TutorialHUD>());
        StartAndFight("KillN");
        PlayerRoot.DoDamage(PlayerMissionJobsTests.EnemyBullet(1000f));
        Assert.False(PlayerRoot.IsAlive);

        MissionGame.Restart();
        Assert.True(TutorialRoot.IsMainCompleted());
    }

    [Fact]
    public void ARegionsStoryIsToldBeforeItsFirstMissionOnly()
    {
        MissionGame.Mission("KillN").StartMission();
        MissionGame.Frames(5);
        StorylineTextWindow story = Object.FindObjectOfType<StorylineTextWindow>();
        Assert.NotNull(story);
        Assert.Equal(Zenmetor.Localization.Strings.GetString("IDS_STORY_NORMANDY_TEXT"), Label(story, "Text").text);
        MissionGame.TapUntilFighting(600);
        Assert.Equal("KillN", LevelRoot.Instance.LoadedMissionData.MissionName);

        MissionGame.Restart();
        MissionGame.Mission("KillAll").StartMission();
        MissionGame.Frames(5);
        Assert.Null(Object.FindObjectOfType<StorylineTextWindow>());

        MissionGame.Restart();
        MissionGame.Mission("ArdennesKillN").StartMission();
        MissionGame.Frames(5);
        Assert.NotNull(Object.FindObjectOfType<StorylineTextWindow>());
    }

    // The map's stationary-gun ladder (MapIcons.xml) plays its mission on the blocking whose white box makes the gun
    // of the mission's weapon type: the player moves to the gun's vantage point, takes the gun, and its bullets hurt
    // the enemies by its damage.
    [Fact]
    public void TheStationaryGunMissionGivesThePlayerTheGunThatHurtsByItsDamage()
    {
        Application.LoadLevel("maps");
        MissionGame.Frames(60);
        MissionsScreen screen = MainSingleton.NUI.OpenMissionsScreen();
        MissionGame.Frames(5);
        MissionGame.Tap(System.Array.Find(Object.FindObjectsOfType<MapIcon>(), i => i.weaponType == WeaponType.STATIONARY_BROWING).gameObject);
        MissionGame.Tap(screen, "Right/InfoPanel/Unlocked/StartButton");
        MissionGame.TapUntilFighting(600);
        Assert.Equal("StationaryBrowning", LevelRoot.Instance.LoadedMissionData.MissionName);
        Assert.True(MissionGame.Until(() => MissionGame.LivingEnemies().Count == 3, 600));
        foreach (AIBehaviour enemy in MissionGame.LivingEnemies())
            enemy.GetComponentInChildren<Collider>().transform.root.gameObject.AddComponent<PlayerMissionJobsTests.HitRecorder>();

        Transform hud = HUD_Controller.Instance.transform;
        MissionGame.Tap(hud.Find("MoveRightButton").gameObject);
        MissionGame.Frames(120);
        StationaryGun gun = ((Blocking)LevelRoot.CurrentBlocking).VantagePoints[1].PlacedStationaryGun;
        Assert.Same(gun, PlayerWeaponRoot.CurrentWeaponBehaviour);
        Assert.Equal(WeaponType.STATIONARY_BROWING, gun.WeaponType);
        MissionGame.Drag(hud.Find("FireButton").gameObject, Vector2.zero, 60);

        var hits = new System.Collections.Generic.List<HitDescriptor>();
        foreach (PlayerMissionJobsTests.HitRecorder recorder in Object.FindObjectsOfType<PlayerMissionJobsTests.HitRecorder>())
            hits.AddRange(recorder.Hits);
        Assert.NotEmpty(hits);
        Assert.All(hits, h => Assert.Equal(Singleton<WeaponManager>.Instance.GetWeaponById("M1Garand").Damage1, h.damage));
    }
}
