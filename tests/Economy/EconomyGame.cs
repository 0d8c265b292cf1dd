using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Test helper: a player on a fresh save with the game's economy up (MainSingleton and its services), on a server
// clock that the test sets, with the shipped configs under Assets/Configs/XML.
public static class EconomyGame
{
    public static readonly DateTime Start = new DateTime(2015, 6, 1, 12, 0, 0, DateTimeKind.Utc);

    public static void NewPlayer()
    {
        Engine.Reset();
        Application.runFolder = Path.Combine(Path.GetTempPath(), "normandy-economy-" + Guid.NewGuid().ToString("N"));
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

    public static void At(DateTime utc)
    {
        ServerTimeHelper.SetServerTime(utc);
    }

    public static void Frames(int count)
    {
        Engine.Frames(count);
    }

    public static T Item<T>(string id) where T : ShopConfigItem
    {
        return (T)MainSingleton.ShopData.ShopConfig.FindItemById(id);
    }

    private static void Launch()
    {
        StorageManagerCached.Reset();
        // A fresh start: no services, and no story open, that an earlier test left behind.
        SingletonSpawningMonoBehaviour<MainSingleton>.DestroyInstance();
        typeof(Storyline).GetField("_counter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Singleton<WeaponManager>.DestroyInstance();
        MainSingleton.Get();
        // The server's time comes after the services start (ComponentsSingleton forgets any earlier one).
        ServerTimeHelper.SetServerTime(Start);
        Engine.Frames(2);
    }
}
