// Part of the stand-in for the game maker's Android analytics library (the Java side that the C# client
// Zenmetor.ZenmetorAnalytic.AnalyticsClientAndroid calls), written from that client: each event is recorded in the
// ServiceLog, nothing is streamed. The user id is made once and kept in PlayerPrefs, as the library keeps its own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ZenmetorAnalytic
{
    public static class AnalyticsJava
    {
        const string UserIdKey = "ZenmetorAnalytic.UserId";

        static int s_heartbeatPeriod;

        public static string GetUserID()
        {
            string id = PlayerPrefs.GetString(UserIdKey, "");
            if (id.Length == 0)
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(UserIdKey, id);
            }
            return id;
        }

        public static void SetHeartbeatPeriod(int seconds)
        {
            s_heartbeatPeriod = seconds;
        }

        public static void Send(string eventType, IDictionary<string, object> fields)
        {
            ServiceLog.Add("ZenmetorAnalytics", eventType + " " + ServiceLog.Format(fields));
        }
    }
}
