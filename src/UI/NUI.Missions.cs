// The NUI's missions screen.
public partial class NUI
{
	public MissionsScreen OpenMissionsScreen()
	{
		MissionsScreen missions = _screen as MissionsScreen;
		return missions != null ? missions : MissionsScreen.Open();
	}
}
