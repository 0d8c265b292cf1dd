// Part of the stand-in for the Nanigans ad-attribution SDK, written from the game's callers (NanigansAnalytics):
// events are recorded in the ServiceLog, nothing is sent.
using System.Collections.Generic;

namespace Nanigans
{
    public static class NanigansSDK
    {
        public static void Init(string appId)
        {
            ServiceLog.Add("Nanigans", "init app " + appId);
        }

        public static void TrackEvent(string type, string name, Dictionary<string, string> attributes)
        {
            ServiceLog.Add("Nanigans", "event " + type + "/" + name + " " + ServiceLog.Format(attributes));
        }
    }
}
