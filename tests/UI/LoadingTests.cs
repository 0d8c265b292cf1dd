using UnityEngine;
using Xunit;

// The boot window (the splash while the game starts) and the loading window (between scenes) show their progress;
// the loading window waits for a tap once loaded.
public class LoadingTests
{
    public LoadingTests() { UIGame.NewPlayer(); }

    static int LitSegments(Component window)
    {
        int lit = 0;
        foreach (Transform segment in window.transform.Find("ProgressCenter/Bar/Segments"))
            if (segment.gameObject.activeSelf) lit++;
        return lit;
    }

    [Fact]
    public void BootWindowShowsProgressAndInfo()
    {
        BootWindow window = BootWindow.Open();
        Engine.Frame();

        BootWindow.SetProgress(0.5f);
        BootWindow.SetInfoText("DEPLOYING SOLDIERS...");

        Assert.Equal(5, LitSegments(window));
        UILabel info = window.transform.Find("ProgressCenter/InfoLabel").GetComponent<UILabel>();
        Assert.True(info.gameObject.activeInHierarchy);
        Assert.Equal("DEPLOYING SOLDIERS...", info.text);
    }

    [Fact]
    public void LoadingWindowShowsProgressThenClosesOnTap()
    {
        LoadingWindow window = MainSingleton.NUI.OpenLoadingWindow();
        window.Init("LOADING...", false, true);
        window.SetProgress(0.3f);
        Engine.Frame();
        Assert.Equal(3, LitSegments(window));

        bool closed = false;
        window.onLoadingClosed += () => closed = true;
        window.StartInputWaiting();
        Engine.Frames(6);
        Assert.Equal("Touch to continue", window.transform.Find("ProgressCenter/InfoLabel").GetComponent<UILabel>().text);

        UICamera.Tap(window.transform.Find("ProgressCenter/InputBlock").gameObject);
        Engine.Frame();

        Assert.True(closed);
        Assert.False(NUIWindow.IsOpened<LoadingWindow>());
    }
}
