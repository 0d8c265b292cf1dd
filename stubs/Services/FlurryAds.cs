// Part of the stand-in for the game maker's Flurry video ads plugin (Zenmetor.FlurryAds), written from the game's
// callers: once initialised an ad is ready; it plays at once (started, reward, finished). Calls go to the ServiceLog.
using System;

namespace Zenmetor.FlurryAds
{
    public static class FlurryAds
    {
        static bool s_initialized;
        static uint s_rewardAmount;

        public static event Action onStarted;
        public static event Action onFinished;
        public static event Action<uint> onReward;

        public static void SetUserID(string userId)
        {
            ServiceLog.Add("FlurryAds", "user id " + userId);
        }

        public static void Init(string apiKey, string adSpaceName, uint rewardAmount)
        {
            s_initialized = true;
            s_rewardAmount = rewardAmount;
            ServiceLog.Add("FlurryAds", "init ad space " + adSpaceName + ", reward " + rewardAmount);
        }

        public static bool IsAvailable()
        {
            return s_initialized;
        }

        public static void Show()
        {
            if (!s_initialized) return;
            ServiceLog.Add("FlurryAds", "video played");
            if (onStarted != null) onStarted();
            if (onReward != null) onReward(s_rewardAmount);
            if (onFinished != null) onFinished();
        }
    }
}
