// Part of the stand-in for the TrialPay offerwall SDK, written from the game's callers (TrialPayManager): the
// offerwall opens and the user completes one offer at once, which adds its points to the user's total on TrialPay's
// side (kept in PlayerPrefs). Calls go to the ServiceLog.
using UnityEngine;

namespace TrialPay
{
    public static class TrialPaySdk
    {
        // The points one completed offer is worth, as set on TrialPay's side.
        const int PointsPerOffer = 10;
        const string PointsKey = "TrialPay.TotalPoints";

        public static void Init(string appKey, string userId)
        {
            ServiceLog.Add("TrialPay", "init for user " + userId);
        }

        public static void OpenOfferwall(string touchpoint)
        {
            int total = GetTotalPoints(touchpoint) + PointsPerOffer;
            PlayerPrefs.SetInt(PointsKey, total);
            ServiceLog.Add("TrialPay", "offerwall " + touchpoint + " opened, offer completed, total points " + total);
        }

        public static int GetTotalPoints(string touchpoint)
        {
            return PlayerPrefs.GetInt(PointsKey, 0);
        }
    }
}
