// The NUI's home screen and its VIP event.
public partial class NUI
{
	public HomeScreen OpenHomeScreen()
	{
		HomeScreen home = _screen as HomeScreen;
		return home != null ? home : HomeScreen.Open();
	}

	// The home screen with the VIP event's full view.
	public void OpenVIPEvent()
	{
		OpenHomeScreen();
		MainSingleton.VIPEventsService.ShowEvent();
	}
}
