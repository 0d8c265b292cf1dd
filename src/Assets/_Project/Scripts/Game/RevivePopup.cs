// The message shown when the player dies in a mission (an info popup built in code).
public class RevivePopup : InfoPopup
{
	public static new RevivePopup Open()
	{
		return NUIWindow.Open<RevivePopup>(null);
	}
}
