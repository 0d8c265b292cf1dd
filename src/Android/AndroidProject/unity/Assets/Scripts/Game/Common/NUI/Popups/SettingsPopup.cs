/*
 * Shows the settings popup: sliders for sound, music and sensitivity, a notifications toggle, and
 * one button block chosen in Start by whether gameplay has begun. In gameplay the block holds
 * resume and quit; on the map it holds help, about, privacy, credits, licenses and support. Each
 * slider and toggle writes its value at once and adds actions to shared save and cancel delegates.
 * OnDeactivate runs the save chain and unpauses the game. Ending a hover over the close button
 * near the bottom-right corner twice opens a build-info text.
 */
using System;
using Zenmetor.UnityBuildSystem;
using UnityEngine;

public class SettingsPopup : BasePopup
{
	public static SettingsPopup Open()
	{
		return NUIWindow.Open<SettingsPopup>();
	}
	
	public override bool IsCached()
	{
		return false;
	}

	public override float GetFadeAlpha()
	{
		return 1f;
	}

	public override float GetAnimationDuration()
	{
		return 0f;
	}

	public static bool IsOpened()
	{
		return IsOpened<SettingsPopup>();
	}
	
	private void Awake()
	{
		GetComponent(ref _settings, "Forward/SettingsBlock/Settings");
		GetComponent(ref _settingsBack, "Forward/SettingsBlock/SettingsBack");
		GetComponent(ref _mapButtonsBlock, "Forward/MapButtonsBlock");
		GetComponent(ref _gameButtonsBlock, "Forward/GameButtonsBlock");
		closeOnTapOutsideOfWindow = false;
	}

	/// <summary>
	/// Quit is hidden while the tutorial is incomplete, the level has finished or a bullet camera
	/// exists. Resume then moves to x 0, the middle of the block.
	/// </summary>
	void InitGameBlock()
	{
		SetSize(1270, 900);

        bool disableQuit = !TutorialRoot.IsAfterSecondCombatCompleted() || 
                           !MainSingleton.IsTutorialCompleted ||
                           WinLoseConditionChecker.IsLevelFinished ||
                           BulletCamera.Exists;
		
	    GetComponent(ref _resumeBtn, "Forward/GameButtonsBlock/ResumeBtn");
        _resumeBtn.SetStyle(UIMainButton.Style.Positive);
	    _resumeBtn.onClick += () => Close();

		GetComponent(ref _quitBtn, "Forward/GameButtonsBlock/QuitBtn");
		_quitBtn.SetStyle(UIMainButton.Style.Negative);
        if (disableQuit)
        {
            _quitBtn.gameObject.SetActive(false);
            var pos = _resumeBtn.transform.localPosition;
            _resumeBtn.transform.localPosition = new Vector3(0f, pos.y, pos.z);
        }
        else
        {
            // Quitting asks for confirmation. Yes closes this popup and loads a scene with the
            // "quit_mission" reason; No gets no handler here.
            _quitBtn.onClick += delegate
            {
                InfoPopup e = InfoPopup.Open();
                e.Init(Zenmetor.Localization.Strings.GetString("Quit Mission?"), Zenmetor.Localization.Strings.GetString("Are you sure you want to quit mission? (All progress will be lost)."));
                e.AddButton(Zenmetor.Localization.Strings.GetString("IDS_YES_BTN"), UIMainButton.Style.Negative, delegate
                {
                    Close();
                    Loading.LoadSceneWithDeadReason("quit_mission");
                });
                e.AddButton(Zenmetor.Localization.Strings.GetString("IDS_NO_BTN"), UIMainButton.Style.Positive);
            };
        }
	}

	/// <summary>
	/// When the support wrapper exists, the button opens support and closes the popup. A badge
	/// panel is placed at the button's top-right corner, half its width right, half its height up
	/// and 2 less in z, for the wrapper to fill. Without the wrapper the button is hidden.
	/// </summary>
	void AddHelpShiftButton()
	{
	    GetComponent(ref _helpShiftBtn, "Forward/MapButtonsBlock/HelpShiftBtn");

	    if (ACS_Wrapper.Instance != null)
	    {
	        _helpShiftBtn.SetStyle(UIMainButton.Style.Positive);
	        _helpShiftBtn.onClick += delegate
	        {
	            ACS_Wrapper.Instance.LaunchCustomerSupport();
	            Close();
	        };

            var buttonPosition = _helpShiftBtn.transform.localPosition;
	        var badge = Util.CreateGameObject<UIPanel>("Badge");
	        badge.transform.parent = _mapButtonsBlock.transform;
            badge.transform.localPosition = new Vector3(buttonPosition.x + _helpShiftBtn.width / 2f, buttonPosition.y + _helpShiftBtn.height / 2f, buttonPosition.z - 2);
            Util.SetScale(badge.transform, 1, 1, 1);
            Util.GetComponent<UILabel>(badge, ref _badgeText, "Label");
	        ACS_Wrapper.Instance.SetSupportBadge(badge, _badgeText);
	    }
	    else
	    {
	        _helpShiftBtn.gameObject.SetActive(false);

	    }
	}

    /// <summary>
    /// Runs only while _badgeAmount is not -1; the helper gets it by ref and may change it.
    /// </summary>
    void Update()
    {
        if (_badgeAmount != -1)
        {
            HelpShiftHelper.UpdateBadgeLabel(ref _badgeAmount, _badgeText);
        }
    }

	/// <summary>
	/// The map layout is taller than the in-game one (1100 versus 900). Help, about and credits
	/// open a text popup titled with the button's own label.
	/// </summary>
	void InitMapBlock()
	{
		SetSize(1270, 1100);

	    GetComponent(ref _helpBtn, "Forward/MapButtonsBlock/HelpBtn");
	    _helpBtn.SetStyle(UIMainButton.Style.Positive);
	    _helpBtn.onClick += () => OpenTextPopup(_helpBtn.label1.text, Zenmetor.Localization.Strings.GetString("IDS_HELP_DIALOG_TEXT"));

	    GetComponent(ref _aboutBtn, "Forward/MapButtonsBlock/AboutBtn");
	    _aboutBtn.SetStyle(UIMainButton.Style.Positive);
	    // The about text is formatted with the app version and the Unity version, then given the
	    // Android build tag.
	    _aboutBtn.onClick += () => OpenTextPopup(_aboutBtn.label1.text, AndroidUtils.Instance.AddAndroidBuildTag(Zenmetor.Localization.Strings.GetStringFormat("IDS_ABOUT_DIALOG_TEXT", BuildInfo.bundleShortVersionString, Application.unityVersion)));

	    GetComponent(ref _privacyBtn, "Forward/MapButtonsBlock/PrivacyBtn");
	    _privacyBtn.SetStyle(UIMainButton.Style.Positive);
	    _privacyBtn.onClick += delegate { 
			Application.OpenURL("http://www.publisher.example/legal");
			Close ();
		};

	    GetComponent(ref _creditsBtn, "Forward/MapButtonsBlock/CreditsBtn");
	    _creditsBtn.SetStyle(UIMainButton.Style.Positive);
	    // The credits button also triggers an achievement check.
	    _creditsBtn.onClick += delegate { OpenTextPopup(_creditsBtn.label1.text, AndroidUtils.Instance.AddAndroidCredits(Zenmetor.Localization.Strings.GetString("IDS_CREDITS_DIALOG_TEXT")));
            AchievementsManager.CheckCredits();
	    };

	    GetComponent(ref _licensesBtn, "Forward/MapButtonsBlock/LicensesBtn");
	    _licensesBtn.SetStyle(UIMainButton.Style.Positive);
	    _licensesBtn.onClick += delegate
	    {
	        Application.OpenURL("http://www.publisher.example/attributions/#frontlinecommandoww2");
	        Close();
	    };

	    // When the support helper is unavailable, Licenses moves to x 0.
	    if (!HelpShiftHelper.IsAvailable)
	    {
            var pos = _licensesBtn.transform.localPosition;
            _licensesBtn.transform.localPosition = new Vector3(0f, pos.y, pos.z);
	    }

		AddHelpShiftButton ();
	}

	/// <summary>
	/// Volume sliders show the stored volume raised to 1/2.5 and store the slider value raised to
	/// 2.5: slider 0.5 stores about 0.177, and a stored 0.25 shows as about 0.574.
	/// </summary>
	void InitSettingsBlock()
	{
		GetComponent(ref _musicLabel, "Forward/SettingsBlock/Settings/MusicLabel");
		GetComponent(ref _soundsLabel, "Forward/SettingsBlock/Settings/SoundsLabel");
		GetComponent(ref _sensitivityLabel, "Forward/SettingsBlock/Settings/SensitivityLabel");
		GetComponent(ref _notificationsLabel, "Forward/SettingsBlock/Settings/NotificationsLabel");

		AddSlider(_soundsLabel.transform,
			delegate {
				return Mathf.Pow(SoundManager.SoundVolume, 1f / 2.5f);
			},
			delegate(float val) {
				SoundManager.SoundVolume = Mathf.Pow(val, 2.5f);
				return val;
			},
			"generic_button_tap");
		AddSlider(_musicLabel.transform,
			delegate {
				return Mathf.Pow(SoundManager.MusicVolume, 1f / 2.5f);
			},
			delegate(float val) {
				SoundManager.MusicVolume = Mathf.Pow(val, 2.5f);
				return val;
			},
			"generic_button_tap");
		// Sensitivity maps slider 0..1 linearly onto 0.1..1: slider 0.5 stores 0.55, and
		// sensitivity 0.1 shows as 0.
		AddSlider(_sensitivityLabel.transform,
			delegate {
				return (MainSingleton.PlayerData.Sensitivity - 0.1f) / (1f - 0.1f);
			},
			delegate(float val) {
				MainSingleton.PlayerData.Sensitivity = val * (1f - 0.1f) + 0.1f;
				return val;
			},
			"generic_button_tap");
		// The toggle also sets the notification wrapper's Enable when that wrapper exists.
		AddToggle(_notificationsLabel.transform,
			() =>
			{
				return LocalNotificationsManager.NotificationsEnable;
			},
			val =>
		    {
				LocalNotificationsManager.NotificationsEnable = val;
				if (ANM_Wrapper.Instance != null)
				{
					ANM_Wrapper.Instance.Enable = val;
				}
			});
	}

	/// <summary>
	/// The settings block is built in both modes. In gameplay the settings move down 150 and the
	/// game buttons down 100 to fit the 900-high window.
	/// </summary>
	void Start()
	{
		InitSettingsBlock();
		bool isGame = LevelRoot.IsGameplayStarted;
		if (isGame)
		{
			_mapButtonsBlock.gameObject.SetActive(false);
			InitGameBlock();
			Util.SetLocalY(_settings, _settings.transform.localPosition.y - 150);
			Util.SetLocalY(_settingsBack, _settingsBack.transform.localPosition.y - 150);
			Util.SetLocalY(_gameButtonsBlock, _gameButtonsBlock.transform.localPosition.y - 100);
		}
		else
		{
			_gameButtonsBlock.gameObject.SetActive(false);
			InitMapBlock();
		}
	}

	/// <summary>
	/// Opens the info popup first, then closes this one.
	/// </summary>
	void OpenTextPopup(string title, string text)
	{
		InfoPopup popup = InfoPopup.Open();
		popup.Init(title);
		popup.SetScrollableText(text);	
		Close();
	}

	/// <summary>
	/// The value at creation is captured. Dragging writes through valueSetter at once, save
	/// re-applies the slider's final value, and cancel restores the captured value.
	/// </summary>
	void AddSlider(Transform label, Func<float> valueGetter, Func<float, float> valueSetter, string soundName)
	{
		float currentValue = valueGetter();
		var slider = AttachPrefab<UISimpleSlider>("SettingStarSlider", _settings);
		slider.arrowOffset = new Vector3(0f, 0f, -10f);
		// Placed 30 to the right of its label inside the settings block.
		slider.transform.localPosition = label.transform.localPosition + new Vector3(30f, 0f, 0f);
		slider.onValueChanged = delegate(float val)
		{
			valueSetter(val);
		};
		slider.progressValue = currentValue;
		_onSave += delegate
		{
			valueSetter(slider.progressValue);
		};
		_onCancel += delegate
		{
			valueSetter(currentValue);
		};
	}

	/// <summary>
	/// Unlike a slider, cancel re-applies the getter's current value, and an activate action
	/// resyncs the toggle from the getter.
	/// </summary>
	private void AddToggle(Transform label, Func<bool> valueGetter, Action<bool> valueSetter)
	{
		var toggle = AttachPrefab<UISettingsToggle>("SettingToggle", _settings);
		Util.SetLocalX(toggle.transform, 170f);
		toggle.toggle = valueGetter();
		toggle.transform.localPosition = label.transform.localPosition + new Vector3(170f, 0f, -1f);
		toggle.onValueChanged += delegate(bool val)
		{
			valueSetter(val);
		};
		_onActivate += delegate
		{
			toggle.toggle = valueGetter();
		};
		_onSave += delegate
		{
			valueSetter(toggle.toggle);
		};
		_onCancel += delegate
		{
			valueSetter(valueGetter());
		};
	}

	/// <summary>
	/// Called when hover on the close button changes; only hover-end events count. pos is in
	/// viewport space, so (1, 0) is the bottom-right corner. Each hover end within 0.1 of it
	/// increments magic. From the second such event on, every hover end opens the build-info text.
	/// </summary>
	public void OnMagicButtonPress(bool isPressed)
	{
		if (!isPressed)
		{
			var pos = UICamera.currentCamera.ScreenToViewportPoint(UICamera.currentTouch.pos);
			// this is because of buttons might have `leader` of 0.5 width and 1 height,
			// therefore we can not fully rely on `pos` in case above and mouse above right button
			// also, small threshold for clicks near right button's border, `< 0.1f` may be changed if needed
			if (Vector3.Distance(pos, new Vector3(1f, 0f, pos.z)) < 0.1f)
			{
				magic++;
			}
			if (magic > 1)
			{
				OpenTextPopup(string.Empty, BuildInfoText.Get(true));
			}
		}
	}

    /// <summary>
    /// Restores the tutorial HUD, unpauses gameplay and unhooks the hover handler, then runs the
    /// save chain, which re-applies every slider and toggle value.
    /// </summary>
    protected override void OnDeactivate()
	{
		base.OnDeactivate();
        if ((bool)MainSingleton.TutorialRoot)
        {
            MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(true);
        }
		GameplayTimeManager.SetPauseGame(false);
		_closeButton.onHover -= OnMagicButtonPress;
		_onSave();
	}

    protected override void OnActivate()
	{
		base.OnActivate();
		// Added here and removed in OnDeactivate, so repeated activations do not stack handlers.
		_closeButton.onHover += OnMagicButtonPress;
	}

    /// <summary>
    /// Start as empty actions, so invoking them is valid before any slider or toggle registers.
    /// </summary>
    private Action _onActivate = () => {};
    private Action _onSave = () => {};
    private Action _onCancel = () => {};

    private UILabelCustom _musicLabel;
    private UILabelCustom _soundsLabel;
    private UILabelCustom _sensitivityLabel;
    private UILabelCustom _notificationsLabel;

    private Transform _settings;
    private Transform _settingsBack;

    private UIMainButton _helpBtn;
    private UIMainButton _privacyBtn;
    private UIMainButton _helpShiftBtn;
    private UIMainButton _aboutBtn;
    private UIMainButton _creditsBtn;
    private UIMainButton _licensesBtn;
    private Transform _mapButtonsBlock;

    private UIMainButton _quitBtn;
    private UIMainButton _resumeBtn;
    private Transform _gameButtonsBlock;

	/// <summary>
	/// -1 turns off the badge refresh in Update.
	/// </summary>
	private int _badgeAmount = -1;
	private UILabel _badgeText;

	/// <summary>
	/// Counts close-button hover ends near the bottom-right corner; the count is never reset.
	/// </summary>
	int magic = 0;
}
