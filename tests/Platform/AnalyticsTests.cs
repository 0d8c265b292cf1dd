using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A first start from scene "boot": Boot's Awake starts Kontagent's session and the maker's analytics (once in the
// application's life), and the start's events reach them in order: the content update's to both, then the player's info.
public class AnalyticsTests
{
    public AnalyticsTests() { UIGame.NewPlayer(); }

    [Fact]
    public void AFirstStartLogsItsEventsToKontagentAndTheMakersAnalytics()
    {
        ServiceLog.Clear();

        Application.LoadLevel("boot");
        Assert.True(UIGame.Until(() => MainSingleton.TutorialRoot != null, 3000));

        // KontagentAnalytics passes events on only once its session is started.
        List<string> log = new List<string>(ServiceLog.Entries);
        int kontagent = log.FindIndex(e => e.StartsWith("Kontagent: event START st1=DLC st2=BOOT st3=TRANSACTION"));
        int zenmetor = log.FindIndex(e => e.StartsWith("ZenmetorAnalytics: EVENT {name=START, st1=DLC, st2=BOOT, st3=TRANSACTION"));
        int playerInfo = log.FindIndex(e => e.StartsWith("ZenmetorAnalytics: EVENT {name=GAME_PLAYER_INFO"));
        Assert.True(kontagent >= 0);
        Assert.True(zenmetor > kontagent);
        Assert.True(playerInfo > zenmetor);
    }
}
