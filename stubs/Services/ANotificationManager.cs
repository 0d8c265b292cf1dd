// Part of the stand-in for ANotificationManager, the game maker's Android local notifications plugin, written from
// the game's callers (ANM_Wrapper): it keeps the notifications scheduled while enabled (the switch is kept in
// PlayerPrefs, as the plugin keeps it on the phone) until they are cleared; nothing is shown. Calls go to the
// ServiceLog.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ANotificationManager
{
    const string EnabledKey = "ANotificationManager.Enabled";

    static readonly List<string> s_scheduled = new List<string>();

    public static void Init()
    {
        ServiceLog.Add("ANotificationManager", "init");
    }

    public static bool IsEnabled()
    {
        return PlayerPrefs.GetInt(EnabledKey, 1) != 0;
    }

    public static void SetEnabled(bool enabled)
    {
        PlayerPrefs.SetInt(EnabledKey, enabled ? 1 : 0);
    }

    public static void ScheduleNotificationSecFromNow(int seconds, string message, string uri)
    {
        Schedule("in " + seconds + " s: " + message);
    }

    // message is the name of a text that the plugin ships with the app.
    public static void ScheduleNotificationSecFromNow(string message, int seconds)
    {
        Schedule("in " + seconds + " s: " + message);
    }

    public static void ScheduleNotificationMillisFromEpoch(long millis, string message, string uri)
    {
        Schedule("at " + DateTimeOffset.FromUnixTimeMilliseconds(millis).UtcDateTime.ToString("u") + ": " + message);
    }

    public static void ClearActiveNotifications()
    {
        ServiceLog.Add("ANotificationManager", "active notifications cleared");
    }

    public static void ClearScheduledNotifications()
    {
        s_scheduled.Clear();
        ServiceLog.Add("ANotificationManager", "scheduled notifications cleared");
    }

    static void Schedule(string notification)
    {
        if (!IsEnabled()) return;
        s_scheduled.Add(notification);
        ServiceLog.Add("ANotificationManager", "scheduled " + notification);
    }
}
