using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Test helper: the host's part for the mission tests. A player on a fresh save; the host's scene table (a mission
// scene is the level prefab that Assets/Resources/Levels holds under its name, "boot" is Boot); the phone's taps
// and the frames.
public static class MissionGame
{
    public static void NewPlayer()
    {
        Engine.Reset();
        Application.runFolder = Path.Combine(Path.GetTempPath(), "normandy-missions-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
        Launch();
    }

    // The application quits and starts again on the same save.
    public static void Restart()
    {
        StorageManagerCached.Flush();
        Engine.Reset();
        Launch();
    }

    static void Launch()
    {
        Engine.SceneLoader = LoadScene;
        // as Boot's Awake does (the home overlay reads it)
        AndroidUtils.Init();
        StorageManagerCached.Reset();
        Singleton<WeaponManager>.DestroyInstance();
        Singleton<MissionsHelper>.DestroyInstance();
        Singleton<RegionsHelper>.DestroyInstance();
        ServerTimeHelper.SetServerTime(new DateTime(2015, 6, 1, 12, 0, 0, DateTimeKind.Utc));
        MainSingleton.Get();
        Engine.Frames(2);
        // The content pipeline's callback pump is static and its coroutine went with the engine's objects; a call from
        // the main thread starts it again once it has missed a frame (the frame count starts again too: two calls).
        DynamicContent.DependencyRegistration.cbPump.CallOnMainThread(delegate { });
        Engine.Frames(3);
        DynamicContent.DependencyRegistration.cbPump.CallOnMainThread(delegate { });
    }

    // The host's scene table: a scene's start components, each on a GameObject of its own name; "@Path" is a prefab of
    // Resources that the scene holds as it is.
    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { "boot", new[] { "Boot" } },
        { "maps", new[] { "@Scenes/maps" } },
        { "normandy_1", new[] { "@Scenes/normandy_1", "GameInput", "PowerupRoot", "AIFactory" } },
        { "ardennes_1", new[] { "@Scenes/ardennes_1", "GameInput", "PowerupRoot", "AIFactory" } },
    };

    static bool LoadScene(string name)
    {
        string[] starts;
        if (!Scenes.TryGetValue(name, out starts)) return false;
        foreach (string start in starts)
        {
            if (start.StartsWith("@"))
            {
                GameObject prefab = Resources.Load<GameObject>(start.Substring(1));
                if (prefab != null) UnityEngine.Object.Instantiate(prefab).name = prefab.name;
                continue;
            }
            new GameObject(start).AddComponent(typeof(Boot).Assembly.GetType(start));
        }
        return true;
    }

    public static MissionData Mission(string name)
    {
        return Singleton<MissionsHelper>.Instance.GetMissionDataByName(name, string.Empty);
    }

    public static void Frames(int count)
    {
        Engine.Frames(count);
    }

    // Runs frames until the condition holds (at most the given number).
    public static bool Until(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }

    public static void Tap(GameObject target)
    {
        UICamera.Tap(target);
        Engine.Frame();
    }

    // Taps through what stands between the start of a mission and its fight: the region's story, the loading
    // screen's "touch to continue", the mission's dialogs.
    public static void TapUntilFighting(int maxFrames)
    {
        Until(delegate
        {
            if (LevelRoot.IsGameplayStarted) return true;
            foreach (StorylineWindow window in UnityEngine.Object.FindObjectsOfType<StorylineWindow>())
                window.onClick();
            LoadingWindow loading = UnityEngine.Object.FindObjectOfType<LoadingWindow>();
            if (loading != null)
            {
                Transform block = loading.transform.Find("ProgressCenter/InputBlock");
                if (block != null) UICamera.Tap(block.gameObject);
            }
            return false;
        }, maxFrames);
    }

    public static List<AIBehaviour> LivingEnemies()
    {
        return new List<AIBehaviour>(UnityEngine.Object.FindObjectsOfType<AIBehaviour>()).FindAll(e => !e.Ally && e.IsAlive && e.Activated);
    }

    // The player shoots an enemy dead.
    public static void Kill(AIBehaviour enemy)
    {
        HitDescriptor hit = new HitDescriptor
        {
            damage = 10000f,
            projectileOwner = WeaponOwner.Player,
            weaponType = WeaponType.RIFLE,
            position = enemy.transform.position,
            sourcePosition = PlayerRoot.Position
        };
        enemy.SendMessage("OnHit", hit);
    }

    // Kills the enemies as they come until none is left to come (at most the given number of frames).
    public static void KillEnemies(int count, int maxFrames)
    {
        int killed = 0;
        Until(delegate
        {
            foreach (AIBehaviour enemy in LivingEnemies())
            {
                if (killed >= count) break;
                Kill(enemy);
                killed++;
            }
            return killed >= count;
        }, maxFrames);
    }
}
