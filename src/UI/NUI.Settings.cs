// The NUI's settings popup.
public partial class NUI
{
	public SettingsPopup ShowSettingsPopup()
	{
		return SettingsPopup.IsOpened() ? windowManager.FindActiveWindowOfType<SettingsPopup>() : SettingsPopup.Open();
	}
}
