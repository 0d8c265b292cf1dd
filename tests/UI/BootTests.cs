using UnityEngine;
using Xunit;

// A start after the tutorial: boot loads the game and then scene "maps", whose flow opens the home screen.
public class BootTests
{
    public BootTests() { UIGame.NewPlayer(); }

    [Fact]
    public void AStartAfterTheTutorialEndsOnTheHomeScreen()
    {
        GameStatistic.SetValue(GameStatistic.TUTORIAL_SHOP_COMPLETE, 1);
        TutorialRoot.Save(GameStatistic.TUTORIAL_SHOP_COMPLETE);
        UIGame.Restart();

        Application.LoadLevel("boot");
        Assert.True(UIGame.Until(() => MainSingleton.NUI.screen is HomeScreen, 3000));

        Assert.Equal("maps", Application.loadedLevelName);
        Assert.Null(MainSingleton.TutorialRoot);
        Assert.True(NUIWindow.IsOpened<HomeOverlay>());
    }
}
