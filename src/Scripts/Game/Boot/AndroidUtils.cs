using UnityEngine;
using Zenmetor.Localization;
using Zenmetor.UnityBuildSystem;

/// <summary>
/// Android's part of the game: the back key (driven by HandleUpdates, from MainSingleton's Update): BackKeyManager
/// goes back, and on the main menu, with nothing to go back from, the player is asked whether to quit; and the texts
/// that Android builds add to the about and credits screens.
/// </summary>
public class AndroidUtils
{
	private static AndroidUtils _instance;

	private bool _paused;

	public bool isMainMenuScreenActive;

	public static AndroidUtils Instance
	{
		get { return _instance; }
	}

	public static void Init()
	{
		if (_instance == null)
		{
			_instance = new AndroidUtils();
		}
	}

	public string AddAndroidBuildTag(string text)
	{
		return text + "\n" + BuildInfo.buildTag;
	}

	// The Android build uses no outside work that the shared credits do not name.
	public string AddAndroidCredits(string credits)
	{
		return credits;
	}

	public void HandlePause()
	{
		_paused = true;
	}

	public void HandleResume()
	{
		_paused = false;
	}

	public void HandleUpdates()
	{
		if (_paused || !Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		if (!BackKeyManager.Instance.Back() && isMainMenuScreenActive)
		{
			AskToQuit();
		}
	}

	private void AskToQuit()
	{
		InfoPopup popup = InfoPopup.Open();
		popup.Init(Strings.GetString("Quit Game?"), Strings.GetString("Are you sure you want to quit?"));
		popup.AddButton(Strings.GetString("IDS_YES_BTN"), UIMainButton.Style.Negative, delegate
		{
			Application.Quit();
		});
		popup.AddButton(Strings.GetString("IDS_NO_BTN"), UIMainButton.Style.Positive);
	}
}
