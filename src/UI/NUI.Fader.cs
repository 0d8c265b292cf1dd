// The NUI's fader window.
public partial class NUI
{
	// The fader window, opened when none is.
	public FaderWindow fader
	{
		get
		{
			FaderWindow window = windowManager.FindActiveWindowOfType<FaderWindow>();
			return window != null ? window : FaderWindow.Open();
		}
	}
}
