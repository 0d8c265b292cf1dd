using System.Linq;
using UnityEngine;
using Xunit;

// MainSingleton runs LocalNotificationsManager; the phone pausing and resuming the game schedules and clears them.
public class LocalNotificationTests
{
    public LocalNotificationTests()
    {
        Engine.Reset();
        SetEnabled(true);
        ServiceLog.Clear();
    }

    // As the settings' switch does.
    static void SetEnabled(bool enabled)
    {
        LocalNotificationsManager.NotificationsEnable = enabled;
        ANM_Wrapper.Init(enabled);
        ANM_Wrapper.Instance.Enable = enabled;
    }

    [Fact]
    public void NotificationIsScheduledOnPauseAndClearedOnResume()
    {
        LocalNotificationsManager.Instance.Run(new LocalNotificationsMessageMaker());
        ServiceLog.Clear();

        Engine.ApplicationPause(true);

        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("ANotificationManager: scheduled in " + LocalNotificationsManager.SECONDS_IN_DAY + " s: "));

        ServiceLog.Clear();
        Engine.ApplicationPause(false);

        Assert.Contains("ANotificationManager: scheduled notifications cleared", ServiceLog.Entries);
        Assert.DoesNotContain(ServiceLog.Entries, e => e.StartsWith("ANotificationManager: scheduled in"));
    }

    [Fact]
    public void NothingIsScheduledWhenThePlayerTurnedNotificationsOff()
    {
        LocalNotificationsManager.Instance.Run(new LocalNotificationsMessageMaker());
        SetEnabled(false);
        try
        {
            ServiceLog.Clear();

            Engine.ApplicationPause(true);

            Assert.DoesNotContain(ServiceLog.Entries, e => e.StartsWith("ANotificationManager: scheduled in"));
        }
        finally
        {
            SetEnabled(true);
        }
    }
}
