/*
 * Drives the always-on top bar of the home screen: a back button fed by a stack of actions, soft,
 * hard and gem currency labels, a plus button that opens the bank, an optional free-gold offer
 * button and an energy display. Awake looks up the child widgets by hierarchy path and disables
 * every widget. Start resets the anchors, re-enables the widgets, colours the labels and picks an
 * energy strategy object that Update then ticks each frame. Currency labels follow player data
 * only between OnActivate and OnDeactivate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.Localization;
using UnityEngine;

public class HomeOverlay : NUIWindow, IEnergyHolder
{
	/// <summary>
	/// Pending back actions, newest on top; the back button is visible only while this holds at
	/// least one entry, and each click consumes exactly one.
	/// </summary>
	private Stack<Action> _onBackButtonStack = new Stack<Action>(4);

	public Material distortionMaterial;

	private UISimpleButton _backButton;

	private UILabel _backLabel;

	private UISimpleButton _plusButton;

	private UIMainButton _freeGoldButton;

	private UILabel _moreGamesBadgeLabel;

	private UILabel _gcLabel;

	private UILabel _scLabel;

	private UILabel _hcLabel;

	private UISprite _gcIcon;

	private UISprite _scIcon;

	private UISprite _hcIcon;

	private IEnergyKipper _energyKipper;

	private Transform _saleTimer;

	private UILabel _saleTimerLabel;

	public UIAnimation energySpendAnim;

	private Transform _topMenu;

	/// <summary>
	/// Set only by a back-button click; GetBackButtonAction pops without recording here.
	/// </summary>
	public Action lastBackButtonAction { get; private set; }

	public Transform backButtonTransform => (_backButton != null) ? _backButton.transform : null;

	public UILabel hcLabel => _hcLabel;

	public static HomeOverlay Open()
	{
		return NUIWindow.Open<HomeOverlay>();
	}

	public override bool IsBlockingInput()
	{
		return false;
	}

	public void ShowBlackSuitInfo(bool show)
	{
	}

	/// <summary>
	/// Pops without running the action and without calling RefreshBackButton, so the button keeps
	/// its current visibility even if this empties the stack.
	/// </summary>
	public Action GetBackButtonAction()
	{
		return (_onBackButtonStack.Count <= 0) ? null : _onBackButtonStack.Pop();
	}

	/// <summary>
	/// Replaces every pending action with one; passing null leaves the stack empty and hides the
	/// button.
	/// </summary>
	public void SetBackButtonAction(Action action)
	{
		_onBackButtonStack.Clear();
		if (action != null)
		{
			_onBackButtonStack.Push(action);
		}
		RefreshBackButton();
	}

	/// <summary>
	/// Stacks over existing actions, so after adding A then B the first click runs B and the second
	/// runs A.
	/// </summary>
	public void AddBackButtonAction(Action action)
	{
		_onBackButtonStack.Push(action);
		RefreshBackButton();
	}

	private void RefreshBackButton()
	{
		_backButton.gameObject.SetActive(_onBackButtonStack.Count > 0);
	}

	private void Awake()
	{
		GetComponent(ref _backLabel, "TopMenu/BackButton/Label");
		GetComponent(ref _backButton, "TopMenu/BackButton");
		GetComponent(ref _plusButton, "TopRightMenu/PlusButton");
		Util.GetUILabelComponent(this, ref _scLabel, "TopRightMenu/Stats", "SCLabel");
		Util.GetUILabelComponent(this, ref _hcLabel, "TopRightMenu/Stats", "HCLabel");
		Util.GetUILabelComponent(this, ref _gcLabel, "TopRightMenu/Stats", "GCLabel");
		GetComponent(ref _scIcon, "TopRightMenu/Stats/SCIcon");
		GetComponent(ref _hcIcon, "TopRightMenu/Stats/HCIcon");
		GetComponent(ref _gcIcon, "TopRightMenu/Stats/GCIcon");
		GetComponent(ref _freeGoldButton, "TopMenu/FreeGoldButton");
		GetComponent(ref _saleTimer, "TopMenu/SaleTimer");
		GetComponent(ref _saleTimerLabel, "TopMenu/SaleTimer/Label1");
		GetComponent(ref _topMenu, "TopMenu");
		// Refreshing after the action runs means an action that pushes a new back action keeps the
		// button visible.
		_backButton.onClick += delegate
		{
			if (_onBackButtonStack.Count > 0)
			{
				lastBackButtonAction = _onBackButtonStack.Pop();
				lastBackButtonAction();
			}
			RefreshBackButton();
		};
		if (BackKeyManager.Instance != null)
		{
			BackKeyManager.Instance.SetMainMenuBackButton(_backButton);
		}
		_plusButton.onClick += delegate
		{
			BankPopup.TryToOpen("home");
		};
		_backLabel.text = Strings.GetString("BACK");
		_saleTimer.gameObject.SetActive(value: false);
		UIWidget[] componentsInChildren = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget obj in componentsInChildren)
		{
			obj.enabled = false;
		}
	}

	private void Start()
	{
		// Clears each anchor's screen-relative offset before the widgets are re-enabled.
		UIAnchor[] componentsInChildren = GetComponentsInChildren<UIAnchor>();
		foreach (UIAnchor uIAnchor in componentsInChildren)
		{
			uIAnchor.relativeOffset = Vector2.zero;
		}
		// GetComponentsInChildren skips inactive objects, so the back button is activated briefly
		// to re-enable its widgets too; otherwise they would stay disabled from Awake and the
		// button would show blank later. Its prior visibility is then restored.
		bool activeSelf = _backButton.gameObject.activeSelf;
		_backButton.gameObject.SetActive(value: true);
		UIWidget[] componentsInChildren2 = GetComponentsInChildren<UIWidget>();
		foreach (UIWidget uIWidget in componentsInChildren2)
		{
			uIWidget.enabled = true;
		}
		_backButton.gameObject.SetActive(activeSelf);
		UpdatePlayerInfo();
		UIUtil.SetMaterial(_scLabel, MainSingleton.NUI.effectsManager.fontDistortion);
		UIUtil.SetMaterial(_hcLabel, MainSingleton.NUI.effectsManager.fontDistortion);
		UIUtil.SetMaterial(_gcLabel, MainSingleton.NUI.effectsManager.fontDistortion);
		_scLabel.color = Const.CURRENCY_1_COLOR;
		_hcLabel.color = Const.CURRENCY_2_COLOR;
		_gcLabel.color = Const.CURRENCY_3_COLOR;
		// The strategy is chosen once here; TurnOffEnergy can later swap in the inactive one, but
		// nothing swaps back.
		if (MainSingleton.EnergyManager.TurnOnEnergy)
		{
			_energyKipper = new EnergyKipperActive();
		}
		else
		{
			_energyKipper = new EnergyKipperNotActive();
		}
		_energyKipper.Init(this);
		_freeGoldButton.SetStyle(UIMainButton.Style.FreeGold);
		// The offer button stays only when both offer systems are on; a click records the
		// placement and opens the reward popup from the callback handed to PreloadVideoAd.
		if (TrialPayManager.IsTurnedOn && VideoAdsHelper.IsTurnedOn)
		{
			_freeGoldButton.onClick += delegate
			{
				GameStatisticAnalytics.CurrentCVAOfferPlacement = CVAOfferPlacement.GET_FREE;
				if (AAds_Wrapper.Instance != null)
				{
					AAds_Wrapper.Instance.PreloadVideoAd(AAds_Wrapper.Instance.GetCVAZone(), delegate
					{
						CVAPopup.Open().Init(CVAPopup.CVAPopupMode.OfferReward);
					}, null);
				}
			};
		}
		else
		{
			_freeGoldButton.gameObject.SetActive(value: false);
		}
	}

	private void OnDestroy()
	{
		if (_energyKipper != null)
		{
			_energyKipper.OnDestroy();
		}
	}

	public override void Close()
	{
		Remove();
	}

	protected override void OnLayout()
	{
	}

	protected override void OnActivate()
	{
		// Subscribed here and removed in OnDeactivate, so labels track currency only while the
		// overlay is active; UpdatePlayerInfo also ignores calls while inactive.
		MainSingleton.PlayerData.AddCurrencyChangedDelegate(UpdatePlayerInfo);
		UpdatePlayerInfo();
		AndroidUtils.Instance.isMainMenuScreenActive = true;
	}

	protected override void OnDeactivate()
	{
		// Skips unsubscribing once MainSingleton is gone, since its PlayerData can't be reached
		// then.
		if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
		{
			MainSingleton.PlayerData.RemoveCurrencyChangedDelegate(UpdatePlayerInfo);
		}
		AndroidUtils.Instance.isMainMenuScreenActive = false;
	}

	private void OnStatsChange(int before, int now)
	{
		UpdatePlayerInfo();
	}

	private void OnStatsChange(float before, float now)
	{
		UpdatePlayerInfo();
	}

	private void UpdatePlayerInfo()
	{
		if (isActivated)
		{
			PlayerData playerData = MainSingleton.PlayerData;
			_scLabel.text = UIUtil.FormatScCurrencyString(playerData.SoftCurrency);
			_hcLabel.text = UIUtil.FormatHcCurrencyString(playerData.HardCurrency);
			_gcLabel.text = UIUtil.FormatRpCurrencyString(playerData.GemsCurrency);
		}
	}

	private void UpdateSaleTimer()
	{
	}

	private void Update()
	{
		UpdateSaleTimer();
		// Start assigns _energyKipper, and Unity runs Start before the first Update.
		_energyKipper.Update();
	}

	/// <summary>
	/// Unhooks the current strategy's energy subscription before replacing it; the new inactive
	/// strategy hides the energy and time-error nodes.
	/// </summary>
	public void TurnOffEnergy()
	{
		if (_energyKipper != null)
		{
			_energyKipper.OnDestroy();
		}
		_energyKipper = new EnergyKipperNotActive();
		_energyKipper.Init(this);
	}

	/// <summary>
	/// Tells a currency-gain animation where to fly and which label counts up; each formatter
	/// floors the animated value, so 149.7 shows as 149. Other currency types leave the context
	/// untouched.
	/// </summary>
	public void GetMoneyTargetContext(CurrencyType targetType, MoneyTargetContext targetContext)
	{
		switch (targetType)
		{
		case CurrencyType.CURRENCY_1:
			targetContext.Position = _scIcon.transform.position;
			targetContext.AnimationCountText = _scLabel.gameObject.GetComponent<UIAnimationCountText>();
			targetContext.AnimationCountText.formatter = (float amount) => UIUtil.FormatScCurrencyString(Mathf.FloorToInt(amount));
			break;
		case CurrencyType.CURRENCY_2:
			targetContext.Position = _hcIcon.transform.position;
			targetContext.AnimationCountText = _hcLabel.gameObject.GetComponent<UIAnimationCountText>();
			targetContext.AnimationCountText.formatter = (float amount) => UIUtil.FormatHcCurrencyString(Mathf.FloorToInt(amount));
			break;
		case CurrencyType.CURRENCY_3:
			targetContext.Position = _gcIcon.transform.position;
			targetContext.AnimationCountText = _gcLabel.gameObject.GetComponent<UIAnimationCountText>();
			targetContext.AnimationCountText.formatter = (float amount) => UIUtil.FormatRpCurrencyString(Mathf.FloorToInt(amount));
			break;
		}
	}

	/// <summary>
	/// Energy strategy while energy is on: keeps the bar and "current/max" label in sync and, while
	/// server time is unavailable, blinks between them and a time-error block.
	/// </summary>
	private class EnergyKipperActive : IEnergyKipper
	{
		private const float BLINK_PERIOD_SEC = 1f;

		private Transform _energyBlock;

		private EnergyProgressBar _energyBar;

		private UILabel _energyLabel;

		private HomeOverlay _homeOverlay;

		private bool _serverTimeIsAvailable;

		private float _blinkTimeRest;

		private UIBaseButton _timeErrorBtn;

		private Transform _timeErrorBlock;

		/// <summary>
		/// Only ever lowered, so the spend animation plays just when energy drops below the lowest
		/// value seen since Init. Starting at 5: a drop to 4 plays, regen to 5 then a drop to 4
		/// does not, a drop to 3 plays.
		/// </summary>
		private int _energySum = -1;

		public void Init(HomeOverlay homeOverlay)
		{
			_energySum = MainSingleton.PlayerData.EnergySum;
			_homeOverlay = homeOverlay;
			_homeOverlay.GetComponent(ref _energyBlock, "TopMenu/Energy");
			_homeOverlay.GetComponent(ref _energyBar, "TopMenu/Energy/EnergyBar");
			_homeOverlay.GetComponent(ref _energyLabel, "TopMenu/Energy/EnergyLabel");
			_homeOverlay.GetComponent(ref _timeErrorBtn, "TopMenu/TimeErrorBtn");
			_homeOverlay.GetComponent(ref _timeErrorBlock, "TopMenu/TimeErrorBlock");
			// The popup can't be closed by its close button or an outside tap; its one button
			// queues a server-time request.
			_timeErrorBtn.onClick += delegate
			{
				InfoPopup infoPopup = InfoPopup.Open();
				infoPopup.closeButtonEnabled = false;
				infoPopup.closeOnTapOutsideOfWindow = false;
				infoPopup.SetTitleColor(Color.red);
				infoPopup.SetTitle(Strings.GetString("IDS_TIME_ERROR_TITLE"));
				infoPopup.SetText(Strings.GetString("IDS_TIME_ERROR_TEXT"));
				infoPopup.AddButton(Strings.GetString("IDS_TIME_ERROR_OK_BTN"), UIMainButton.Style.Positive, delegate
				{
					ZenmetorOnHandler.Queue.StartUniqueAction(new GetServerTimeAction(true));
				}, true);
			};
			MainSingleton.PlayerData.AddAmountChangedDelegate(PlayerData.AmountType.ENERGY, SetEnergyToGUI);
			SetEnergyToGUI();
			SetTimeError();
		}

		public void OnDestroy()
		{
			if (SingletonSpawningMonoBehaviour<MainSingleton>.Exists)
			{
				MainSingleton.PlayerData.RemoveAmountChangedDelegate(PlayerData.AmountType.ENERGY, SetEnergyToGUI);
			}
		}

		private void SwitchLabels(bool energyBlockActive)
		{
			_timeErrorBlock.gameObject.SetActive(!energyBlockActive);
			_energyBlock.gameObject.SetActive(energyBlockActive);
		}

		private void SetTimeError()
		{
			_serverTimeIsAvailable = ServerTimeHelper.ServerTimeIsAvailable;
			SwitchLabels(_serverTimeIsAvailable);
			_blinkTimeRest = BLINK_PERIOD_SEC;
			_timeErrorBtn.gameObject.SetActive(!_serverTimeIsAvailable);
		}

		private void SetEnergyToGUI()
		{
			SetEnergy(MainSingleton.PlayerData.EnergySum, PlayerHelper.EnergyMax);
			if (_energySum > MainSingleton.PlayerData.EnergySum)
			{
				_energySum = MainSingleton.PlayerData.EnergySum;
				PlayEnergySpend(null);
			}
		}

		public void PlayEnergySpend(Action onFinish)
		{
			_homeOverlay.energySpendAnim.onFinish = onFinish;
			_homeOverlay.energySpendAnim.Play();
		}

		/// <summary>
		/// With 7 of 10 the label reads "7/10" and the bar fills to 0.7; energy above max keeps the
		/// bar full.
		/// </summary>
		private void SetEnergy(int energy, int maxEnergy)
		{
			_energyLabel.text = string.Format("{0}/{1}", energy, maxEnergy);
			_energyBar.progressValue = Mathf.Clamp01((float)energy / (float)maxEnergy);
		}

		/// <summary>
		/// A change in availability re-runs SetTimeError; while time is unavailable the two blocks
		/// swap every BLINK_PERIOD_SEC, then the timer reloads.
		/// </summary>
		public void Update()
		{
			if (_serverTimeIsAvailable != ServerTimeHelper.ServerTimeIsAvailable)
			{
				SetTimeError();
			}
			if (!_serverTimeIsAvailable)
			{
				_blinkTimeRest -= Time.deltaTime;
				if (0f > _blinkTimeRest)
				{
					_blinkTimeRest = BLINK_PERIOD_SEC;
					SwitchLabels(!_energyBlock.gameObject.activeSelf);
				}
			}
		}
	}

	/// <summary>
	/// Energy strategy while energy is off: Init hides the energy and time-error nodes, skipping
	/// any that are not found, and every other member does nothing.
	/// </summary>
	private class EnergyKipperNotActive : IEnergyKipper
	{
		private static void HideNode(HomeOverlay homeOverlay, string nodeName)
		{
			Transform node = null;
			homeOverlay.GetComponent(ref node, nodeName);
			if (node != null)
			{
				node.gameObject.SetActive(false);
			}
		}

		public void Init(HomeOverlay homeOverlay)
		{
			HideNode(homeOverlay, "TopMenu/Energy");
			HideNode(homeOverlay, "TopMenu/TimeErrorBlock");
			HideNode(homeOverlay, "TopMenu/TimeErrorBtn");
		}

		public void PlayEnergySpend(Action onFinish)
		{
		}

		public void OnDestroy()
		{
		}

		public void Update()
		{
		}
	}

	private interface IEnergyKipper
	{
		void Init(HomeOverlay homeOverlay);

		void PlayEnergySpend(Action onFinish);

		void OnDestroy();

		void Update();
	}
}
