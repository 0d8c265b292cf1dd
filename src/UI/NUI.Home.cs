// The NUI's home screen and its VIP event.
public partial class NUI
{
	public HomeScreen OpenHomeScreen()
	{
		HomeScreen home = _screen as HomeScreen;
		return home != null ? home : HomeScreen.Open();
	}

	public void OpenVIPEvent()
	{
		HomeScreen home = OpenHomeScreen();
		if (home.vipEventScreen != null)
			home.vipEventScreen.Activate();
	}
}
