using UnityEngine;
using Xunit;

// The settings' support button opens customer support (Helpshift through ACS_Wrapper, which ComponentsSingleton
// starts).
public class SupportTests
{
    public SupportTests() { UIGame.NewPlayer(); }

    static SettingsPopup OpenSettings()
    {
        SettingsPopup popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);
        return popup;
    }

    [Fact]
    public void SupportButtonOpensSupportAndClosesTheSettings()
    {
        SettingsPopup popup = OpenSettings();
        ServiceLog.Clear();

        UIGame.Tap(popup, "Forward/MapButtonsBlock/HelpShiftBtn");
        Engine.Frame();

        Assert.Contains(ServiceLog.Entries, e => e.StartsWith("CustomerSupport: support opened"));
        Assert.False(SettingsPopup.IsOpened());
    }
}
