using System.Linq;
using Xunit;

// Boot's Awake starts the Kontagent session; the game's events then reach Kontagent with their names made safe.
public class AnalyticsTests
{
    [Fact]
    public void SessionStartsAndEventsReachKontagent()
    {
        ServiceLog.Clear();
        KontagentAnalytics.Init();

        KontagentAnalytics.LogEvent("MISSION STARTED!", "PROG", "MISSION_STARTED", null, 3, null, null);

        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("Kontagent: session started"));
        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("Kontagent: event MISSION_STARTED_ st1=PROG st2=MISSION_STARTED st3= level=3"));
    }
}
