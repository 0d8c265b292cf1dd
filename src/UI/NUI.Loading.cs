// The NUI's loading window.
public partial class NUI
{
	public LoadingWindow OpenLoadingWindow()
	{
		LoadingWindow window = windowManager.FindActiveWindowOfType<LoadingWindow>();
		return window != null ? window : LoadingWindow.Open();
	}
}
