// Part of the stand-in for the in-house in-app purchase plugin Zenmetor.Plugins.AInAppPurchase, written from the game's callers.
using System;
using System.Collections.Generic;

namespace Zenmetor.Plugins.AInAppPurchase
{
    [Flags]
    public enum ItemType { Managed = 1, Unmanaged = 2, Subscription = 4 }

    public enum ResponseOrigin { Purchase, Restore }

    public enum ResponseStatus { Success, Failed }

    public enum StoreCapability { GetMoreGames, RateTheGame }

    public class ItemDescription
    {
        public string Sku { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
        public ItemType Type { get; set; }
    }

    public class Receipt
    {
        public string Sku { get; set; }
        public ItemType Type { get; set; }
        public string Data { get; set; }
        public string Token { get; set; }
        public bool Confirmed { get; private set; }

        public void Confirm() { Confirmed = true; }
    }

    public class ReceiptReceivedEventArgs : EventArgs
    {
        public Receipt Receipt { get; set; }
        public string Sku { get; set; }
        public ResponseOrigin ResponseOrigin { get; set; }
    }

    public class PurchasePendingEventArgs : EventArgs
    {
        public string Sku { get; set; }
        public ResponseOrigin ResponseOrigin { get; set; }
    }

    public class StoreItemsReceivedEventArgs : EventArgs
    {
        public ResponseStatus Status { get; set; }
        public IList<ItemDescription> Items { get; set; }
        public IList<string> RequestedSkus { get; set; }
    }

    public class StoreUser
    {
        public string UserId { get; set; }
    }

    public static class Marketplace
    {
        public static bool IsSupported(StoreCapability capability) { return false; }
        public static void LaunchGetMoreGames() { }
        public static void LaunchRateTheGame() { }
    }
}
