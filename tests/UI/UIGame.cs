using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Test helper: the host's part for the UI tests. A player on a fresh save with MainSingleton up; the host's scene table
// ("boot" is Boot, "maps" the maps scene's prefab); the phone's taps and the frames.
public static class UIGame
{
    public static void NewPlayer()
    {
        Engine.Reset();
        Application.runFolder = Path.Combine(Path.GetTempPath(), "normandy-ui-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
        Launch();
    }

    // The application quits and starts again on the same save.
    public static void Restart()
    {
        StorageManagerCached.Flush();
        PlayerPrefs.Save();
        Engine.Reset();
        Launch();
    }

    static void Launch()
    {
        Engine.SceneLoader = LoadScene;
        // the statics as a fresh process has them
        AndroidUtils.Init();
        AndroidUtils.Instance.HandleResume();
        BaseHomeScreen.prefetching = false;
        MapFlowScript.SetViewToGoOnStart(MapFlowScript.TypeView.Store);
        StorageManagerCached.Reset();
        Singleton<WeaponManager>.DestroyInstance();
        Singleton<MissionsHelper>.DestroyInstance();
        Singleton<RegionsHelper>.DestroyInstance();
        ServerTimeHelper.SetServerTime(new DateTime(2015, 6, 1, 12, 0, 0, DateTimeKind.Utc));
        MainSingleton.Get();
        Engine.Frames(2);
    }

    static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
    {
        { "boot", new[] { "Boot" } },
        { "maps", new[] { "@Scenes/maps" } },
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

    public static void Tap(Component window, string path)
    {
        Transform t = window.transform.Find(path);
        if (t == null) throw new ArgumentException(window.name + " has no " + path);
        Tap(t.gameObject);
    }

    public static UILabel Label(Component window, string path)
    {
        return window.transform.Find(path).GetComponent<UILabel>();
    }
}
