using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

// Test helper: the host's part (host/Program.cs) for the tests that run the game: a player on a new install with
// MainSingleton up (the device set up as Boot sets it), the host's scene table (a scene's start components, each on a
// GameObject of its own name; "@Path" is a prefab of Resources that the scene holds as it is), the frames and the
// phone's taps. UIGame and MissionGame are this with their own steps.
public class GameHost
{
    public static void NewPlayer()
    {
        TestProcess.Install("game");
        Launch();
    }

    // The application quits and starts again on the same save.
    public static void Restart()
    {
        TestProcess.Restart();
        Launch();
    }

    static void Launch()
    {
        Engine.SceneLoader = LoadScene;
        // what Boot's Awake does first: the device's quality, Android's back key
        NormandyQualityRenderSettings.SetupQualityCategoryForCurrentDevice();
        AndroidUtils.Init();
        MainSingleton.Get();
        Engine.Frames(2);
    }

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

    public static void Frames(int count)
    {
        Engine.Frames(count);
    }

    // Runs frames until the condition holds (at most the given number), each frame a millisecond apart at least, so that
    // what the condition waits for on another thread (a server's answer) has time as on a device, on a slow machine too.
    public static bool Until(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            Engine.Frame();
            Thread.Sleep(1);
        }
        return condition();
    }

    public static void Tap(GameObject target)
    {
        UICamera.Tap(target);
        Engine.Frame();
    }

    // The host's drag: a finger pressed on the object, moved by delta (screen pixels) over the frames, lifted.
    public static void Drag(GameObject target, Vector2 delta, int frames)
    {
        UICamera.Press(target);
        for (int i = 0; i < frames; i++)
        {
            UICamera.Drag(delta / frames);
            Engine.Frame();
        }
        UICamera.Release();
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
