// Part of the stand-in for the GWallet SDK (store subscriptions paid out as currency), written from the game's callers.
// This device has no GWallet: no subscription recommendations, a balance of 0.
using System.Collections.Generic;
using UnityEngine;

public static class GWalletHelper
{
    public static List<GWSubscriptionRecommendation_Unity> subscription_recommendations = new List<GWSubscriptionRecommendation_Unity>();

    public static void Init(GameObject callbackReceiver, string deviceId) { }

    public static bool IsDeviceSupported() { return false; }

    public static bool IsSubscriptionRecommendationAvailable() { return subscription_recommendations.Count > 0; }

    public static int GetBalance() { return 0; }

    public static void SubtractCurrency(int amount, string reason, string description) { }
}

public class GWSubscriptionRecommendation_Unity
{
    public string m_storeSkuCode;
}

public static class GWallet
{
    public static void Subscribe(string subscriptionDetail, string userId) { }
}
