// Part of the stand-in for the Kontagent analytics SDK, written from the game's callers: events are recorded in the
// ServiceLog, nothing is sent. The user id is made once and kept in PlayerPrefs, as the SDK keeps its own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.Kontagent
{
    public static class Kontagent
    {
        const string UserIdKey = "Kontagent.UserId";

        public static void StartSession(string apiKey)
        {
            ServiceLog.Add("Kontagent", "session started, user " + GetUserID());
        }

        public static void LogEvent(string name, string st1, string st2, string st3, int? level, int? val, Dictionary<string, string> data)
        {
            ServiceLog.Add("Kontagent", string.Format("event {0} st1={1} st2={2} st3={3} level={4} val={5} {6}", name, st1, st2, st3, level, val, ServiceLog.Format(data)));
        }

        public static void RevenueTracking(int value)
        {
            ServiceLog.Add("Kontagent", "revenue " + value);
        }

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
    }
}
