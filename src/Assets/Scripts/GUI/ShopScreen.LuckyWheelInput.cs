/*
 * Runs the lucky-wheel part of the shop screen. AwakeLuckyWheel finds its child objects by path
 * and attaches click handlers that buy or claim spins into the player's per-box spin count. Three
 * hidden box objects, switched by BlockInput, act as input blockers whose active state the
 * Is...Blocked checks read. DropItem picks the box part to report as dropped, reusing the one
 * stored in player data when it is still among the box parts. The two Add methods spawn item views
 * under the tree container into _lwMysteryBoxItems, QuickScrollItems moves an end item to the
 * other end, and each of these recentres the drag collider through CorrectDragInput.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public sealed partial class ShopScreen : BaseHomeScreen
{
	/// <summary>
	/// The stop button's handler sets _lwState to Stopped; no other value is assigned in this part.
	/// </summary>
	public enum State { Idle, Spinning, Stopped }
	private const float MysteryBoxItemOffset = 350f;

	private const float _baseButton2XPos = -292f;

	private const float ItemsMargin = 0f;

	private const float BottomAppearDuration = 0.4f;

	private const int WeaponTypesCount = 5;

	private const int MaxFramesTilForceAlignShopItemImage = 4;

	/// <summary>
	/// Read through isLuckyWheelActive; AlignLuckyWheelLabels does nothing while it is false.
	/// </summary>
	private bool _lwIsActive;

	/// <summary>
	/// The three hidden boxes are input blockers: BlockInput maps box 01 to the items list, 02 to
	/// the home overlay and 03 to the right panel, so the numbering does not follow the argument
	/// order.
	/// </summary>
	private Transform _lwHiddenBox01;

	private Transform _lwHiddenBox02;

	private Transform _lwHiddenBox03;

	private UILabel _lwBadgeLabel;

	private UISprite _lwBadgeSprite;

	private UILabel _lwTitle;

	private Transform _lwTitleRoot;

	private UILabel _lwLabel;

	private Transform _lwLabels;

	private Transform _lwTopRoot;

	private UITexture _lwFadeInOut;

	private UISprite _lwSpinOnceButtonHardIcon;

	private UISprite _lwSpinOnceButtonSoftIcon;

	private UISprite _lwSpinOnceButtonGemsIcon;

	private UISprite _lwSpinTenTimesButtonHardIcon;

	private UISprite _lwSpinTenTimesButtonSoftIcon;

	private UISprite _lwSpinTenTimesButtonGemsIcon;

	private UIMainButton _lwEarnFreeSpinsButton;

	private UIMainButton _lwClaimFreeSpinsButton;

	private UIMainButton _lwSpinOnceButton;

	private UIMainButton _lwSpinTenTimesButton;

	private UIMainButton _lwStopButton;

	private UIDraggablePanel _lwDragPanel;

	private BoxCollider _lwDragInput;

	private Transform _lwTreeContainer;

	private GameObject _lwEffect;

	private string _lwBoxName = "box_hc";

	/// <summary>
	/// Spin counts are stored under this id, under the id with "_free" appended and under the id
	/// with "_reward" appended; the dropped item is also stored per id.
	/// </summary>
	private string _lwBoxId = string.Empty;

	private ShopScreen.State _lwState;

	private int _lwNumMysteryBoxItems;

	/// <summary>
	/// Passed as the source arguments to GameAnalytics.ReceiveItem when one spin is bought.
	/// </summary>
	private string _source = "STORE";

	private string _sourceType = "STORE";

	private CustomEarnMoneyParticleSystem _goldParticles;

	private CustomEarnMoneyParticleSystem _softParticles;

	private CustomEarnMoneyParticleSystem _gemsParticles;

	private MysteryBoxShopItem _mysteryBox;

	/// <summary>
	/// Currency both spin buttons charge in; the affordability check and the deduction branch in
	/// the spin-once handler both read it.
	/// </summary>
	private string _currency = Utils.HardCurrencyName();

	/// <summary>
	/// A price of zero or less never buys; the spin buttons then show the not-enough-money popup
	/// instead.
	/// </summary>
	private int _spinOncePrice = 10;

	private int _spinTenTimesPrice = 30;

	/// <summary>
	/// Spawned wheel items. AddMysteryBoxItem and QuickScrollItems keep it ordered by x position,
	/// and GetDroppedItemIndex searches it.
	/// </summary>
	private List<MysteryBoxItem> _lwMysteryBoxItems = new List<MysteryBoxItem>();

	/// <summary>
	/// Set by DropItem; GetDroppedItemIndex compares each item's itemData against it.
	/// </summary>
	private MysteryBoxPartShopItem droppedItem;

	private RegionFlagLoader _flagLoader;

	private bool _quickSpinLock;

	private bool _enableSnapping = true;

	private UILabel _storeLabel;

	private UILabel _categoryLabel;

	private Transform _shopGrid;

	private UIDraggablePanel _dragPanel;

	private Transform _packShopGrid;

	private UIDraggablePanel _packDragPanel;

	private UILabel _packDesc;

	private UISprite _packDescBackground;

	private UILabel _packRegion;

	private UISprite _packRegionBackground;

	private UILabel _packTitle;

	private UISprite _packTitleBackground;

	private UILabel _packContent;

	private Transform _packSoldSeparately;

	private UILabel _packSoldSeparatelyPrice;

	private UISprite _packSoldSeparatelyHardIcon;

	private UISprite _packSoldSeparatelySoftIcon;

	private float _packDescBackgroundDefaultPosX;

	private float _packDescDefaultOffsetX;

	private float _packRegionDefaultOffsetX;

	private float _packRegionBackgroundDefaultOffsetX;

	private UILabel _consumableName;

	private UILabel _consumableDesc;

	private UILabel _consumableCount;

	private UILabel _consumableButtonText;

	private UIBuyButton _consumableButton;

	private UILabel _consumableButtonLabel;

	private UISprite _consumableButtonHardIcon;

	private UISprite _consumableButtonSoftIcon;

	private UIBuyButton _consumableIPButton;

	private UILabel _suitPieceName;

	private UILabel _suitPieceAttribute1;

	private UILabel _suitPieceAttribute2;

	private UIBuyButton _suitButton1a;

	private UIBuyButton _suitButton1b;

	private UILabel _suitOutfitAttribute1;

	private UILabel _suitOutfitAttribute2;

	private UIMainButton _suitButton2;

	private UIMainButton _suitButton3;

	private UIMainButton _suitButton4;

	private UITexture _suitPieceIcon1;

	private UITexture _suitPieceIcon2;

	private Vector3 _suitButton1aDefaultLocalPos;

	private Vector3 _suitButton1bDefaultLocalPos;

	private UILabel _outfitName;

	private UILabel _outfitAttribute1;

	private UILabel _outfitAttribute2;

	private Transform _outfitPiece1;

	private Transform _outfitPiece2;

	private Transform _outfitPiece3;

	private Transform _outfitPiece4;

	private GameObject _extraEnergyBlock;

	private UIPanel _itemsClipPanel;

	private UIPanelOffscreenDisabler _panelOffscreenDisabler;

	private GameObject _logo;

	private MeshRenderer _logoBack;

	private UILabel _nameLabel;

	private UILabel _powerLabel;

	private UISprite _powerArrowIcon;

	private UIBuyButton _button1;

	private UIBuyButton _button2;

	private Vector3 _button2Label2InitialPosition;

	private UIBuyButton _button3;

	private UIBuyButton _packButton;

	private Transform _packPurchased;

	private UIBuyButton _dpPackButton1;

	private UIBuyButton _dpPackButton2;

	private UILabel _dpPackSoldSeparatelyPrice1;

	private UISprite _dpPackSoldSeparatelyHardIcon1;

	private UISprite _dpPackSoldSeparatelySoftIcon1;

	private UILabel _dpPackSoldSeparatelyPrice2;

	private UISprite _dpPackSoldSeparatelyHardIcon2;

	private UISprite _dpPackSoldSeparatelySoftIcon2;

	private Transform _dpPackSoldSeparately1;

	private Transform _dpPackSoldSeparately2;

	private Transform _dpPackPurchased;

	private UITexture _background;

	private List<NUIElement> _shopElements = new List<NUIElement>();

	private List<BaseShopItemPlate> _shopPlates = new List<BaseShopItemPlate>();

	private ShopItemImage _shopItemImage;

	private UITexture _shopItemMirrorImage;

	private Transform _welcomeBlock;

	private Transform _downloadPackInfoOffset;

	private float _gridX;

	private Transform _rightAnchor;

	private Transform _packRightAnchor;

	private Transform _doublePricedPackRightAnchor;

	private Transform _consumableRightAnchor;

	private Transform _luckyWheelAnchor;

	private Transform _suitItemAnchor;

	private Transform _suitOutfitAnchor;

	private Transform _footerBackground1;

	private Transform _footerBackground2;

	private UISprite _rightBackground;

	private Transform _leftAnchor;

	private Transform _selector;

	private Transform _selectorGlow;

	private Transform _center;

	private StatsGrid _statsGrid;

	private bool _prevIsOnSale;

	private Action _toThisBackAction;

	public Texture defaultWeaponTexture;

	public string[] builtInShopModelCameras;

	private bool _scrollToSelectedPlate;

	private bool _showLogo = true;

	private bool _needHideLogoOnCurrentScreen;

	private bool _openedPopup;

	private CommonShopItemPlate _selectedPlate;

	private int _framesTilForceAlignShopItemImage = 4;

	public bool isLuckyWheelActive
	{
		get
		{
			return this._lwIsActive;
		}
	}

	/// <summary>
	/// The home overlay counts as blocked while HiddenBox02 is active, matching BlockInput's
	/// mapping.
	/// </summary>
	private bool IsHomeOverlayBlocked()
	{
		return this._lwHiddenBox02.gameObject.activeSelf;
	}

	private bool IsItemsListBlocked()
	{
		return this._lwHiddenBox01.gameObject.activeSelf;
	}

	private bool IsRightPanelBlocked()
	{
		return this._lwHiddenBox03.gameObject.activeSelf;
	}

	/// <summary>
	/// Only switches the blocker objects; it does not check the current state, so calling it
	/// repeatedly with the same flags changes nothing.
	/// </summary>
	private void BlockInput(bool homeOverlay, bool itemsList, bool rightPanel)
	{
		this._lwHiddenBox01.gameObject.SetActive(itemsList);
		this._lwHiddenBox02.gameObject.SetActive(homeOverlay);
		this._lwHiddenBox03.gameObject.SetActive(rightPanel);
	}

	/// <summary>
	/// Shorthand for blocking or unblocking all three regions together.
	/// </summary>
	private void BlockAllInput(bool flag)
	{
		this.BlockInput(flag, flag, flag);
	}

	/// <summary>
	/// Must run before the click handlers, the alignment method or the layout methods are used,
	/// because they dereference the fields filled here. The "Hidden" parent is made active while
	/// its three children are deactivated, so blocking is later controlled only through the
	/// children.
	/// </summary>
	private void AwakeLuckyWheel()
	{
		Transform hidden = null;
		this.GetComponent<Transform>(ref hidden, "Hidden");
		hidden.gameObject.SetActive(true);
		this.GetComponent<Transform>(ref this._lwHiddenBox01, "Hidden/HiddenBox01");
		this.GetComponent<Transform>(ref this._lwHiddenBox02, "Hidden/HiddenBox02");
		this.GetComponent<Transform>(ref this._lwHiddenBox03, "Hidden/HiddenBox03");
		this._lwHiddenBox01.gameObject.SetActive(false);
		this._lwHiddenBox02.gameObject.SetActive(false);
		this._lwHiddenBox03.gameObject.SetActive(false);
		this.GetComponent<UILabel>(ref this._lwBadgeLabel, "LuckyWheel/Badge/Label");
		this.GetComponent<UISprite>(ref this._lwBadgeSprite, "LuckyWheel/Badge/Sprite");
		this.GetComponent<Transform>(ref this._lwTopRoot, "LuckyWheel/Top");
		this.GetComponent<Transform>(ref this._lwTitleRoot, "LuckyWheel/Top/PopupTitle");
		this.GetComponent<UILabel>(ref this._lwTitle, "LuckyWheel/Top/PopupTitle/Label");
		// The title text is replaced by the localized string, overriding whatever the prefab label
		// held.
		this._lwTitle.text = Zenmetor.Localization.Strings.GetString("EPIC WEAPON LUCKY WHEEL");
		this.GetComponent<UILabel>(ref this._lwLabel, "LuckyWheel/Top/Labels/Label");
		this.GetComponent<Transform>(ref this._lwLabels, "LuckyWheel/Top/Labels");
		this.GetComponent<UITexture>(ref this._lwFadeInOut, "LuckyWheel/LuckyWheelFadeInOut1");
		this.GetComponent<UISprite>(ref this._lwSpinOnceButtonHardIcon, "LuckyWheel/Bottom/Left/SpinOnceButton/HardIcon");
		this.GetComponent<UISprite>(ref this._lwSpinOnceButtonSoftIcon, "LuckyWheel/Bottom/Left/SpinOnceButton/SoftIcon");
		this.GetComponent<UISprite>(ref this._lwSpinOnceButtonGemsIcon, "LuckyWheel/Bottom/Left/SpinOnceButton/GemsIcon");
		this.GetComponent<UISprite>(ref this._lwSpinTenTimesButtonHardIcon, "LuckyWheel/Bottom/Right/SpinFiveTimesButton/HardIcon");
		this.GetComponent<UISprite>(ref this._lwSpinTenTimesButtonSoftIcon, "LuckyWheel/Bottom/Right/SpinFiveTimesButton/SoftIcon");
		this.GetComponent<UISprite>(ref this._lwSpinTenTimesButtonGemsIcon, "LuckyWheel/Bottom/Right/SpinFiveTimesButton/GemsIcon");
		this.GetComponent<UIMainButton>(ref this._lwEarnFreeSpinsButton, "LuckyWheel/Bottom/Left/EarnFreeSpinsButton");
		this._lwEarnFreeSpinsButton.onClick = () =>
		{
			CVAPopup.Open().Init(CVAPopup.CVAPopupMode.OfferReward);
		};
		this.GetComponent<UIMainButton>(ref this._lwClaimFreeSpinsButton, "LuckyWheel/Bottom/Right/ClaimFreeSpinsButton");
		// Moves every pending free and reward spin into the main count for the box. Example: 3
		// under "_free" and 2 under "_reward" add 5 to the main count and leave both pools at 0. A
		// pool at zero or below is skipped, and each transfer is logged as received at price 0.
		this._lwClaimFreeSpinsButton.onClick = () =>
		{
			int freeSpinCount = MainSingleton.PlayerData.GetMysteryBoxSpinCount(this._lwBoxId + "_free");
			int rewardSpinCount = MainSingleton.PlayerData.GetMysteryBoxSpinCount(this._lwBoxId + "_reward");
			if (freeSpinCount > 0)
			{
				MainSingleton.PlayerData.AddMysteryBoxSpinCount(this._lwBoxId + "_free", -freeSpinCount);
				MainSingleton.PlayerData.AddMysteryBoxSpinCount(this._lwBoxId, freeSpinCount);
				GameAnalytics.ReceiveItem(this._mysteryBox.IdForAnalytics, this._mysteryBox.ItemCategoryForAnalytics, this._mysteryBox.NameForAnalytics, Utils.GetCurrencyAnalyticsName(this._currency), 0, freeSpinCount, this._mysteryBox.RegionNumberForAnalytics.ToString(), this._lwBoxId, "MB");
			}
			if (rewardSpinCount > 0)
			{
				MainSingleton.PlayerData.AddMysteryBoxSpinCount(this._lwBoxId + "_reward", -rewardSpinCount);
				MainSingleton.PlayerData.AddMysteryBoxSpinCount(this._lwBoxId, rewardSpinCount);
				GameAnalytics.ReceiveItem(this._mysteryBox.IdForAnalytics, this._mysteryBox.ItemCategoryForAnalytics, this._mysteryBox.NameForAnalytics, Utils.GetCurrencyAnalyticsName(this._currency), 0, rewardSpinCount, this._mysteryBox.RegionNumberForAnalytics.ToString(), this._lwBoxId, "MB");
			}
		};
		this.GetComponent<UIMainButton>(ref this._lwSpinOnceButton, "LuckyWheel/Bottom/Left/SpinOnceButton");
		// Example: price 10 in hard currency with enough balance deducts 10 hard currency, records
		// the sink, adds one spin to the box count and logs the receipt with price 10 and amount
		// 1.
		this._lwSpinOnceButton.onClick = () =>
		{
			if (this._spinOncePrice > 0 && MainSingleton.PlayerData.IsEnoughMoney(this._currency, this._spinOncePrice))
			{
				string currency = this._currency;
				int num = this._spinOncePrice;
				int num2 = 1;
				string idForAnalytics = this._mysteryBox.IdForAnalytics;
				string nameForAnalytics = this._mysteryBox.NameForAnalytics;
				string itemCategoryForAnalytics = this._mysteryBox.ItemCategoryForAnalytics;
				string regionNoForAnalytics = this._mysteryBox.RegionNumberForAnalytics.ToString();
				// The deduction and the sink event follow the currency kind: soft, hard or gems.
				if (Utils.IsSoftCurrency(currency))
				{
					MainSingleton.PlayerData.ReduceSoftCurrency(this._spinOncePrice);
					GameAnalytics.SinkSC(num, idForAnalytics, nameForAnalytics, itemCategoryForAnalytics, regionNoForAnalytics);
				}
				else if (Utils.IsHardCurrency(currency))
				{
					MainSingleton.PlayerData.ReduceHardCurrency(this._spinOncePrice);
					GameAnalytics.SinkHC(num, idForAnalytics, nameForAnalytics, itemCategoryForAnalytics, regionNoForAnalytics);
				}
				else if (Utils.IsGemsCurrency(currency))
				{
					MainSingleton.PlayerData.ReduceGemsCurrency(this._spinOncePrice);
					GameAnalytics.SinkGC(num, idForAnalytics, nameForAnalytics, itemCategoryForAnalytics, regionNoForAnalytics);
				}
				// The spin is added after the currency branch, using the box id without a suffix,
				// the same key the claim handler adds into.
				MainSingleton.PlayerData.AddMysteryBoxSpinCount(this._lwBoxId, num2);
				GameAnalytics.ReceiveItem(idForAnalytics, itemCategoryForAnalytics, nameForAnalytics, Utils.GetCurrencyAnalyticsName(currency), num, num2, regionNoForAnalytics, this._source, this._sourceType);
			}
			else
			{
				MainSingleton.NUI.ShowNotEnoughMoney(null, this._currency, this._spinOncePrice, false);
			}
		};
		this.GetComponent<UIMainButton>(ref this._lwSpinTenTimesButton, "LuckyWheel/Bottom/Right/SpinFiveTimesButton");
		// This handler only checks that the ten-times price is affordable and starts the Spin10X
		// coroutine; it deducts no currency itself.
		this._lwSpinTenTimesButton.onClick = () =>
		{
			if (this._spinTenTimesPrice > 0 && MainSingleton.PlayerData.IsEnoughMoney(this._currency, this._spinTenTimesPrice))
			{
				base.StartCoroutine(this.Spin10X());
			}
			else
			{
				MainSingleton.NUI.ShowNotEnoughMoney(null, this._currency, this._spinTenTimesPrice, false);
			}
		};
		this.GetComponent<UIMainButton>(ref this._lwStopButton, "LuckyWheel/Bottom/StopButton");
		// Only sets the state flag; whatever reacts to Stopped is outside this handler.
		this._lwStopButton.onClick = () =>
		{
			this._lwState = ShopScreen.State.Stopped;
		};
		// Found through transform.Find, so a missing path fails at this line rather than through
		// the GetComponent helper used above.
		this._lwDragPanel = base.transform.Find("LuckyWheel/Items/List").GetComponent<UIDraggablePanel>();
		this._lwDragPanel.DisableSpring();
		this._lwDragInput = base.transform.Find("LuckyWheel/Items/List/Input").GetComponent<BoxCollider>();
		this._lwTreeContainer = base.transform.Find("LuckyWheel/Items/List/Tree");
		this._lwEffect = base.transform.Find("LuckyWheel/Effect").gameObject;
	}

	/// <summary>
	/// Returns early unless the wheel is active and its anchor object is itself active, so the
	/// layout work below runs only while the wheel is shown.
	/// </summary>
	private void AlignLuckyWheelLabels()
	{
		if (!this._lwIsActive)
		{
			return;
		}
		if (!this._luckyWheelAnchor.gameObject.activeSelf)
		{
			return;
		}
		Action<UILabel> action = delegate(UILabel label)
		{
		};
		action(this._lwSpinOnceButton.label2);
		action(this._lwSpinTenTimesButton.label2);
		// Places the icon's left x at the label's x minus the label's text width. Example: a label
		// at x 40 whose text is 60 wide puts the icon at x -20.
		Action<UISprite, UILabel> alignIconToLabel = delegate(UISprite sprite, UILabel label)
		{
			Vector3 localPosition = sprite.transform.localPosition;
			localPosition.x = label.transform.localPosition.x - UIUtil.GetTextSize(label).x;
			sprite.transform.localPosition = localPosition;
		};
		// Only the icons whose currency check matches the box currency stay visible on each spin
		// button.
		this._lwSpinOnceButtonSoftIcon.gameObject.SetActive(Utils.IsSoftCurrency(this._mysteryBox.currency));
		this._lwSpinOnceButtonHardIcon.gameObject.SetActive(Utils.IsHardCurrency(this._mysteryBox.currency));
		this._lwSpinOnceButtonGemsIcon.gameObject.SetActive(Utils.IsGemsCurrency(this._mysteryBox.currency));
		this._lwSpinTenTimesButtonSoftIcon.gameObject.SetActive(Utils.IsSoftCurrency(this._mysteryBox.currency));
		this._lwSpinTenTimesButtonHardIcon.gameObject.SetActive(Utils.IsHardCurrency(this._mysteryBox.currency));
		this._lwSpinTenTimesButtonGemsIcon.gameObject.SetActive(Utils.IsGemsCurrency(this._mysteryBox.currency));
		alignIconToLabel(this._lwSpinOnceButtonHardIcon, this._lwSpinOnceButton.label2);
		alignIconToLabel(this._lwSpinOnceButtonSoftIcon, this._lwSpinOnceButton.label2);
		alignIconToLabel(this._lwSpinTenTimesButtonHardIcon, this._lwSpinTenTimesButton.label2);
		alignIconToLabel(this._lwSpinTenTimesButtonSoftIcon, this._lwSpinTenTimesButton.label2);
		// Copies the effect's x offset into y so the shadow or outline is equally offset on both
		// axes; labels with no effect are left unchanged.
		Action<UILabel> squareEffectDistance = delegate(UILabel label)
		{
			if (label.effectStyle != UILabel.Effect.None)
			{
				label.effectDistance = new Vector2(label.effectDistance.x, label.effectDistance.x);
			}
		};
		squareEffectDistance(this._lwBadgeLabel);
		squareEffectDistance(this._lwTitle);
		squareEffectDistance(this._lwLabel);
		squareEffectDistance(this._lwEarnFreeSpinsButton.label1);
		squareEffectDistance(this._lwClaimFreeSpinsButton.label2);
		squareEffectDistance(this._lwSpinOnceButton.label1);
		squareEffectDistance(this._lwSpinOnceButton.label2);
		squareEffectDistance(this._lwSpinTenTimesButton.label1);
		squareEffectDistance(this._lwSpinTenTimesButton.label2);
		squareEffectDistance(this._lwStopButton.label1);
		squareEffectDistance(this._lwStopButton.label2);
	}

	/// <summary>
	/// Before drawing, looks up the part id stored in player data for this box and reuses that part
	/// if the box still lists it. Otherwise it draws random parts until one matches a spawned item,
	/// so _lwMysteryBoxItems must already hold at least one part of this box.
	/// </summary>
	private void DropItem()
	{
		this.droppedItem = null;
		if (!string.IsNullOrEmpty(MainSingleton.PlayerData.GetDroppedMysteryBoxItem(this._lwBoxId)))
		{
			int droppedPartIndex = this._mysteryBox.Parts.FindIndex((MysteryBoxPartShopItem item) =>
			{
				return item.id == MainSingleton.PlayerData.GetDroppedMysteryBoxItem(this._lwBoxId);
			});
			if (droppedPartIndex != -1)
			{
				this.droppedItem = this._mysteryBox.Parts[droppedPartIndex];
			}
		}
		if (this.droppedItem == null)
		{
			do
			{
				this.droppedItem = RewardHelper.GetRandomReward<MysteryBoxPartShopItem>(this._mysteryBox.Parts);
			}
			while (this.GetDroppedItemIndex() == -1);
			// Storing the drawn id means later calls return the same part until the stored value
			// is cleared.
			MainSingleton.PlayerData.SetDroppedMysteryBoxItem(this._lwBoxId, this.droppedItem.id);
		}
		// Logs whether the part is featured, plus its reward type, id and amount.
		UnityEngine.Debug.Log(string.Concat(new object[]
		{
			"Dropped item: ",
			this.droppedItem.IsFeatured(),
			"/ ",
			this.droppedItem.RewardType,
			"/ ",
			this.droppedItem.RewardId,
			"/ ",
			this.droppedItem.RewardAmount
		}));
	}

	/// <summary>
	/// Returns -1 when no spawned item's itemData equals droppedItem, including while droppedItem
	/// is still null.
	/// </summary>
	private int GetDroppedItemIndex()
	{
		return this._lwMysteryBoxItems.FindIndex((MysteryBoxItem boxItem) =>
		{
			return boxItem.itemData.Equals(this.droppedItem);
		});
	}

	/// <summary>
	/// Returns null when the dropped part has no spawned item; otherwise it returns that item. The
	/// index is recomputed for each check.
	/// </summary>
	public MysteryBoxItem GetWinningMysteryBoxItem()
	{
		if (this.GetDroppedItemIndex() < 0 || this.GetDroppedItemIndex() >= this._lwMysteryBoxItems.Count)
		{
			return null;
		}
		return this._lwMysteryBoxItems[this.GetDroppedItemIndex()];
	}

	/// <summary>
	/// Moves the drag collider to the mean world x of all items and keeps its y and z. Example:
	/// items at x -2, 0 and 2 give 0.
	/// </summary>
	private void CorrectDragInput()
	{
		Vector3 position = this._lwDragInput.transform.position;
		position.x = 0f;
		foreach (MysteryBoxItem current in this._lwMysteryBoxItems)
		{
			position.x += current.transform.position.x;
		}
		position.x /= (float)this._lwMysteryBoxItems.Count;
		this._lwDragInput.transform.position = position;
	}

	/// <summary>
	/// Lays items out in a two-row grid. The column sequence for counts 0, 1, 2, 3, 4, 5, 6 is 0,
	/// 0, -1, -1, 1, 1, -2. Even counts go to the upper row (y 280) and odd counts to the lower row
	/// (y -70), so pairs stack and spread outward. Columns are 227.49998 apart, offset by the
	/// panel's local x.
	/// </summary>
	private MysteryBoxItem AddMysteryBoxRewardItem(MysteryBoxPartShopItem mysteryBoxPartShopItem)
	{
		MysteryBoxItem mysteryBoxItem = null;
		mysteryBoxItem = NUIElement.Create<MysteryBoxItem>("MysteryBoxItem");
		mysteryBoxItem.transform.SetParent(this._lwTreeContainer);
		Util.Reset(mysteryBoxItem.transform);
		Func<int, int> columnOf = (int count) =>
		{
			count = (count % 2 != 0) ? (count - 1) : count;
			count /= 2;
			return (count % 2 != 0) ? (-(count + 1) / 2) : (count / 2);
		};
		Func<int, int> rowSignOf = (int count) => (count % 2 != 0) ? -1 : 1;
		float x = this._lwDragPanel.transform.localPosition.x;
		UIAnimationScaleAbsolute scaleInAnimation = mysteryBoxItem.gameObject.AddComponent<UIAnimationScaleAbsolute>();
		// The item grows from zero to 0.7 scale with a bounce easing. Its start is delayed 0.125
		// for each item already placed, so the fifth item waits 0.5 and the items appear in a
		// staggered sequence.
		scaleInAnimation.Setup(Vector3.zero, Vector3.one * 0.7f, 0f, 0.5f, Interpolators.EasingType.BounceOut);
		scaleInAnimation.delayBeforeStart = (float)this._lwMysteryBoxItems.Count * 0.125f;
		scaleInAnimation.looped = false;
		scaleInAnimation.playOnStart = true;
		scaleInAnimation.destroyOnFinish = true;
		scaleInAnimation.enabled = true;
		// Starting at zero scale keeps the item invisible until its delayed animation begins.
		mysteryBoxItem.transform.localScale = Vector3.zero;
		mysteryBoxItem.transform.localPosition += Vector3.right * (227.49998f * (float)columnOf(this._lwMysteryBoxItems.Count) - x);
		mysteryBoxItem.transform.localPosition += Vector3.up * (105f + 175f * (float)rowSignOf(this._lwMysteryBoxItems.Count));
		mysteryBoxItem.Init(mysteryBoxPartShopItem, true, false);
		this._lwMysteryBoxItems.Add(mysteryBoxItem);
		this.CorrectDragInput();
		return mysteryBoxItem;
	}

	/// <summary>
	/// During the initial fill, items alternate around the centre, each 350 apart. Counts 0, 1, 2,
	/// 3 and 4 are placed at 0, -350, +350, -700 and +700 from the previous ends, with left-hand
	/// items inserted at the front, so the list stays ordered left to right.
	/// </summary>
	private MysteryBoxItem AddMysteryBoxItem(MysteryBoxPartShopItem mysteryBoxPartShopItem, bool initialFill)
	{
		bool showAsSkins = true;
		bool predicted = false;
		MysteryBoxItem mysteryBoxItem = null;
		mysteryBoxItem = NUIElement.Create<MysteryBoxItem>("MysteryBoxItem");
		mysteryBoxItem.transform.SetParent(this._lwTreeContainer);
		Util.Reset(mysteryBoxItem.transform);
		bool insertAtFront = false;
		// The column offset computed from this x is overwritten by the localPosition assignments
		// below; only those assignments decide where the item ends up.
		float x = (!initialFill) ? 0f : this._dragPanel.transform.position.x;
		if (initialFill)
		{
			int column = (this._lwMysteryBoxItems.Count % 2 != 0) ? (-(this._lwMysteryBoxItems.Count + 1) / 2) : (this._lwMysteryBoxItems.Count / 2);
			mysteryBoxItem.transform.position += Vector3.right * (350f * (float)column - x);
			insertAtFront = (Mathf.Sign((float)column) < 0f);
			if (this._lwMysteryBoxItems.Count == 0)
			{
				mysteryBoxItem.transform.localPosition = Vector3.zero;
			}
			else if (this._lwMysteryBoxItems.Count % 2 == 0)
			{
				mysteryBoxItem.transform.localPosition = this._lwMysteryBoxItems.Last<MysteryBoxItem>().transform.localPosition + Vector3.right * 350f;
				insertAtFront = false;
			}
			else
			{
				mysteryBoxItem.transform.localPosition = this._lwMysteryBoxItems.First<MysteryBoxItem>().transform.localPosition - Vector3.right * 350f;
				insertAtFront = true;
			}
		}
		else
		{
			// Without the initial fill, the new item is appended after the last one, using the
			// spacing between the first two items. This needs at least two items already in the
			// list.
			Vector3 itemSpacing = this._lwMysteryBoxItems[1].transform.localPosition - this._lwMysteryBoxItems[0].transform.localPosition;
			mysteryBoxItem.transform.localPosition = this._lwMysteryBoxItems.Last<MysteryBoxItem>().transform.localPosition + itemSpacing;
		}
		mysteryBoxItem.Init(mysteryBoxPartShopItem, showAsSkins, predicted);
		if (insertAtFront)
		{
			this._lwMysteryBoxItems.Insert(0, mysteryBoxItem);
		}
		else
		{
			this._lwMysteryBoxItems.Add(mysteryBoxItem);
		}
		this.CorrectDragInput();
		return mysteryBoxItem;
	}

	/// <summary>
	/// Recycles one item to extend the strip in scroll direction. A negative direction moves the
	/// first item past the last, using the last pair's spacing; a positive direction moves the last
	/// item before the first. Example: positions -350, 0, 350 with direction -1 become 0, 350, 700.
	/// Zero, or fewer than two items, does nothing.
	/// </summary>
	private void QuickScrollItems(int direction)
	{
		if (direction < 0 && this._lwMysteryBoxItems.Count > 1)
		{
			MysteryBoxItem mysteryBoxItem = this._lwMysteryBoxItems[0];
			Vector3 a = this._lwMysteryBoxItems[this._lwMysteryBoxItems.Count - 1].transform.localPosition - this._lwMysteryBoxItems[this._lwMysteryBoxItems.Count - 2].transform.localPosition;
			Vector3 position = this._lwMysteryBoxItems[this._lwMysteryBoxItems.Count - 1].transform.localPosition + a;
			this._lwMysteryBoxItems.RemoveAt(0);
			this._lwMysteryBoxItems.Add(mysteryBoxItem);
			mysteryBoxItem.transform.localPosition = position;
			this.CorrectDragInput();
		}
		else if (direction > 0 && this._lwMysteryBoxItems.Count > 1)
		{
			MysteryBoxItem mysteryBoxItem2 = this._lwMysteryBoxItems[this._lwMysteryBoxItems.Count - 1];
			Vector3 a2 = this._lwMysteryBoxItems[0].transform.localPosition - this._lwMysteryBoxItems[1].transform.localPosition;
			Vector3 position2 = this._lwMysteryBoxItems[0].transform.localPosition + a2;
			this._lwMysteryBoxItems.RemoveAt(this._lwMysteryBoxItems.Count - 1);
			this._lwMysteryBoxItems.Insert(0, mysteryBoxItem2);
			mysteryBoxItem2.transform.localPosition = position2;
			this.CorrectDragInput();
		}
	}
}
