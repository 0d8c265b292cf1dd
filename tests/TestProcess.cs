using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using DynamicContent;
using UnityEngine;
using zenmetor.Gluon;
using Zenmetor.AssetBundles;
using Zenmetor.DynamicContentPipeline;

// Test helper: the tests run one after another in one process, where the game runs in a process of its own each time.
// Start is that process's start: the engine with no objects and the statics that a fresh process has (the ones that
// the game sets once in its life and never resets, each listed here); Install adds a new install's run folder.
public static class TestProcess
{
    public static readonly DateTime ServerTime = new DateTime(2015, 6, 1, 12, 0, 0, DateTimeKind.Utc);

    // The settings (environment) that the test run was given, which a test may change for its own process.
    static readonly string[] Settings = { "NORMANDY_GAME_SERVER", "NORMANDY_CONTENT_URL", "NORMANDY_CRASHLOG_URL" };
    static readonly string[] Given = Array.ConvertAll(Settings, Environment.GetEnvironmentVariable);

    // A new install on a device with the run's settings: a run folder of its own, nothing saved.
    public static void Install(string name)
    {
        Engine.Reset();
        for (int i = 0; i < Settings.Length; i++) Environment.SetEnvironmentVariable(Settings[i], Given[i]);
        Fresh(typeof(ContentLayout));
        Application.runFolder = Path.Combine(Path.GetTempPath(), "normandy-" + name + "-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
        Start();
    }

    // The application quits (its save written) and starts again on the same install.
    public static void Restart()
    {
        StorageManagerCached.Flush();
        PlayerPrefs.Save();
        Start();
    }

    public static void Start()
    {
        Engine.Reset();
        Fresh(typeof(SingletonSpawningMonoBehaviour<MainSingleton>));
        Singleton<WeaponManager>.DestroyInstance();
        Singleton<MissionsHelper>.DestroyInstance();
        Singleton<RegionsHelper>.DestroyInstance();
        Singleton<AIConfiguration>.DestroyInstance();
        Singleton<GameStatisticAnalytics>.DestroyInstance();
        // The content update's wiring: its callback pump and downloads run on an engine object; its folders are the run's.
        AssetBundles.UnloadAll(true);
        Fresh(typeof(DependencyRegistration));
        Fresh(typeof(DynamicContentManager));
        Fresh(typeof(Gluon));
        Fresh(typeof(ZenmetorOnHandler));
        GameInput.AllButtonsOff();
        // What the game does once in a process's life (analytics' sessions, the intro movie, the device's quality), and
        // what it keeps for the rest of it (the game's statistics, the last selections and loads, a purchase in the
        // bank, the shop images' pack downloads). Not the plugins' wrappers: the plugins' stand-ins keep their handlers.
        foreach (Type type in new[]
        {
            typeof(KontagentAnalytics), typeof(ZenmetorAnalytics), typeof(Boot), typeof(GameStatistic), typeof(Loading),
            typeof(HomeScreen), typeof(MissionsScreen), typeof(MapFlowScript), typeof(BaseHomeScreen), typeof(Storyline),
            typeof(AnnoyingPopupsHelper), typeof(BankPopup), typeof(IAPProcessor), typeof(AndroidUtils), typeof(BackKeyManager),
            typeof(Zenmetor.Platform.Events), typeof(PlayerBehaviourTrigger), typeof(BaseQualitySettings),
            typeof(NormandyQualityRenderSettings), typeof(AndroidQualitySettings),
            typeof(Boot).Assembly.GetType("Normandy.Player.PlayerBehaviour_Main"), typeof(ShopItemImage),
        })
            Fresh(type);
        StorageManagerCached.Reset();
        ServerTimeHelper.SetServerTime(ServerTime);
    }

    // A type's statics as a fresh process has them: zero, then its static constructor (called as code: the runtime
    // runs a type's initializer once, and Invoke of it does nothing after that).
    static void Fresh(Type type)
    {
        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (field.IsLiteral) continue;
            // a read-only value the static constructor sets again as it was; a read-only object it would replace
            if (field.IsInitOnly && (field.FieldType == typeof(string) || field.FieldType.IsPrimitive)) continue;
            if (field.IsInitOnly) throw new InvalidOperationException(type + "." + field.Name + " is read-only");
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
        if (type.TypeInitializer == null) return;
        DynamicMethod initializer = new DynamicMethod("Fresh" + type.Name, null, Type.EmptyTypes, type.Module, true);
        ILGenerator il = initializer.GetILGenerator();
        il.Emit(OpCodes.Call, type.TypeInitializer);
        il.Emit(OpCodes.Ret);
        ((Action)initializer.CreateDelegate(typeof(Action)))();
    }
}
