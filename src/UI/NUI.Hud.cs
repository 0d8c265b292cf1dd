// The NUI's mission HUD.
public partial class NUI
{
	public HUDRoot OpenHudScreen()
	{
		HUDRoot hud = _screen as HUDRoot;
		if (hud != null)
			return hud;
		hud = HUDRoot.Open();
		if (hud != null)
			hud.Init();
		return hud;
	}
}
