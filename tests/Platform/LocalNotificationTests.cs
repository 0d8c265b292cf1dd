using UnityEngine;
using Xunit;

// MainSingleton's start runs LocalNotificationsManager; the phone pausing the game schedules the call-back
// notifications and its coming back clears them, unless the player turned them off in the settings.
public class LocalNotificationTests
{
    public LocalNotificationTests()
    {
        UIGame.NewPlayer();
        ServiceLog.Clear();
    }

    [Fact]
    public void NotificationIsScheduledOnPauseAndClearedOnResume()
    {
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
        SettingsPopup popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);
        UIGame.Tap(popup.GetComponentInChildren<UISettingsToggle>().gameObject);
        ServiceLog.Clear();

        Engine.ApplicationPause(true);

        Assert.Contains("ANotificationManager: scheduled notifications cleared", ServiceLog.Entries);
        Assert.DoesNotContain(ServiceLog.Entries, e => e.StartsWith("ANotificationManager: scheduled in"));
    }
}
