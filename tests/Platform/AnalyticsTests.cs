using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A start from scene "boot": Boot's Awake starts Kontagent's session and the maker's analytics (once in the
// application's life), and the start's content update reports to both, Kontagent first.
public class AnalyticsTests
{
    public AnalyticsTests() { UIGame.NewPlayer(); }

    [Fact]
    public void BootsContentUpdateReportsToKontagentAndTheMakersAnalytics()
    {
        ServiceLog.Clear();
        List<string> log = new List<string>();

        Application.LoadLevel("boot");
        Assert.True(UIGame.Until(() =>
        {
            log = new List<string>(ServiceLog.Entries);
            return log.Exists(e => e.StartsWith("ZenmetorAnalytics: EVENT {name=START, st1=DLC, st2=BOOT, st3=FORCEDUPDATE"));
        }, 600));

        // KontagentAnalytics passes events on only once its session is started.
        int kontagent = log.FindIndex(e => e.StartsWith("Kontagent: event START st1=DLC st2=BOOT st3=FORCEDUPDATE"));
        int zenmetor = log.FindIndex(e => e.StartsWith("ZenmetorAnalytics: EVENT {name=START, st1=DLC, st2=BOOT, st3=FORCEDUPDATE"));
        Assert.True(kontagent >= 0);
        Assert.True(kontagent < zenmetor);
    }
}
