using System;
using System.IO;
using System.Threading;
using GameServer;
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

    // The host's game server keeps its players, sessions and attributes in the run folder: after a restart of both, the
    // game logs back in by its session as the same player and is paid the gift that was set for it meanwhile.
    [Fact]
    public void ARestartLogsBackInToTheSamePlayerAndItsGiftKeptByTheServer()
    {
        TestProcess.Install("restart");
        EdgeServer server = new EdgeServer { StateFile = Path.Combine(Application.runFolder, "gameserver.json") };
        server.Start();
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", server.Address);
        SystemInfo.deviceUniqueIdentifier = "device-" + Guid.NewGuid().ToString("N");
        MainSingleton.Get();
        Assert.True(Until(() => ZenmetorOnHandler.PlayerId != ""));
        string playerId = ZenmetorOnHandler.PlayerId;
        int hardBefore = MainSingleton.PlayerData.HardCurrency;

        TestProcess.Restart();
        server.SetPlayerAttribute(playerId, "player_hc_gift", 30);
        server.Stop();
        server = new EdgeServer { StateFile = server.StateFile };
        server.Start();
        Environment.SetEnvironmentVariable("NORMANDY_GAME_SERVER", server.Address);
        MainSingleton.Get();
        Assert.True(Until(() => MainSingleton.PlayerData.HardCurrency == hardBefore + 30));
        Assert.Equal(playerId, ZenmetorOnHandler.PlayerId);
        server.Stop();
    }
}
