using UnityEngine;
using Xunit;

// The settings popup: sliders for sound, music and sensitivity and a switch for notifications; what is set is saved
// when the popup closes and shown again on the next start.
public class SettingsTests
{
    public SettingsTests() { UIGame.NewPlayer(); }

    // The settings' sliders in the order the popup adds them: sounds, music, sensitivity.
    static UISimpleSlider Slider(SettingsPopup popup, int index)
    {
        return popup.transform.Find("Forward/SettingsBlock/Settings").GetComponentsInChildren<UISimpleSlider>()[index];
    }

    [Fact]
    public void MusicSliderSetsTheVolumeThatIsSavedAndShownAgain()
    {
        SettingsPopup popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);

        UICamera.Tap(Slider(popup, 1).transform.Find("Steps/Step3").gameObject);
        Assert.Equal(Mathf.Pow(0.6f, 2.5f), SoundManager.MusicVolume, 3);

        UICamera.Tap(popup.transform.Find("CloseButton").gameObject);
        Engine.Frame();
        Assert.False(SettingsPopup.IsOpened());

        UIGame.Restart();
        Assert.Equal(Mathf.Pow(0.6f, 2.5f), StorageHelper.ReadFloat("GameOptions.MusicVolume", 1f), 3);
        popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);
        Assert.Equal(0.6f, Slider(popup, 1).progressValue, 3);
    }

    [Fact]
    public void NotificationsSwitchTurnsNotificationsOff()
    {
        LocalNotificationsManager.NotificationsEnable = true;
        SettingsPopup popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);

        UICamera.Tap(popup.GetComponentInChildren<UISettingsToggle>().gameObject);

        Assert.False(LocalNotificationsManager.NotificationsEnable);
    }

    [Fact]
    public void AboutShowsItsTextInAnInfoPopupInsteadOfTheSettings()
    {
        SettingsPopup popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);

        UIGame.Tap(popup, "Forward/MapButtonsBlock/AboutBtn");
        Engine.Frames(2);

        Assert.False(SettingsPopup.IsOpened());
        InfoPopup info = MainSingleton.NUI.windowManager.FindActiveWindowOfType<InfoPopup>();
        Assert.NotNull(info);
        Assert.StartsWith("Normandy", UIGame.Label(info, "SimpleScroll/Panel/Items/Label").text);
    }

    [Fact]
    public void SettingsOpenedAgainShowTheirControlsWithTheSavedValues()
    {
        SettingsPopup popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);
        UICamera.Tap(popup.GetComponentInChildren<UISettingsToggle>().gameObject);
        UICamera.Tap(popup.transform.Find("CloseButton").gameObject);
        Engine.Frame();

        popup = MainSingleton.NUI.ShowSettingsPopup();
        Engine.Frames(2);

        Assert.Equal(3, popup.transform.Find("Forward/SettingsBlock/Settings").GetComponentsInChildren<UISimpleSlider>().Length);
        UISettingsToggle toggle = popup.GetComponentInChildren<UISettingsToggle>();
        Assert.False(toggle.toggle);
        UICamera.Tap(toggle.gameObject);
        Assert.True(LocalNotificationsManager.NotificationsEnable);
    }
}
