// The player's jobs in a mission, driven frame by frame as the host drives them.
using System;
using System.Collections.Generic;
using System.IO;
using Normandy.Player;
using UnityEngine;
using Xunit;

public class PlayerMissionJobsTests
{
    // Records the hits that reach its object, as an enemy's OnHit would.
    public class HitRecorder : MonoBehaviour
    {
        public readonly List<HitDescriptor> Hits = new List<HitDescriptor>();

        void OnHit(HitDescriptor hit) { Hits.Add(hit); }
    }

    readonly VantagePoint[] _points;
    readonly List<GameMessenger.Messages> _sent = new List<GameMessenger.Messages>();

    // A level as a mission scene holds it, started on a fresh save as Boot leaves the game: one blocking (an empty
    // action tree) with three vantage points in a row (the middle one in cover, where the player arrives); the level root with the
    // components that the scene gives it, whose LevelCreator makes the camera, the player and the weapon and, with no
    // loading screen, starts the fight as its tap would.
    public PlayerMissionJobsTests()
    {
        TestProcess.Install("player");
        NormandyQualityRenderSettings.PostEffectsSet = NormandyQualityRenderSettings.EPostEffectsSet.Full; // a device that shows them
        SingletonSpawningMonoBehaviour<MainSingleton>.Get();
        // What Boot's start of the gameplay keeps for every level and no level makes: the bullet camera's bullet.
        Utils.Helper_InstantiateIfNotPresent<SuperBullet>();
        SuperBullet.Hide();
        Utils.Helper_InstantiateIfNotPresent<TrailsCacher>();
        // The player takes his rifle into the mission, as the missions screen gives it to him.
        MainSingleton.PlayerData.CurrentWeapon = MainSingleton.PlayerData.GetWeaponDataForType(WeaponType.RIFLE);
        new GameObject("GameInput").AddComponent<GameInput>();
        new GameObject("PowerupRoot").AddComponent<PowerupRoot>();
        new GameObject("AIFactory").AddComponent<AIFactory>();

        GameObject level = new GameObject("Level");
        GameObject blockings = new GameObject(BlockingsList.BLOCKINGS_LIST_GAMEOBJECT_NAME);
        blockings.transform.parent = level.transform;
        blockings.AddComponent<BlockingsList>();
        Blocking blocking = new GameObject("Blocking_01").AddComponent<Blocking>();
        blocking.transform.parent = blockings.transform;
        GameObject start = new GameObject("ANode_Start");
        start.transform.parent = blocking.transform;
        start.AddComponent<ANode_Base>();
        GameObject tree = new GameObject("GameplayTree");
        tree.transform.parent = blocking.transform;
        tree.AddComponent<GameplayTree>()._rootNode = start.AddComponent<GameplayNode>();
        _points = new VantagePoint[3];
        for (int i = 0; i < _points.Length; i++)
        {
            _points[i] = new GameObject("VP" + i).AddComponent<VantagePoint>();
            _points[i].transform.parent = blocking.transform;
            _points[i].transform.position = new Vector3(i * 4f, 0f, 0f);
            _points[i].id = i;
            _points[i].ArrivableVantagePoint = i == 1;
            _points[i].CoverType = i == 1 ? VantagePoint.CoverTypeEnum.CoverSitting : VantagePoint.CoverTypeEnum.CoverNone;
            blocking.AddToStorage(_points[i].gameObject);
        }
        level.AddComponent<LevelRoot>()._blockings = new List<Blocking> { blocking };
        level.AddComponent<LevelComponents>();
        level.AddComponent<LevelRootCoversController>();
        level.AddComponent<GameplayTimeManager>();
        level.AddComponent<WinLoseProcessor>();
        level.AddComponent<WinLoseConditionChecker>();
        level.AddComponent<AIWatcher>();
        level.AddComponent<AIAllySpawnSystem>();

        for (int i = 0; i < 300 && !LevelRoot.IsGameplayStarted; i++) Engine.Frame();
        Engine.Frames(30);
    }

    // The phone's tap on the HUD's button of that input.
    static void Tap(GameInput.Buttons button)
    {
        string name = button == GameInput.Buttons.Left ? "MoveLeft"
            : button == GameInput.Buttons.Right ? "MoveRight"
            : button == GameInput.Buttons.ThrowGrenade ? "Grenade"
            : button.ToString();
        UICamera.Tap(UnityEngine.Object.FindObjectOfType<HUDRoot>().transform.Find("HUD_Offset/HUD_Controller/" + name + "Button").gameObject);
    }

    // A target on the camera's line of fire.
    static HitRecorder TargetAhead()
    {
        Ray ray = CameraRoot.ScreenCenterRay;
        GameObject target = GameObject.CreatePrimitive(PrimitiveType.Cube);
        target.transform.position = ray.origin + ray.direction * 10f;
        target.transform.localScale = Vector3.one * 3f;
        return target.AddComponent<HitRecorder>();
    }

    internal static HitDescriptor EnemyBullet(float damage)
    {
        return new HitDescriptor
        {
            damage = damage,
            projectileOwner = WeaponOwner.EnemyHuman,
            weaponType = WeaponType.AIHUMAN_RIFLE,
            sourcePosition = PlayerRoot.Position + Vector3.forward * 20f
        };
    }

    static void HitPlayer(HitDescriptor hit)
    {
        SingletonMonoBehaviour<PlayerRoot>.Instance.SendMessage("OnHit", hit);
    }

    [Fact]
    public void ThePlayerArrivesInCoverAndMovesBetweenVantagePoints()
    {
        Assert.Same(_points[1], PlayerRoot.CurrentVP);
        Assert.True(PlayerRoot.IsInCover);

        Tap(GameInput.Buttons.Right);
        Engine.Frames(90);
        Assert.Same(_points[2], PlayerRoot.CurrentVP);
    }

    [Fact]
    public void FireLeavesTheClipAndHitsTheTargetAndReloadRefillsIt()
    {
        Tap(GameInput.Buttons.Cover); // stand up
        Engine.Frames(30);
        HitRecorder target = TargetAhead();
        float clip = PlayerWeaponRoot.GetBulletsInClipCurWeapon();

        Tap(GameInput.Buttons.Fire);
        Engine.Frames(30);
        Assert.Equal(clip - 1, PlayerWeaponRoot.GetBulletsInClipCurWeapon());
        Assert.NotEmpty(target.Hits);
        Assert.True(target.Hits[0].damage > 0f);
        Assert.Equal(WeaponOwner.Player, target.Hits[0].projectileOwner);

        Tap(GameInput.Buttons.Reload);
        Engine.Frames(150);
        Assert.True(PlayerWeaponRoot.IsClipFullCurWeapon());
    }

    [Fact]
    public void ADragOnTheAimingButtonTurnsTheSightsOffTheTargetAndBack()
    {
        Tap(GameInput.Buttons.Cover); // stand up
        Engine.Frames(30);
        HitRecorder target = TargetAhead();
        target.transform.position = CameraRoot.ScreenCenterRay.GetPoint(30f); // a man's width, as far as the enemies stand
        target.transform.localScale = Vector3.one * 0.5f;
        GameObject scope = UnityEngine.Object.FindObjectOfType<HUDRoot>().transform.Find("HUD_Offset/HUD_Controller/ScopeButton").gameObject;
        Tap(GameInput.Buttons.Fire);
        Engine.Frames(30);
        Assert.Single(target.Hits);

        GameHost.Drag(scope, new Vector2(600f, 0f), 15); // the sights turn about 2 degrees at the default sensitivity
        Engine.Frames(30);
        Tap(GameInput.Buttons.Fire);
        Engine.Frames(30);
        Assert.Single(target.Hits);

        GameHost.Drag(scope, new Vector2(-400f, 0f), 15); // shorter: the first drag, from the hip, turned the sights less
        Engine.Frames(30);
        Tap(GameInput.Buttons.Fire);
        Engine.Frames(30);
        Assert.Equal(2, target.Hits.Count);
    }

    // The last shot of the clip reloads it without the button, in the weapon's reload time: until then FIRE shoots nothing.
    [Fact]
    public void TheLastShotOfTheClipReloadsWithoutTheButtonInTheReloadTime()
    {
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartReloadWeapon, this);
        Tap(GameInput.Buttons.Cover);
        Engine.Frames(30);
        HitRecorder target = TargetAhead();
        for (int shot = 0; shot < PlayerWeaponRoot.GetClipSizeCurWeapon() && !_sent.Contains(GameMessenger.Messages.PlayerStartReloadWeapon); shot++)
        {
            Tap(GameInput.Buttons.Fire);
            for (int i = 0; i < 30 && !_sent.Contains(GameMessenger.Messages.PlayerStartReloadWeapon); i++) Engine.Frame();
        }
        Assert.True(PlayerWeaponRoot.IsClipEmptyCurWeapon());
        int hits = target.Hits.Count;

        int frames = 0;
        for (; frames < 300 && !PlayerWeaponRoot.IsClipFullCurWeapon(); frames++)
        {
            if (frames % 10 == 5) Tap(GameInput.Buttons.Fire);
            Engine.Frame();
        }
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartReloadWeapon, this);
        Assert.Equal(hits, target.Hits.Count);
        Assert.InRange(frames * Engine.FrameStep, PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime - Engine.FrameStep, PlayerWeaponRoot.CurrentWeaponBehaviour.ReloadTime + 2 * Engine.FrameStep);
    }

    void OnPlayerStartReloadWeapon() { _sent.Add(GameMessenger.Messages.PlayerStartReloadWeapon); }

    [Fact]
    public void AGrenadeIsThrownAndWithoutGrenadesTheStoreSellsThem()
    {
        MainSingleton.PlayerData.GrenadesAmount = 1;
        Tap(GameInput.Buttons.ThrowGrenade);
        Engine.Frames(60);
        Assert.Equal(0, MainSingleton.PlayerData.GrenadesAmount);

        Tap(GameInput.Buttons.ThrowGrenade);
        Engine.Frames(5);
        InMissionStorePopup store = UnityEngine.Object.FindObjectOfType<InMissionStorePopup>();
        Assert.NotNull(store);

        // the first offer bought: paid for, and one of its grenades thrown at once
        ConsumableShopItem offer = MainSingleton.ShopData.ShopConfig.FindItemById("grenades_3") as ConsumableShopItem;
        int money = MainSingleton.PlayerData.SoftCurrency;
        UICamera.Tap(store.transform.Find("BuyButton2").gameObject);
        Engine.Frames(60);
        Assert.Equal(money - offer.price, MainSingleton.PlayerData.SoftCurrency);
        Assert.Equal(offer.count - 1, MainSingleton.PlayerData.GrenadesAmount);
        Assert.Null(UnityEngine.Object.FindObjectOfType<InMissionStorePopup>());
    }

    // An enemy's body on the enemies' layer, standing on the ground.
    static HitRecorder EnemyAt(Vector3 position)
    {
        HitRecorder enemy = TargetAhead();
        enemy.transform.position = position + Vector3.up * 0.5f;
        enemy.transform.localScale = Vector3.one;
        enemy.gameObject.layer = Const.EnemyLayer;
        return enemy;
    }

    [Fact]
    public void AThrownGrenadeLandsAndHurtsTheEnemiesInItsRadiusByItsDamage()
    {
        GameObject ground = new GameObject("Ground"); // the terrain, as the mission scene has it
        BoxCollider box = ground.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, -0.5f, 0f);
        box.size = new Vector3(1000f, 1f, 1000f);
        Vector3 ahead = PlayerRoot.Position + Vector3.forward * 23f;
        HitRecorder near = EnemyAt(ahead + Vector3.left * 1.5f);
        HitRecorder next = EnemyAt(ahead + Vector3.right * 1.5f + Vector3.forward * 2f);
        HitRecorder far = EnemyAt(ahead + Vector3.right * 15f);
        PlayerGrenadeData grenade = Utils.FindPlayerGrenadeData();

        Tap(GameInput.Buttons.ThrowGrenade);
        Engine.Frames(150);
        Assert.Equal(2, MainSingleton.PlayerData.GrenadesAmount);
        Assert.Equal(grenade.Damage, Assert.Single(near.Hits).damage);
        Assert.Equal(grenade.Damage, Assert.Single(next.Hits).damage);
        Assert.Equal(WeaponType.GRENADE, near.Hits[0].weaponType);
        Assert.Empty(far.Hits);
    }

    [Fact]
    public void AStationaryGunAtTheVantagePointIsMannedAndFires()
    {
        TurretData turretData = Singleton<WeaponManager>.Instance.GetWeaponById("Maxon") as TurretData;
        StationaryGun gun = WeaponFactory.Create(turretData) as StationaryGun;
        gun.SetCameraBinding(new CameraBinding
        {
            Positioning = new CameraRoot.CameraParameters { BindPositionTransform = new GameObject("GunCamera").transform, BindTargetTransform = new GameObject("GunTarget").transform }
        });
        _points[2].PlacedStationaryGun = gun;

        Tap(GameInput.Buttons.Right);
        Engine.Frames(120);
        Assert.Same(gun, PlayerWeaponRoot.CurrentWeaponBehaviour);

        float clip = PlayerWeaponRoot.GetBulletsInClipCurWeapon();
        HitRecorder enemy = EnemyAt(CameraRoot.ScreenCenterRay.GetPoint(20f) - Vector3.up * 0.5f);
        GameObject fire = UnityEngine.Object.FindObjectOfType<HUDRoot>().transform.Find("HUD_Offset/HUD_Controller/FireButton").gameObject;
        fire.SendMessage("OnPress", true); // the fire button held for a second
        Engine.Frames(30);
        fire.SendMessage("OnPress", false);
        Engine.Frames(10);
        Assert.True(PlayerWeaponRoot.GetBulletsInClipCurWeapon() < clip);
        // its explosive rounds blow up at the enemy and hurt him by the gun's damage
        Assert.NotEmpty(enemy.Hits);
        Assert.Equal(turretData.Damage1, enemy.Hits[0].damage);
    }

    [Fact]
    public void AHitHurtsThePlayerAndBlursTheViewAndLowHealthReddensIt()
    {
        Tap(GameInput.Buttons.Cover); // out of cover, where bullets hit
        Engine.Frames(30);
        HitBlurPostEffectSettings hitBlur = CameraRoot.PostProcess.defaultConfiguration.GetComponent<HitBlurPostEffectSettings>();
        LowHealthPostEffectSettings lowHealth = CameraRoot.PostProcess.defaultConfiguration.GetComponent<LowHealthPostEffectSettings>();

        HitPlayer(EnemyBullet(10f));
        Engine.Frame();
        Assert.Equal(0.9f, PlayerRoot.HealthPercentage, 3);
        Assert.True(hitBlur.enabled);
        Assert.False(lowHealth.enabled);

        HitPlayer(EnemyBullet(65f));
        Engine.Frames(2);
        Assert.True(PlayerRoot.LowHealth);
        Assert.True(lowHealth.enabled);
    }

    [Fact]
    public void TheHudShowsThePlayersHealthAndFollowsAHitAndTheGrenades()
    {
        Transform hud = UnityEngine.Object.FindObjectOfType<HUDRoot>().transform.Find("HUD_Offset/HUD_Controller");
        UILabel health = hud.Find("PlayerHealthBar/healthBar/healthText").GetComponent<UILabel>();
        Assert.Equal("100/100", health.text);

        Tap(GameInput.Buttons.Cover); // out of cover, where bullets hit
        Engine.Frames(30);
        HitPlayer(EnemyBullet(10f));
        Engine.Frame();
        Assert.Equal("90/100", health.text);

        MainSingleton.PlayerData.GrenadesAmount = 1;
        Engine.Frame();
        Assert.Equal("1", hud.Find("GrenadeButton/FirstText").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AMedkitHealsByItsConfiguredAmountAndIsKeptAtFullHealth()
    {
        MainSingleton.PlayerData.MedkitsAmount = 2;
        Tap(GameInput.Buttons.Medkit); // at full health: nothing to heal, the medkit kept
        Engine.Frames(2);
        Assert.Equal(2, MainSingleton.PlayerData.MedkitsAmount);

        Tap(GameInput.Buttons.Cover); // out of cover, where bullets hit
        Engine.Frames(30);
        HitPlayer(EnemyBullet(70f));
        Engine.Frame();
        Tap(GameInput.Buttons.Medkit);
        Engine.Frames(2);
        Assert.Equal(1, MainSingleton.PlayerData.MedkitsAmount);
        Assert.Equal(0.3f + Utils.FindPlayerMedkitData().RestoreHealthAmount / 100f, PlayerRoot.HealthPercentage, 3);
        Assert.Equal(50f, Utils.FindPlayerMedkitData().RestoreHealthAmount);
    }

    [Fact]
    public void ThePlayerDiesAndRevives()
    {
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerFallen, this);
        Tap(GameInput.Buttons.Cover);
        Engine.Frames(30);

        HitPlayer(EnemyBullet(1000f));
        Engine.Frames(60);
        Assert.False(PlayerRoot.IsAlive);
        Assert.Contains(GameMessenger.Messages.PlayerFallen, _sent);

        GameMessenger.Send(GameMessenger.Messages.PlayerRevive);
        Engine.Frames(60);
        Assert.True(PlayerRoot.IsAlive);
        Assert.Equal(1f, PlayerRoot.HealthPercentage);
        Assert.True(PlayerRoot.ReadyToChanngeCover);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerFallen, this);
    }

    void OnPlayerFallen() { _sent.Add(GameMessenger.Messages.PlayerFallen); }

    [Fact]
    public void TheLevelFinishesWithTheWinAnimation()
    {
        GameMessenger.Send(GameMessenger.Messages.LastBlockingComplete);
        Engine.Frames(90);
        Assert.True(WinLoseConditionChecker.IsLevelFinished);
        Assert.NotNull(GameObject.Find("WinCamera(Clone)"));
    }

    [Fact]
    public void AKillShotRunsTheBulletCamera()
    {
        DebugRoot.AlwaysEnableBulletCamera = true;
        try
        {
            Tap(GameInput.Buttons.Cover);
            Engine.Frames(30);
            HitRecorder target = TargetAhead();
            Tap(GameInput.Buttons.Fire);
            Engine.Frames(5);
            Assert.True(BulletCamera.Exists);
            Assert.True(Time.timeScale < 1f);

            // the bullet reaches its target in slow motion; the configured time after the hit (real time), the camera
            // and the game's speed come back
            for (int i = 0; i < 1200 && target.Hits.Count == 0; i++) Engine.Frame();
            int framesAfterHit = 0;
            for (; framesAfterHit < 1200 && BulletCamera.Exists; framesAfterHit++) Engine.Frame();
            Assert.False(BulletCamera.Exists);
            Assert.InRange(framesAfterHit * Engine.FrameStep, 0f, SingletonAsset<BulletCameraConfiguration>.Instance.TimeAfterHit + 0.2f);
            Assert.Equal(1f, Time.timeScale);
            Assert.NotEmpty(target.Hits);
        }
        finally
        {
            DebugRoot.AlwaysEnableBulletCamera = false;
        }
    }
}
