// Part of the stand-in for ACustomerSupport, the game maker's customer support plugin over Helpshift, written from
// the game's callers (ACS_Wrapper): it keeps the user id and user data it is given; Launch opens the support screen
// for that user (recorded in the ServiceLog) and it is closed at once; no support agent writes, so there are no
// notifications.
using System;
using System.Collections.Generic;

namespace Zenmetor.Plugins.ACustomerSupport
{
    public class NotificationReceivedEventArgs : EventArgs
    {
        public NotificationReceivedEventArgs(int notificationCount) { NotificationCount = notificationCount; }

        public int NotificationCount { get; private set; }
    }

    public static class CustomerSupport
    {
        static readonly Dictionary<string, string> s_userData = new Dictionary<string, string>();
        static string s_userId;

        public static event EventHandler<NotificationReceivedEventArgs> NotificationReceived;

        public static IDictionary<string, string> UserData { get { return s_userData; } }

        public static int NotificationCount { get; private set; }

        public static void Init()
        {
            ServiceLog.Add("CustomerSupport", "init");
        }

        public static void SetUserId(string userId)
        {
            s_userId = userId;
        }

        public static void Launch()
        {
            ServiceLog.Add("CustomerSupport", "support opened for user " + s_userId + " " + ServiceLog.Format(s_userData));
        }

        public static void QueryNotifications()
        {
            NotificationCount = 0;
            if (NotificationReceived != null) NotificationReceived(null, new NotificationReceivedEventArgs(NotificationCount));
        }

        public static void TrackRevenueInUsd(string sku, decimal priceInUsd)
        {
            ServiceLog.Add("CustomerSupport", "revenue " + priceInUsd + " USD " + sku);
        }
    }
}
