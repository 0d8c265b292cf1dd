using System;
using System.Diagnostics;
using System.Threading;
using Zenmetor.DynamicContentPipeline;
using UnityEngine;
using Xunit;

// A start after the tutorial: boot loads the game (its content update against the content server) and then scene
// "maps", whose flow opens the home screen.
public class BootTests : IDisposable
{
    readonly ContentServer _server = new ContentServer();

    public BootTests()
    {
        UIGame.NewPlayer();
        ContentLayout.host = _server.Url;
    }

    public void Dispose()
    {
        _server.Dispose();
    }

    [Fact]
    public void AStartAfterTheTutorialEndsOnTheHomeScreen()
    {
        GameStatistic.SetValue(GameStatistic.TUTORIAL_SHOP_COMPLETE, 1);
        TutorialRoot.Save(GameStatistic.TUTORIAL_SHOP_COMPLETE);
        UIGame.Restart();

        Application.LoadLevel("boot");
        Stopwatch watch = Stopwatch.StartNew();
        while (!(MainSingleton.NUI.screen is HomeScreen) && watch.Elapsed < TimeSpan.FromSeconds(15))
        {
            Engine.Frame();
            Thread.Sleep(1);
        }

        Assert.True(MainSingleton.NUI.screen is HomeScreen);
        Assert.Equal("maps", Application.loadedLevelName);
        Assert.Null(MainSingleton.TutorialRoot);
        Assert.True(NUIWindow.IsOpened<HomeOverlay>());
    }
}
