// The NUI's mission HUD.
public partial class NUI
{
	public HUDRoot OpenHudScreen()
	{
		HUDRoot hud = _screen as HUDRoot;
		return hud != null ? hud : HUDRoot.Open();
	}
}
