using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the phone's back key goes back from: the popup on top (it closes as a tap outside it would), else the home
/// overlay's back button wherever it shows (a screen opened from the home screen, not the home screen itself). In a
/// mission, where the overlay is not shown, only popups are closed.
/// Back() tells whether the key did something; AndroidUtils asks to quit when it did not on the main menu.
/// </summary>
public class BackKeyManager
{
	private static BackKeyManager _instance;

	private readonly List<GameObject> _popups = new List<GameObject>();

	private UISimpleButton _mainMenuBackButton;

	public static BackKeyManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BackKeyManager();
			}
			return _instance;
		}
	}

	public void AddToStack(GameObject popup)
	{
		_popups.Remove(popup);
		_popups.Add(popup);
	}

	public void SetMainMenuBackButton(UISimpleButton backButton)
	{
		_mainMenuBackButton = backButton;
	}

	// The home screen and the UI camera that HomeScreen and LevelRoot hand in tell nothing that the overlay's back
	// button, shown only on the screens under the home screen, does not tell already.
	public void SetHomeScreen(NUIScreen homeScreen)
	{
	}

	public void SetUIReferenceCamera(GameObject uiCamera)
	{
	}

	public bool Back()
	{
		NUIPopup popup = TopPopup();
		if (popup != null)
		{
			popup.BackKeyPress();
			return true;
		}
		if (_mainMenuBackButton != null && _mainMenuBackButton.gameObject.activeInHierarchy && _mainMenuBackButton.onClick != null)
		{
			_mainMenuBackButton.onClick();
			return true;
		}
		return false;
	}

	// The last opened popup that is still open; closed ones leave the stack.
	private NUIPopup TopPopup()
	{
		for (int i = _popups.Count - 1; i >= 0; i--)
		{
			GameObject popupObject = _popups[i];
			if (popupObject != null && popupObject.activeInHierarchy)
			{
				NUIPopup popup = popupObject.GetComponent<NUIPopup>();
				if (popup != null)
				{
					return popup;
				}
			}
			_popups.RemoveAt(i);
		}
		return null;
	}
}
