using System;
using System.Threading;
using UnityEngine;
using Xunit;

// The hard-currency gift: MainSingleton's GiftUpdate asks the game server for the player's "player_hc_gift", takes it
// off the server, and CheckGift pays it. The stand-in holds a gift only where a test sets one.
public class GiftTests
{
    static bool Until(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            Engine.Frame();
            Thread.Sleep(1);
        }
        return done();
    }

    [Fact]
    public void AGiftSetOnTheServerIsPaidOnceAndTakenOffTheServer()
    {
        Online.Server.NewPlayerGift = 30;
        try
        {
            TestProcess.Install("gift");
            Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", Online.Server.Address);
            SystemInfo.deviceUniqueIdentifier = "device-" + Guid.NewGuid().ToString("N");
            MainSingleton.Get();
            int hardBefore = MainSingleton.PlayerData.HardCurrency;

            Assert.True(Until(() => MainSingleton.PlayerData.HardCurrency == hardBefore + 30));
            Assert.Null(Online.Server.GetPlayerAttribute(ZenmetorOnHandler.PlayerId, "player_hc_gift"));
            Assert.Equal(0, MainSingleton.PlayerData.HCGift);
        }
        finally
        {
            Online.Server.NewPlayerGift = 0;
        }
    }
}
