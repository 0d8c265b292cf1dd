// One state icon of a HUD switch button.
public class StateInfo
{
	public UISprite stateTr;
}
