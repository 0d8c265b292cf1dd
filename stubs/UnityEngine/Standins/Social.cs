// Part of the stand-in for Unity's social API (Game Center / Google Play Games), written from the game's callers:
// the local user signs in at once; achievement progress is kept (0..100 per id) and reported as done; the service's
// achievements and leaderboards screens open (to the log) for a signed-in user and are closed by the user.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null) callback(true);
            }
        }

        static readonly LocalUser s_localUser = new LocalUser();
        static readonly Dictionary<string, double> s_progress = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return s_localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = s_localUser.authenticated;
            if (ok)
            {
                s_progress[achievementID] = Math.Max(0.0, Math.Min(100.0, progress));
                Debug.Log("Social: achievement " + achievementID + " at " + s_progress[achievementID] + "%");
            }
            if (callback != null) callback(ok);
        }

        public static void ShowAchievementsUI()
        {
            if (s_localUser.authenticated) Debug.Log("Social: achievements screen shown, " + s_progress.Count + " achievements in progress");
        }

        public static void ShowLeaderboardUI()
        {
            if (s_localUser.authenticated) Debug.Log("Social: leaderboards screen shown");
        }
    }
}
