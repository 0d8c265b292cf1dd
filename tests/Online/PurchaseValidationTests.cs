using System;
using System.Collections.Generic;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using Zenmetor.Plugins.AInAppPurchase;

// A purchase that the store pays is validated by the game server before anything is given (ZenmetorOnHandler.ValidateIAPs,
// on): IAPProcessor sends the receipt, and the server (the stand-in, like a licence server) refuses it, so the
// purchase ends by the game's failure path with nothing credited; the validation analytics report each step.
public class PurchaseValidationTests
{
    readonly List<string> _failed = new List<string>();

    // A new player whose game server is at the given address; the analytics' sessions started as Boot's Awake does.
    void NewPlayer(string gameServer)
    {
        GameHost.NewPlayer();
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", gameServer);
        SystemInfo.deviceUniqueIdentifier = "device-" + Guid.NewGuid().ToString("N");
        UnityEngine.Object.DestroyImmediate(new GameObject("Boot").AddComponent<Boot>().gameObject);
        IAPProcessor.Instance.onTransactionFailed += (productId, code) => _failed.Add(productId);
        IAPProcessor.Instance.StartProcessing();
        ServiceLog.Clear();
    }

    Receipt Pay(string sku)
    {
        Receipt receipt = AInAppPurchase.TestDeliverReceipt(sku, ItemType.Managed);
        for (int i = 0; i < 3000 && _failed.Count == 0; i++)
        {
            Engine.Frame();
            Thread.Sleep(1);
        }
        return receipt;
    }

    [Fact]
    public void APaidReceiptIsSentForValidationRefusedAndNotCredited()
    {
        NewPlayer(Online.Server.Address);
        int hardBefore = MainSingleton.PlayerData.HardCurrency;

        Receipt receipt = Pay("com.example.normandy.gold_small");

        Assert.Equal(new[] { "com.example.normandy.gold_small" }, _failed);
        Assert.Equal(hardBefore, MainSingleton.PlayerData.HardCurrency);
        Assert.True(receipt.Confirmed);
        Assert.Contains(ServiceLog.Entries, e => e.Contains("st2=VALIDATION_STARTED"));
        Assert.Contains(ServiceLog.Entries, e => e.Contains("st2=VALIDATION_FAILED"));
        Assert.DoesNotContain(ServiceLog.Entries, e => e.Contains("st2=VALIDATION_SUCCESSFUL"));
    }

    [Fact]
    public void WithNoAnswerFromTheServerThePurchaseFailsAndItsReceiptStaysWithTheStore()
    {
        EdgeServer down = new EdgeServer();
        down.Start();
        down.Stop();
        NewPlayer(down.Address);
        int softBefore = MainSingleton.PlayerData.SoftCurrency;

        Receipt receipt = Pay("com.example.normandy.warcash_large");

        Assert.Equal(new[] { "com.example.normandy.warcash_large" }, _failed);
        Assert.Equal(softBefore, MainSingleton.PlayerData.SoftCurrency);
        Assert.False(receipt.Confirmed);
        Assert.Contains(ServiceLog.Entries, e => e.Contains("st2=VALIDATION_UNKNOWN_STATE"));
    }
}
