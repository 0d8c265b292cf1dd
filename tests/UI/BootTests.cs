using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DynamicContent;
using Zenmetor.AsyncOperations;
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
        ContentLayout.host = _server.Url;
        // The content update's wiring keeps the folders of the run that first used it (see DynamicContentTests).
        string runFolder = Path.GetDirectoryName(Path.GetDirectoryName(DependencyRegistration.repositoryFactory.GetLocalRepository().path));
        UIGame.NewPlayer();
        Application.runFolder = runFolder;
        foreach (string folder in new[] { Application.persistentDataPath, Application.temporaryCachePath })
        {
            Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
        }
        UIGame.Restart();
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
        // its callback pump runs on an engine object, which the restart took
        DependencyRegistration.cbPump = new MainThreadCallbackPump(DependencyRegistration.coroutineStarter);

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
