using UnityEngine;

// The HUD's pause button: a tap holds the gameplay and opens the settings popup, which in a mission offers Resume and
// Quit and lets the gameplay go on when it closes; the tutorial's HUD steps aside while it is open.
public class HUD_PauseButton : HUD_Element
{
	protected override void Create()
	{
		base.Create();
		GetComponent<UIBaseButton>().onClick += delegate
		{
			GameplayTimeManager.SetPauseGame(true);
			if (MainSingleton.TutorialRoot)
			{
				MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(false);
			}
			MainSingleton.NUI.ShowSettingsPopup();
		};
	}
}
