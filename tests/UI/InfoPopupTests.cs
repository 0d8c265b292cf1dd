using UnityEngine;
using Xunit;

// The generic message popup: a title, a text and buttons; a button runs its action and closes the popup; the close
// button and the phone's back key close it too.
public class InfoPopupTests
{
    public InfoPopupTests() { UIGame.NewPlayer(); }

    static InfoPopup OpenQuestion(System.Action onYes)
    {
        InfoPopup popup = InfoPopup.Open();
        popup.Init("Quit Mission?", "All progress will be lost.");
        popup.AddButton("Yes", UIMainButton.Style.Negative, onYes);
        popup.AddButton("No", UIMainButton.Style.Positive);
        Engine.Frames(10);
        return popup;
    }

    static UIMainButton Button(InfoPopup popup, string text)
    {
        foreach (UIMainButton b in popup.GetComponentsInChildren<UIMainButton>())
            if (b.label1.text == text) return b;
        return null;
    }

    [Fact]
    public void ButtonRunsItsActionAndClosesThePopup()
    {
        bool yes = false;
        InfoPopup popup = OpenQuestion(() => yes = true);
        Assert.Equal("QUIT MISSION?", popup.GetComponentInChildren<UIPopupTitle>().label.text);

        UICamera.Tap(Button(popup, "Yes").gameObject);
        Engine.Frame();

        Assert.True(yes);
        Assert.False(NUIWindow.IsOpened<InfoPopup>());
    }

    [Fact]
    public void CloseButtonClosesWithoutAction()
    {
        bool yes = false;
        InfoPopup popup = OpenQuestion(() => yes = true);

        UICamera.Tap(popup.transform.Find("CloseButton").gameObject);
        Engine.Frame();

        Assert.False(yes);
        Assert.False(NUIWindow.IsOpened<InfoPopup>());
    }

    [Fact]
    public void BackKeyClosesThePopupOnTop()
    {
        InfoPopup first = OpenQuestion(null);
        InfoPopup second = OpenQuestion(null);

        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Frame();

        Assert.False(second.isOpened);
        Assert.True(first.isOpened);
    }
}
