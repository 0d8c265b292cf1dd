using UnityEngine;

// The HUD's pause button: a tap opens the settings popup, which in a mission offers Resume and Quit.
public class HUD_PauseButton : HUD_Element
{
	protected override void Create()
	{
		base.Create();
		GetComponent<UIBaseButton>().onClick += delegate { MainSingleton.NUI.ShowSettingsPopup(); };
	}
}
