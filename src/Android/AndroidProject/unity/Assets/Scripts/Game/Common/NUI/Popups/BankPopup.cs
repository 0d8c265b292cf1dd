/*
 * Shows the currency bank: a horizontally scrolling list of purchase plates built from the "bank"
 * shop group, optional free-currency buttons and the player's two currency balances. Open stores
 * how much hard currency the player lacks. OnActivate fills the list, either at once or after the
 * store validates products, picks the first plate whose reward exceeds that shortfall, and lets
 * Update scroll it to the centre. While the popup is active, currency-change callbacks rebuild the
 * plates and labels. OnDeactivate removes the callbacks, destroys the plates and may chain to the
 * upsale popup.
 */
using Zenmetor.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Filled by GetMoneyTargetContext so a caller gets the world position of a currency icon and a
/// count-up text on the matching label.
/// </summary>
public class MoneyTargetContext
{
	public UIAnimationCountText	AnimationCountText;
	public Vector3				Position;
}

public class BankPopup : NUIPopup
{
	/// <summary>
	/// count is the total hard currency the caller needs, so the stored value is the shortfall:
	/// count 50 with 30 held gives 20. TryToOpen passes 0, which makes the shortfall zero or
	/// negative, so no plate is auto-scrolled to.
	/// </summary>
	public static BankPopup Open(int count)
	{
	    GameAnalytics.NavigationBetweenScreens("bank");
		_needMoneyCount = count - MainSingleton.PlayerData.HardCurrency;
		return Open<BankPopup>();
	}

	public static bool IsOpened()
	{
		return IsOpened<BankPopup>();
	}

	/// <summary>
	/// Child widgets are looked up by path, then the background layers are sized from the screen
	/// width. On a 1280-wide screen the back sprite is 1180, the inner layers are 1145 and the list
	/// clip width is 1116.
	/// </summary>
	void Awake()
	{
	    GetComponent(ref _freeGoldButton, "FreeGoldButton");
        GetComponent(ref _watchVideoButton, "WatchVideoButton");
	    GetComponent(ref _closeButton, "Right/CloseButton");
	    GetComponent(ref _dragPanel, "Items/List");
	    GetComponent(ref _shopGrid, "Items/List/Grid");
	    GetComponent(ref _hcLabel, "HCLabel");
	    GetComponent(ref _scLabel, "SCLabel");
	    GetComponent(ref _hcIcon, "HCIcon");
	    GetComponent(ref _scIcon, "SCIcon");

		_scLabel.color = Const.CURRENCY_1_COLOR;
		_hcLabel.color = Const.CURRENCY_2_COLOR;
        _closeButton.onClick += new Action(Close);

        UISprite bgSprite = null;
	    GetComponent(ref bgSprite, "Back");
        bgSprite.SetWidth(UIUtil.ScreenWidth() - 100);

        UISprite bg1_1Sprite = null;
        GetComponent(ref bg1_1Sprite, "BackgroundPack1_1");
        bg1_1Sprite.SetWidth(bgSprite.GetWidth() - 35f);

        UISprite bgShadowSprite = null;
        GetComponent(ref bgShadowSprite, "BackgroundShadow");
        bgShadowSprite.SetWidth(bgSprite.GetWidth() - 35f);

        UISprite bgShadow2Sprite = null;
        GetComponent(ref bgShadow2Sprite, "BackgroundShadow2");
        bgShadow2Sprite.SetWidth(bgSprite.GetWidth() - 35f);

        var panel = _dragPanel.GetComponent<UIPanel>();
        Vector4 currentClippingRange = panel.clipRange;
        // Keeps the current clip height (w) and centres the clip on the panel origin.
        panel.clipRange = new Vector4(0, 0, bgSprite.GetWidth() - 64f, currentClippingRange.w);
	}

	/// <summary>
	/// Each free-currency button is shown and wired only when its ad service is on; otherwise it is
	/// hidden and gets no handlers.
	/// </summary>
	void Start()
	{
		if (VideoAdsHelper.IsTurnedOn)
		{
			_watchVideoButton.SetStyle(UIMainButton.Style.IAPShopButton);
			_watchVideoButton.SetText(Strings.GetString("WATCH A VIDEO"), Strings.GetString("FREE"));
			// This handler is added before the button's main handler, so the wrapper flag is set
			// before the ad or offer is launched.
			_watchVideoButton.onClick += delegate {
				if (AAds_Wrapper.Instance != null)
				{
					AAds_Wrapper.Instance.WatchVideoButtonPressed = true;
				}
			};
			_watchVideoButton.onClick += OnAdColonyButtonClick;
		}
		else
		{
			_watchVideoButton.gameObject.SetActive(false);
		}

		if (TrialPayManager.IsTurnedOn)
		{
			_freeGoldButton.SetStyle(UIMainButton.Style.IAPShopButton);
			_freeGoldButton.SetText(Strings.GetString("GET MORE"), Strings.GetString("FREE"));
			_freeGoldButton.onClick += delegate {
				if (AAds_Wrapper.Instance != null)
				{
					AAds_Wrapper.Instance.WatchVideoButtonPressed = true;
				}
			};
			_freeGoldButton.onClick += OnFreeGoldButton;
		}
		else
		{
			_freeGoldButton.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Hides the shop screen behind the bank and subscribes to currency changes; OnDeactivate must
    /// undo both.
    /// </summary>
    protected override void OnActivate()
    {
		var shop = MainSingleton.NUI.FindChildWithComponent<ShopScreen>();
		if (shop)
		{
			shop.GetComponent<ShopScreen>().Show(false);
		}
        MainSingleton.NUI.NoNetworkWarningWasShown = false;
		MainSingleton.PlayerData.AddCurrencyChangedDelegate(UpdatePlayerInfo);

		// Reset before populating so that AddItem can choose a fresh target plate.
		_selectedPlate = null;
		// With no validated products yet, Populate runs when the store reports a validated
		// product. Each call clears and rebuilds the list, so repeated reports do not duplicate
		// plates.
		if (IAPProcessor.Instance.GetValidatedProductsCount() == 0)
		{
			IAPProcessor.Instance.onProductValidated += Populate;
			IAPProcessor.Instance.AskForProducts();
		}
		else
		{
			Populate();
		}
		// Rebuilds the plates whenever currency changes, for example after a purchase completes.
		MainSingleton.PlayerData.AddCurrencyChangedDelegate(Populate);
		UpdatePlayerInfo();
        if (_needMoneyCount > 0 && _shopItems != null && _shopItems.Count > 0)
        {
            // Only reached when plates already exist. If no plate's reward exceeds the shortfall,
            // the last plate is the scroll target.
            if (_selectedPlate == null)
            {
                _selectedPlate = _shopItems[_shopItems.Count - 1];
            }
            _scrollToSelectedPlate = true;
        }
        // A block flag left over from a previous session was consumed by the UpdatePlayerInfo call
        // above, which then left the labels unchanged; it is cleared here either way.
        _blockRefreshState = false;
		base.OnActivate();

		AdvertisingHelper.BankLaunch();

	}

    public override bool IsSpecialScreenOverlap()
    {
        return true;
    }

    /// <summary>
    /// Reverses OnActivate: restores the shop screen and tutorial HUD, drops both currency
    /// callbacks and the product-validated callback, and destroys every plate.
    /// </summary>
    protected override void OnDeactivate()
	{
        if ((bool)MainSingleton.TutorialRoot)
        {
            MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(true);
        }
		var shop = MainSingleton.NUI.FindChildWithComponent<ShopScreen>();
        if (shop)
		{
			shop.GetComponent<ShopScreen>().Show(true);
		}
		if (MainSingleton.Exists)
		{
			MainSingleton.PlayerData.RemoveCurrencyChangedDelegate(UpdatePlayerInfo);
		}
		MainSingleton.PlayerData.RemoveCurrencyChangedDelegate(Populate);
		IAPProcessor.Instance.onProductValidated -= Populate;
		foreach (var plate in _shopItems)
		{
			Destroy(plate.gameObject);
		}
		_shopItems.Clear();

		AdvertisingHelper.BankClose();
		// Chains to the upsale popup only if it may open and is not already showing.
		if (UpsalePopup.CanBeOpened() && !UpsalePopup.IsOpened())
		{
			UpsalePopup.Open().Init();
		}
	}

	/// <summary>
	/// Rebuilds the plates in group order. An item is kept only if it is visible and allowed by
	/// player data. An item whose id contains "_sub" is also skipped when the build check is true,
	/// when the wallet helper reports no device support or no recommendations, or when no
	/// recommended store SKU contains the item's product id.
	/// </summary>
	void Populate()
	{
		Clear();
        ShopConfigGroup group = MainSingleton.ShopData.ShopConfig.FindGroup("bank");
        if (group != null)
		{
            foreach (var itemRef in group.itemRefs)
            {
                if (itemRef.item.visible.Value && MainSingleton.PlayerData.ShowSubscriptionItem(itemRef.item))
                {
                    if (itemRef.item.id.Contains("_sub"))
                    {
                        if (AJavaTools.Properties.IsBuildAmazon() || !GWalletHelper.IsDeviceSupported() ||
                            !GWalletHelper.IsSubscriptionRecommendationAvailable())
                        {
                            continue;
                        }
                        IAPShopItem item = itemRef.item as IAPShopItem;
                        bool foundBillingOption = false;
                        foreach (var subscription in GWalletHelper.subscription_recommendations)
                        {
                            if (subscription.m_storeSkuCode.Contains(item.productId))
                            {
                                foundBillingOption = true;
                                break;
                            }
                        }
                        if (!foundBillingOption)
                        {
                            continue;
                        }
                    }
                    AddItem(itemRef.item as BaseShopItem);
                }
            }

		    // The panel, grid and drag position are refreshed after all plates are added, so the
		    // grid lays out its new children and the scroll is reset.
		    _dragPanel.GetComponent<UIPanel>().Refresh();
		    _shopGrid.Reposition();
		    _dragPanel.ResetPosition();
		}

	}

    /// <summary>
    /// Creates one plate under the grid and ties it to the draggable panel so that drags on the
    /// plate scroll the list. Every item is read as an IAPShopItem for RewardAmount. The first
    /// plate whose reward exceeds the shortfall becomes the target: with a shortfall of 20 and
    /// rewards 10, 25, 60 in order, the 25 plate is chosen.
    /// </summary>
    void AddItem(BaseShopItem item)
    {
        IAPShopItem iapItem = item as IAPShopItem;
        BaseShopItemPlate plate = AttachElement<BaseShopItemPlate>("Plates/IAPShopItemPlate", _shopGrid.transform);
        plate.Init(item);
        UIDragPanelContents contents = plate.GetComponent<UIDragPanelContents>();
        if (contents)
        {
            contents.draggablePanel = _dragPanel.GetComponent<UIDraggablePanel>();
        }
        // The refresh block is set first, so the next currency callback leaves the labels alone.
        // Taps are then ignored while an earlier purchase is still processing. _itemInProcessing
        // is static, so this also holds across bank sessions. During gameplay the popup closes
        // right after the purchase starts.
        plate.onClick = i => 
		{
            _blockRefreshState = true;
            if (_itemInProcessing != null && _itemInProcessing.isInProcessing) 
			{ 
				return;
			}

			_itemInProcessing = i as IAPShopItem;
            i.Purchase();
			if (LevelRoot.Exists && LevelRoot.IsGameplayStarted)
			{
				Close();
			}
		};
		_shopItems.Add(plate);

		if (iapItem.RewardAmount > _needMoneyCount && _selectedPlate == null)
		{
			_selectedPlate = plate;
		}
	}

	/// <summary>
	/// Removes the existing plates before Populate adds new ones.
	/// </summary>
	void Clear()
	{
		_shopItems.ForEach(e => e.Remove());
		_shopItems.Clear();
	}

    /// <summary>
    /// Skips exactly one refresh after a purchase, plate tap or ad press, then clears the flag so
    /// the following change updates the labels.
    /// </summary>
    void UpdatePlayerInfo()
    {
        if (_blockRefreshState)
        {
            _blockRefreshState = false;
            return;
        }
        _hcLabel.text = UIUtil.FormatHcCurrencyString(MainSingleton.PlayerData.HardCurrency, false);
        _scLabel.text = UIUtil.FormatScCurrencyString(MainSingleton.PlayerData.SoftCurrency, false);
    }

    /// <summary>
    /// Adapter with a before/now signature that ignores both values.
    /// </summary>
    void OnStatsChange(int before, int now)
    {
        UpdatePlayerInfo();
    }

    /// <summary>
    /// Without a network connection, the no-network popup is shown instead of the free credits
    /// offer.
    /// </summary>
    void OnFreeGoldButton()
    {
		_blockRefreshState = true;
	    GameAnalytics.ADWindow(AdvertisingPartners.TRIALPAY);
        if (Utils.IsNetworkReachable())
        {
            AAds_Wrapper.Instance.LaunchFreeCredits();
        }
        else
        {
            MainSingleton.NUI.ShowNoNetworkPopup();
        }
    }

	void OnAdColonyButtonClick()
	{
		_blockRefreshState = true;
	    GameAnalytics.ADWindow(AdvertisingPartners.ADCOLONY);
        VideoAdsHelper.OpenInterface();
	}

	/// <summary>
	/// Scrolls the list a little each frame until the selected plate is centred. dx is the plate's
	/// horizontal offset from the screen centre in viewport units. The step grows with |dx| through
	/// the easing curve, scales with frame time capped at 0.1 s, and is clamped to the remaining
	/// pixel distance. Scrolling stops when the user drags, when the panel reaches an edge, or when
	/// the plate is within 0.01 of the centre.
	/// </summary>
	void Update()
    {
        if (_selectedPlate != null && _scrollToSelectedPlate)
        {
            if (Mathf.Abs(_dragPanel.currentMomentum.x) > 0.005f)
            {
                _scrollToSelectedPlate = false;
            }
            else
            {
                Vector3 pos = MainSingleton.NUI.uiCamera.cachedCamera.WorldToViewportPoint(_selectedPlate.transform.position);
                float dx = pos.x - 0.5f;
                float max = Mathf.Abs(dx * UIUtil.ScreenWidth());
                // An |dx| of 0.3 feeds 0.39 into the curve; any |dx| of about 0.77 or more
                // saturates at 1.
                float interplolator = Interpolators.cubicOut(Mathf.Clamp01(Mathf.Abs(dx) * 1.3f), 40, 4960, 1);
                // Moves opposite to dx: a plate right of the centre (dx > 0) shifts the content
                // left.
                _dragPanel.MoveRelative(new Vector3(Mathf.Clamp(-Mathf.Sign(dx) * Mathf.Min(Time.deltaTime, 0.1f) * interplolator, -max, max), 0, 0));
                // If the step pushed the content past its bounds, it is moved back inside and
                // scrolling stops.
                Vector3 constrainOffset = _dragPanel.GetComponent<UIPanel>().CalculateConstrainOffset(_dragPanel.bounds.min, _dragPanel.bounds.max);
                if (constrainOffset.x != 0)
                {
                    _dragPanel.MoveRelative(constrainOffset);
                    _scrollToSelectedPlate = false;
                }
                if (Mathf.Abs(dx) < 0.01f)
                {
                    _scrollToSelectedPlate = false;
                }
            }
        }
    }

	/// <summary>
	/// Does nothing if the bank is already open or the no-network popup was shown. Otherwise it
	/// logs the event, opens the bank with no shortfall and hides the tutorial HUD on pause;
	/// OnDeactivate shows the HUD again.
	/// </summary>
	public static void TryToOpen(string analyticEnemtName)
    {
	    if (IsOpened())
	    {
	        return;
	    }
        if (MainSingleton.NUI.TryShowNoNetworkPopup())
        {
            return;
        }
        GameAnalytics.AddCurrencyClicked(analyticEnemtName);
		Open(0);
		if (MainSingleton.TutorialRoot)
		{
			MainSingleton.TutorialRoot.HUD.SetVisibleOnPause(false);
		}
    }

	/// <summary>
	/// Any other currency type leaves targetContext unchanged. The formatters floor fractional
	/// counts during the animation, so 12.7 shows as 12.
	/// </summary>
	public void GetMoneyTargetContext(CurrencyType targetType, MoneyTargetContext targetContext)
	{
		switch (targetType)
		{
		case CurrencyType.CURRENCY_1:
			targetContext.Position = _scIcon.transform.position;
			targetContext.AnimationCountText = _scLabel.gameObject.GetOrAddComponent<UIAnimationCountText>();
			targetContext.AnimationCountText.formatter = (float amount) => UIUtil.FormatScCurrencyString(Mathf.FloorToInt(amount), true);
			break;
		case CurrencyType.CURRENCY_2:
			targetContext.Position = _hcIcon.transform.position;
			targetContext.AnimationCountText = _hcLabel.gameObject.GetOrAddComponent<UIAnimationCountText>();
			targetContext.AnimationCountText.formatter = (float amount) => UIUtil.FormatHcCurrencyString(Mathf.FloorToInt(amount), true);
			break;
		}
	}

	private readonly List<NUIElement> _shopItems = new List<NUIElement>();
	/// <summary>
	/// Static because Open sets it before the popup instance is active.
	/// </summary>
	static private int _needMoneyCount = 0;
	private UIMainButton _freeGoldButton;
    private UIMainButton _watchVideoButton;
	private UIBaseButton _closeButton;
	private UIGrid _shopGrid;
	private UIDraggablePanel _dragPanel;
	private UILabel _hcLabel;
	private UILabel _scLabel;
	private UISprite _hcIcon;
	private UISprite _scIcon;
	/// <summary>
	/// Shared across instances, so a purchase started in one session still blocks taps in the next.
	/// </summary>
	private static IAPShopItem _itemInProcessing = null;
    public GameObject[] builtInShopModelCameras;

	/// <summary>
	/// Set by OnActivate and cleared by Update once scrolling ends or the user drags.
	/// </summary>
	private bool _scrollToSelectedPlate;
	private NUIElement _selectedPlate;
	/// <summary>
	/// One-shot flag consumed by UpdatePlayerInfo.
	/// </summary>
	private bool _blockRefreshState = false;
}
