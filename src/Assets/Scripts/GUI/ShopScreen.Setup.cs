/*
 * Drives the shop screen's lucky-wheel mystery box and wires up the screen's widget references.
 * Awake resolves every child widget by hierarchy path, records default positions and offsets, then
 * calls AwakeLuckyWheel. InitMysteryBox loads one box's name, badge, prices and items into the
 * wheel. UpdateLuckyWheel finds the item nearest the centre, eases the row toward it, recycles
 * items that drift past either edge, and can start a Spin coroutine. QuickSpin instead resolves
 * every remaining paid spin in turn, keeping input blocked and waiting for the player to claim
 * each reward. AlignShopItemImage sizes and centres the item image and the pack list from pairs of
 * corner anchors.
 */
using System;
using UnityEngine;

public sealed partial class ShopScreen : BaseHomeScreen {

	#region Private

	/// <summary>
	/// Coroutine that consumes the box's paid spins one by one. _quickSpinLock makes a second start
	/// end at once while a run is active. Input stays blocked for the whole run and is released,
	/// together with the lock, only after the spin count reaches zero.
	/// </summary>
	System.Collections.IEnumerator QuickSpin () {
		if (_quickSpinLock) {
			yield break;
		}

		_quickSpinLock = true;
		var endOfFrame = new WaitForEndOfFrame();

		BlockAllInput(true);
		// The stored count is re-read on each pass and decremented only after a claim, so each
		// pass handles exactly one spin.
		while (MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId) > 0) {
			DropItem();

			//update ui
			_lwStopButton.SetText( Zenmetor.Localization.Strings.GetString("STOP"), string.Empty);
			_lwEarnFreeSpinsButton.gameObject.SetActive(false);
			_lwClaimFreeSpinsButton.gameObject.SetActive(false);
			_lwSpinOnceButton.gameObject.SetActive(false);
			_lwSpinTenTimesButton.gameObject.SetActive(false);
			_lwStopButton.gameObject.SetActive(true);
			_lwDragInput.enabled = false;
			_lwState = State.Stopped;
			_lwStopButton.SetStyle(UIMainButton.Style.Disabled);

			// Picks the item whose world position is nearest the origin by full vector magnitude,
			// unlike UpdateLuckyWheel, which compares x only.
			int centralItemIndex = _lwMysteryBoxItems.Count / 2;
			float centralItemOffset = float.MaxValue;
			for (int i = 0; i < _lwMysteryBoxItems.Count; ++i) {
				if (_lwMysteryBoxItems[i].transform.position.magnitude < centralItemOffset) {
					centralItemOffset = _lwMysteryBoxItems[i].transform.position.magnitude;
					centralItemIndex = i;
				}
			}

			Debug.Log("QuickSwapItems( "+GetDroppedItemIndex()+", "+centralItemIndex+")");
			// Moves the dropped item into the central slot through QuickSwapItems, so the reward
			// sits where the wheel points.
			QuickSwapItems(GetDroppedItemIndex(), centralItemIndex);

			// Featured, weapon and suit rewards all set this flag, which later makes FillItems
			// rebuild the row after the claim.
			bool rewardIsFeatured = GetWinningMysteryBoxItem().itemData.IsFeatured();
			rewardIsFeatured = rewardIsFeatured || GetWinningMysteryBoxItem().itemData.RewardType == RewardType.WEAPON;
			rewardIsFeatured = rewardIsFeatured || GetWinningMysteryBoxItem().itemData.RewardType == RewardType.SUIT;

			MysteryBoxItem winningMysteryBoxItem = GetWinningMysteryBoxItem();
			CurrencyParticleSystemPlay(winningMysteryBoxItem);
			winningMysteryBoxItem.Animate();

			// Polls once per end of frame until the item's animation reaches its apogee; only then
			// is the claim button enabled.
			while (!winningMysteryBoxItem.IsAnimationApogeeReached()){
				yield return endOfFrame;
			}

			_lwStopButton.SetText( Zenmetor.Localization.Strings.GetString("CLAIM REWARD"), string.Empty);
			_lwStopButton.SetStyle(UIMainButton.Style.Normal);

			// Claim handler: lets the animation finish, grants the reward, clears the stored
			// dropped item for this box, then swaps itself for an empty handler so a second tap
			// grants nothing more.
			_lwStopButton.onClick = delegate() {
				GetWinningMysteryBoxItem().AllowToCompleteAnimation();

				GetWinningMysteryBoxItem().ReciveReward();
				MainSingleton.PlayerData.SetDroppedMysteryBoxItem(_lwBoxId, string.Empty);

				_lwStopButton.SetStyle(UIMainButton.Style.Disabled);
				_lwStopButton.onClick = delegate() {};
			};


			// The coroutine stays here until the reward is received, which happens through the
			// claim handler above.
			while(!winningMysteryBoxItem.IsRewardReceived()){
				yield return endOfFrame;
			}


			winningMysteryBoxItem.Reset();
			_lwStopButton.SetStyle(UIMainButton.Style.Normal);

			// After the claim, the stop button is re-enabled with a handler that only sets the
			// state to Stopped.
			_lwStopButton.onClick = delegate() {
				_lwState = State.Stopped;
			};

			// The spin is counted off only after its reward is received, so the loop condition
			// sees the reduced count on the next pass.
			MainSingleton.PlayerData.AddMysteryBoxSpinCount(_lwBoxId, -1);

			ResetMysteryBoxWidgets();

			if(rewardIsFeatured == true)
			{
				FillItems();
			}
			
			// Repopulates the last shown group once the box isn't visible and its paid, "_free"
			// and "_reward" spin counters are all zero.
			if (this._mysteryBox.visible == false &&
				MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId) == 0 &&
				MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId+"_free") == 0 &&
				MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId+"_reward") == 0) {
				Populate(lastGroupName);
			}
		}

		BlockAllInput(false);
		_quickSpinLock = false;
		yield break;
	}


	void ShowRewardInfo(MysteryBoxItem item) {
	}

	/// <summary>
	/// Returns early when the wheel is inactive or its anchor is hidden, and also when no items
	/// exist, though label alignment still runs in that last case. distanceToCenter keeps the sign
	/// of the offset that would move the nearest item to x = 0.
	/// </summary>
	void UpdateLuckyWheel () {
		if (!_lwIsActive) {
			return;
		}

		if (!_luckyWheelAnchor.gameObject.activeSelf) {
			return;
		}

		AlignLuckyWheelLabels();

		if (_lwMysteryBoxItems.Count == 0) {
			return;
		}

		float distanceToCenter = 0.0f;
		float absoluteDistanceToCenter = float.MaxValue;
		MysteryBoxItem centralItem = null;
		foreach (MysteryBoxItem item in _lwMysteryBoxItems) {
			float signedDistanceToCenter = -item.transform.position.x;
			if (Mathf.Abs(signedDistanceToCenter) < absoluteDistanceToCenter) {
				distanceToCenter = signedDistanceToCenter;
				absoluteDistanceToCenter = Mathf.Abs(signedDistanceToCenter);
				centralItem = item;
			}
		}

		if (centralItem) {
			ShowRewardInfo(centralItem);
		}

		// The wheel counts as spinning while any of the three hidden boxes is active; edge
		// recycling below is skipped during that time.
		bool isSpinning = _lwHiddenBox01.gameObject.activeSelf || _lwHiddenBox02.gameObject.activeSelf || _lwHiddenBox03.gameObject.activeSelf;
		if (_enableSnapping) {
			// Snap speed is the square root of the distance, so the approach is fast when far and
			// slows near the centre: 4 units off moves at 2 per second, 0.25 off at 0.5. The step
			// is clamped to the remaining distance, so it never overshoots.
			float maxSpeed = Mathf.Sign(distanceToCenter) * Mathf.Pow(absoluteDistanceToCenter, 0.5f);
			float deltaDistanceToCenter = maxSpeed * Time.deltaTime;
			if (Mathf.Abs(deltaDistanceToCenter) > absoluteDistanceToCenter) {
				deltaDistanceToCenter = distanceToCenter;
			}

			foreach (MysteryBoxItem item in _lwMysteryBoxItems) {
				item.transform.position += Vector3.right * deltaDistanceToCenter;
			}
		}

		// Divides out the NUI root's x scale so world x can be compared with MysteryBoxItemOffset
		// in unscaled units.
		float scale = 1.0f/MainSingleton.NUI.transform.localScale.x;

		if (!isSpinning) {
			int scrollDirection = 0;
			// Runs at most Count times. If the first item is past the left bound, it scrolls by
			// -1; if the last item is past the right bound, it scrolls by +1. scrollDirection
			// keeps to the first direction taken, so one frame never alternates. The bound uses
			// integer division: with 7 items it is 3 × MysteryBoxItemOffset.
			for (int j = _lwMysteryBoxItems.Count; j > 0; --j) {
				if (scrollDirection != 1 && _lwMysteryBoxItems[0].transform.position.x * scale < -1 * (_lwNumMysteryBoxItems / 2) * MysteryBoxItemOffset) {
					QuickScrollItems(-1);
					scrollDirection = -1;
				} else if (scrollDirection != -1 && _lwMysteryBoxItems[_lwMysteryBoxItems.Count - 1].transform.position.x * scale > 1 * (_lwNumMysteryBoxItems / 2) * MysteryBoxItemOffset) {
					QuickScrollItems(1);
					scrollDirection = 1;
				} else {
					break;
				}
			}
		}

		// Spin starts only when the rarely-run check passes, paid spins remain and the state is
		// Idle.
		if (Util.DoRarely(this, "GMBSPIN", 0.25f) && MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId) > 0 && _lwState == State.Idle) {
			StartCoroutine(Spin());
		}
	}

	/// <summary>
	/// Projects screen pixel row 0 at the far clip plane, at x = 0 and x = pixelWidth, into world
	/// space; the distance between the two points is the screen's world width at that depth.
	/// </summary>
	void LateUpdateLuckyWheel () {
		Vector3 luckyWheelAnchorBottomLeftSnapOffset = Vector3.zero;
		Camera cam = MainSingleton.NUI.uiCamera.camera;

		Vector3 topLeft = new Vector3(0, 0, cam.farClipPlane);
		Vector3 worldSpaceTopLeft = cam.ScreenToWorldPoint(topLeft);

		Vector3 topRight = new Vector3(cam.pixelWidth, 0, cam.farClipPlane);
		Vector3 worldSpaceTopRight = cam.ScreenToWorldPoint(topRight);

		float screenPixelsToWorldUnits = (worldSpaceTopRight - worldSpaceTopLeft).magnitude;
	}

	#endregion

	#region Puiblic Methods
	/// <summary>
	/// Stores the box and its name and id, resets the widgets and refills the items before prices
	/// and labels are set.
	/// </summary>
	public void InitMysteryBox (MysteryBoxShopItem mysteryBox) {
		this._mysteryBox = mysteryBox;
		_lwBoxName = this._mysteryBox.nameId;
		_lwBoxId = this._mysteryBox.id;

		_lwTitle.text = this._mysteryBox.name;

		ResetMysteryBoxWidgets();
		FillItems();

		_currency = this._mysteryBox.currency;
		_spinOncePrice = this._mysteryBox.price;
		// The ten-spin price is simply ten single spins, so a price of 50 gives 500.
		_spinTenTimesPrice = this._mysteryBox.price * 10;

		// == customization ==
		_lwBadgeLabel.gameObject.SetActive(mysteryBox.hasBadge);
		_lwBadgeSprite.gameObject.SetActive(mysteryBox.hasBadge);
		if (mysteryBox.hasBadge) {
			_lwBadgeLabel.text = mysteryBox.badge;
			_lwBadgeSprite.color = mysteryBox.badgeColor;
		}

		_lwSpinOnceButton.SetText( Zenmetor.Localization.Strings.GetString("SPIN X1"), UIUtil.FormatCurrencyString(_spinOncePrice, _currency, true));
		_lwSpinTenTimesButton.SetText( Zenmetor.Localization.Strings.GetString("SPIN X10"), UIUtil.FormatCurrencyString(_spinTenTimesPrice, _currency, true));
		_lwStopButton.SetText( Zenmetor.Localization.Strings.GetString("STOP"), string.Empty);

		if (_lwDragPanel != null) {
			// Shifts the drag panel by minus its own local x, bringing it back to x = 0.
			_lwDragPanel.MoveRelative(new Vector3(-_lwDragPanel.transform.localPosition.x, 0, 0));
		}
	}
	#endregion

	#region Open
	public static ShopScreen Open () {
		return NUIWindow.Open<ShopScreen>();
	}
	
	public void SetToThisBackButtonAction(Action toThisBackAction){
		this._toThisBackAction = toThisBackAction;
	}
	#endregion

	#region Static Fields
	public static string lastGroupName { get; private set; }
	public static string lastItemId { get; private set; }
	#endregion

	#region Fields
	#region Selector
	/// <summary>
	/// Setting the same plate again does nothing. Otherwise the old plate is deselected and
	/// OnItemStateChange is unhooked from it. The new plate is then selected and subscribed, and a
	/// scroll to it is requested with the drag panel's spring disabled. Setting null only
	/// deselects.
	/// </summary>
	public CommonShopItemPlate selectedPlate {
		get {
			return _selectedPlate;
		}
		set {
			if (_selectedPlate != value) {
				if (_selectedPlate != null) {
					_selectedPlate.selected = false;
					_selectedPlate.onStateChange -= OnItemStateChange;
				}

				_selectedPlate = value;

				if (_selectedPlate != null) {
					_selectedPlate.selected = true;
					_selectedPlate.onStateChange += OnItemStateChange;
					_scrollToSelectedPlate = true;
					_dragPanel.DisableSpring();
				}
			}
		}
	}
	#endregion

	#region logo

	/// <summary>
	/// The logo may show only when the current screen doesn't ask to hide it, the show flag is set
	/// and no popup is open.
	/// </summary>
	bool EnableShowLogo
	{
		get
		{
			return (!_needHideLogoOnCurrentScreen && _showLogo && !_openedPopup);
		}
	}

	#endregion

	#endregion

	public override bool IsSpecialOverlapedScreen()
	{
		return true;
	}

	#region SetShowLogo
	/// <summary>
	/// The flag is stored first and visibility is then recomputed from all three conditions, so
	/// passing true can still leave the logo hidden.
	/// </summary>
	public void SetShowLogo(bool show) {
		_showLogo = show;
		_logo.SetActive(EnableShowLogo);
	}
	#endregion

	#region Awake
	/// <summary>
	/// Each GetComponent(ref, path) call resolves a child by its path under this screen, so these
	/// strings must match the prefab hierarchy.
	/// </summary>
	void Awake() {
		this.GetComponent(ref _background, "DynamicBackground");
		this.GetComponent(ref _center, "Center");

		this.GetComponent(ref _storeLabel, "Center/AnimationLeft/WeaponStoreLabel");
		this.GetComponent(ref _categoryLabel, "Center/AnimationLeft/ChooseWeaponCategoryLabel");

		this.GetComponent(ref _logoBack, "Logo/Flag/Background/Plane");

		this.GetComponent(ref _rightAnchor, "Right/AnimationRight/Right");
		this.GetComponent(ref _packRightAnchor, "Right/AnimationRight/RightPack");
		this.GetComponent(ref _doublePricedPackRightAnchor, "Right/AnimationRight/RightPackDoublePrice");
		this.GetComponent(ref _consumableRightAnchor, "Right/AnimationRight/RightConsumable");
		this.GetComponent(ref _luckyWheelAnchor, "LuckyWheel");
		this.GetComponent(ref _suitItemAnchor, "Right/AnimationRight/RightSuitItem");
		this.GetComponent(ref _suitOutfitAnchor, "Right/AnimationRight/RightSuitOutfit");

		this.GetComponent(ref _shopGrid, "Items/AnimationBottom/List/Grid");
		this.GetComponent(ref _dragPanel, "Items/AnimationBottom/List");
		this.GetComponent(ref _packShopGrid, "Left/AnimationLeft/PackItems/List/Grid");
		this.GetComponent(ref _packDragPanel, "Left/AnimationLeft/PackItems/List");

		this.GetComponent(ref _packDesc, "Left/AnimationLeft/PackDesc");
		this.GetComponent(ref _packDescBackground, "Left/AnimationLeft/PackDescBackground");
		this.GetComponent(ref _packRegion, "Left/AnimationLeft/PackRegion");
		this.GetComponent(ref _packRegionBackground, "Left/AnimationLeft/PackRegionBackground");
		this.GetComponent(ref _packTitle, "Left/AnimationLeft/PackTitle");
		this.GetComponent(ref _packTitleBackground, "Left/AnimationLeft/PackTitleBackground");

		this.GetComponent(ref _packContent, "Right/AnimationRight/RightPack/ContentDesc");
		this.GetComponent(ref _packSoldSeparately, "Right/AnimationRight/RightPack/SoldSeparately");
		this.GetComponent(ref _packSoldSeparatelyPrice, "Right/AnimationRight/RightPack/SoldSeparately/Center/Price");
		this.GetComponent(ref _packSoldSeparatelyHardIcon, "Right/AnimationRight/RightPack/SoldSeparately/Center/HardIcon");
		this.GetComponent(ref _packSoldSeparatelySoftIcon, "Right/AnimationRight/RightPack/SoldSeparately/Center/SoftIcon");

		this.GetComponent(ref _dpPackButton1, "Right/AnimationRight/RightPackDoublePrice/Button1");
		this.GetComponent(ref _dpPackButton2, "Right/AnimationRight/RightPackDoublePrice/Button2");
		this.GetComponent(ref _dpPackSoldSeparatelyPrice1, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately1/Center/Price");
		this.GetComponent(ref _dpPackSoldSeparatelyHardIcon1, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately1/Center/HardIcon");
		this.GetComponent(ref _dpPackSoldSeparatelySoftIcon1, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately1/Center/SoftIcon");
		this.GetComponent(ref _dpPackSoldSeparatelyPrice2, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately2/Center/Price");
		this.GetComponent(ref _dpPackSoldSeparatelyHardIcon2, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately2/Center/HardIcon");
		this.GetComponent(ref _dpPackSoldSeparatelySoftIcon2, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately2/Center/SoftIcon");
		this.GetComponent(ref _dpPackPurchased, "Right/AnimationRight/RightPackDoublePrice/Purchased");
		this.GetComponent(ref _dpPackSoldSeparately1, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately1");
		this.GetComponent(ref _dpPackSoldSeparately2, "Right/AnimationRight/RightPackDoublePrice/SoldSeparately2");

		this.GetComponent(ref _consumableName, "Right/AnimationRight/RightConsumable/ConsumableName");
		this.GetComponent(ref _consumableDesc, "Right/AnimationRight/RightConsumable/ConsumableDesc");
		this.GetComponent(ref _consumableCount, "Right/AnimationRight/RightConsumable/ConsumableCount");
		this.GetComponent(ref _consumableButtonText, "Right/AnimationRight/RightConsumable/Button1/ConsumableButtonText");
		this.GetComponent(ref _consumableButton, "Right/AnimationRight/RightConsumable/Button1");
		this.GetComponent(ref _consumableButtonLabel, "Right/AnimationRight/RightConsumable/Button1/Label1");
		this.GetComponent(ref _consumableButtonHardIcon, "Right/AnimationRight/RightConsumable/Button1/HardCurrencyIcon");
		this.GetComponent(ref _consumableButtonSoftIcon, "Right/AnimationRight/RightConsumable/Button1/SoftCurrencyIcon");
		this.GetComponent(ref _consumableIPButton, "Right/AnimationRight/RightConsumable/Button2");

		this.GetComponent(ref _suitPieceName, "Right/AnimationRight/RightSuitItem/SuitPieceName");
		this.GetComponent(ref _suitPieceAttribute1, "Right/AnimationRight/RightSuitItem/SuitPieceAttribute1");
		this.GetComponent(ref _suitPieceAttribute2, "Right/AnimationRight/RightSuitItem/SuitPieceAttribute2");
		this.GetComponent(ref _suitButton1a, "Right/AnimationRight/RightSuitItem/Button1a");
		this.GetComponent(ref _suitButton1b, "Right/AnimationRight/RightSuitItem/Button1b");
		this.GetComponent(ref _suitOutfitAttribute1, "Right/AnimationRight/RightSuitItem/FullOutfitAttribute1");
		this.GetComponent(ref _suitOutfitAttribute2, "Right/AnimationRight/RightSuitItem/FullOutfitAttribute2");	
		this.GetComponent(ref _suitButton2, "Right/AnimationRight/RightSuitItem/Button2");
		this.GetComponent(ref _suitButton3, "Right/AnimationRight/RightSuitItem/Button3");
		this.GetComponent(ref _suitButton4, "Right/AnimationRight/RightSuitItem/Button4");
		this.GetComponent(ref _suitPieceIcon1, "Right/AnimationRight/RightSuitItem/SuitIcon1");
		this.GetComponent(ref _suitPieceIcon2, "Right/AnimationRight/RightSuitItem/SuitIcon2");		
		// Default local positions of the two suit buttons are captured here, before anything moves
		// them.
		_suitButton1aDefaultLocalPos = _suitButton1a.transform.localPosition;
		_suitButton1bDefaultLocalPos = _suitButton1b.transform.localPosition;

		this.GetComponent(ref _outfitName, "Right/AnimationRight/RightSuitOutfit/OutfitName");
		this.GetComponent(ref _outfitAttribute1, "Right/AnimationRight/RightSuitOutfit/OutfitAttribute1");
		this.GetComponent(ref _outfitAttribute2, "Right/AnimationRight/RightSuitOutfit/OutfitAttribute2");
		this.GetComponent(ref _outfitPiece1, "Right/AnimationRight/RightSuitOutfit/SuitPiece1");
		this.GetComponent(ref _outfitPiece2, "Right/AnimationRight/RightSuitOutfit/SuitPiece2");
		this.GetComponent(ref _outfitPiece3, "Right/AnimationRight/RightSuitOutfit/SuitPiece3");
		this.GetComponent(ref _outfitPiece4, "Right/AnimationRight/RightSuitOutfit/SuitPiece4");

		// The pack description, region and region background x positions are stored as offsets
		// from the description background's x, the form that CustomAlignRelatively takes.
		_packDescBackgroundDefaultPosX = _packDescBackground.transform.localPosition.x;
		_packDescDefaultOffsetX = _packDesc.transform.localPosition.x - _packDescBackgroundDefaultPosX;
		_packRegionDefaultOffsetX = _packRegion.transform.localPosition.x - _packDescBackgroundDefaultPosX;
		_packRegionBackgroundDefaultOffsetX = _packRegionBackground.transform.localPosition.x - _packDescBackgroundDefaultPosX;

		this.GetComponent(ref _shopItemImage, "Left/AnimationLeft/ShopItemImage");
		this.GetComponent(ref _shopItemMirrorImage, "Left/AnimationLeft/ShopItemImage/MirrorImage");
		// The mirror image shows only a strip 2.5% wide of its texture at full height, and it
		// starts hidden.
		_shopItemMirrorImage.uvRect = new Rect(0f, 0f, 0.025f, 1);
		_shopItemMirrorImage.gameObject.SetActive(false);
		this.GetComponent(ref _nameLabel, "NameLabel");
		this.GetComponent(ref _powerLabel, "Right/AnimationRight/Right/PowerLabel");
		this.GetComponent(ref _powerArrowIcon, "Right/AnimationRight/Right/PowerArrowIcon");
		this.GetComponent(ref _statsGrid, "Right/AnimationRight/Right/StatsGrid");
		this.GetComponent(ref _welcomeBlock, "WelcomeBlock");

		this.GetComponent(ref _downloadPackInfoOffset, "DownloadPackInfoOffset");

		_itemsClipPanel = _dragPanel.GetComponent<UIPanel>();

		this.GetComponent(ref _button1, "Right/AnimationRight/Right/Button1");
		this.GetComponent(ref _button2, "Right/AnimationRight/Right/Button2");
		UILabel l2 = null;
		this.GetComponent(ref l2, "Right/AnimationRight/Right/Button2/Label2");
		this.GetComponent(ref _button3, "Right/AnimationRight/Right/Button3");
		this.GetComponent(ref _packButton, "Right/AnimationRight/RightPack/Button");
		this.GetComponent(ref _packPurchased, "Right/AnimationRight/RightPack/Purchased");

		this.GetComponent(ref _footerBackground1, "Items/AnimationBottom/FooterBackground");
		this.GetComponent(ref _footerBackground2, "Items/AnimationBottom/FooterBackground2");
		this.GetComponent(ref _rightBackground, "Right/AnimationRight/Right/Background1");

		this.GetComponent(ref _leftAnchor, "Left");

		this.GetComponent(ref _selector, "Items/AnimationBottom/Selector");
		this.GetComponent(ref _selectorGlow, "Items/AnimationBottom/SelectorGlow");

		_logo = Util.FindChild(this, "Logo");
		_logo.SetActive(true);

		// Adds a UIPanelOffscreenDisabler to the item list at runtime.
		_panelOffscreenDisabler = _dragPanel.gameObject.AddComponent<UIPanelOffscreenDisabler>();
		if (l2 != null) {
			_button2Label2InitialPosition = l2.transform.localPosition;
		}

		// Fills the stats grid with 4 elements built from the "StatsInfoElement" template before
		// the lucky wheel is set up.
		_statsGrid.Init(4, "StatsInfoElement");
		AwakeLuckyWheel();
		_button2Label2InitialPosition = _button2.label2.transform.localPosition;
	}
	#endregion

	#region Start
	void Start() {
	}
	#endregion

	#region CustomAlignHorizontally
	/// <summary>
	/// Sets x to half of the screen width minus the padding, keeping y and z; width 1024 with
	/// padding 200 gives 412.
	/// </summary>
	void CustomAlignHorizontally (Transform t, float referencePos, float rightPaddingWidth) {
		Vector3 scaledPos = t.localPosition;
		scaledPos.x = (UIUtil.ScreenWidth()-rightPaddingWidth)/2.0f;
		t.localPosition = scaledPos;
	}
	#endregion

	#region CustomAlignRelatively
	/// <summary>
	/// Places t at t2's local x plus the offset, keeping t's own y and z.
	/// </summary>
	void CustomAlignRelatively (Transform t, Transform t2, float referenceOffset) {
		Vector3 scaledPos = t.localPosition;
		scaledPos.x = t2.localPosition.x + referenceOffset;
		t.localPosition = scaledPos;
	}
	#endregion

	#region AlignConsumableStuff
	void AlignConsumableStuff () {
	}
	#endregion

	#region FixLostDraggablePanel
	//if an item is not in dragpanel, this will add a panel to it
	void FixLostDraggablePanel () {
		// Runs only when Util.DoRarely allows it under this key. Plates that have
		// UIDragPanelContents without a panel get the main list's UIDraggablePanel, and plates
		// without that component are skipped.
		if (Util.DoRarely(this, "FixLostDraggablePanel", 1)) {
			foreach (BaseShopItemPlate baseShopItemPlate in _shopPlates) {
				UIDragPanelContents dragPanelContents = baseShopItemPlate.GetComponent<UIDragPanelContents>();
				if (dragPanelContents && dragPanelContents.draggablePanel == null) {
					dragPanelContents.draggablePanel = _dragPanel.GetComponent<UIDraggablePanel>();
				}
			}
		}
	}
	#endregion

	#region AlignShopItemImage
	/// <summary>
	/// Reads the bottom-left anchor's current snap offset and passes it unchanged to the overload,
	/// which re-lays out everything from the anchors.
	/// </summary>
	void AlignShopItemImage() {
		UISprite anchorBottomLeftOffset = null;
		UISprite anchorTopRightOffset = null;
		this.GetComponent(ref anchorBottomLeftOffset, "Left/AnimationLeft/ShopItemImage/AnchorBottomLeftOffset");
		this.GetComponent(ref anchorTopRightOffset, "Left/AnimationLeft/ShopItemImage/AnchorTopRightOffset");

		Vector3 anchorBottomLeftSnapOffset = anchorBottomLeftOffset.GetComponent<UIAutoSnap>().SnapOffset;
		AlignShopItemImage(anchorBottomLeftSnapOffset);
	}

	/// <summary>
	/// Sets the snap offset, then sends LateUpdate right away so UIAutoSnap moves the anchor before
	/// its position is read below.
	/// </summary>
	void AlignShopItemImage(Vector3 anchorBottomLeftSnapOffset) {
		ShopItemImage shopItemImage = null;
		this.GetComponent(ref shopItemImage, "Left/AnimationLeft/ShopItemImage");
		UISprite anchorBottomLeftOffset = null;
		UISprite anchorTopRightOffset = null;
		UISprite animatedAnchor = null;
		this.GetComponent(ref anchorBottomLeftOffset, "Left/AnimationLeft/ShopItemImage/AnchorBottomLeftOffset");
		this.GetComponent(ref anchorTopRightOffset, "Left/AnimationLeft/ShopItemImage/AnchorTopRightOffset");
		this.GetComponent(ref animatedAnchor, "Left/AnimationLeft/ShopItemImage/AnimatedAnchor");

		anchorBottomLeftOffset.GetComponent<UIAutoSnap>().SnapOffset = anchorBottomLeftSnapOffset;
		anchorBottomLeftOffset.GetComponent<UIAutoSnap>().SendMessage("LateUpdate",SendMessageOptions.DontRequireReceiver);
		Transform shopScreenLeftAnchor = null;
		this.GetComponent(ref shopScreenLeftAnchor, "Left/AnimationLeft");
		// x is the anchors' midpoint shifted by the animated anchor's offset from the bottom-left
		// anchor. With bottom-left -100, top-right 300 and animated -50: 50 + (-100) + 200 = 150,
		// which is the midpoint 100 plus 50. y and z are plain midpoints.
		Vector3 shopItemImagePos = new Vector3(-(anchorBottomLeftOffset.transform.localPosition.x-animatedAnchor.transform.localPosition.x)
												+anchorBottomLeftOffset.transform.localPosition.x + (anchorTopRightOffset.transform.localPosition.x - anchorBottomLeftOffset.transform.localPosition.x) / 2.0f, 
												anchorBottomLeftOffset.transform.localPosition.y + (anchorTopRightOffset.transform.localPosition.y - anchorBottomLeftOffset.transform.localPosition.y) / 2.0f,
												anchorBottomLeftOffset.transform.localPosition.z + (anchorTopRightOffset.transform.localPosition.z - anchorBottomLeftOffset.transform.localPosition.z) / 2.0f);
			shopItemImage.itemImage.transform.localPosition = shopItemImagePos;
			// The image takes the full width and height spanned by the two anchors.
			shopItemImage.SetImageSize(anchorTopRightOffset.transform.localPosition.x - anchorBottomLeftOffset.transform.localPosition.x, anchorTopRightOffset.transform.localPosition.y - anchorBottomLeftOffset.transform.localPosition.y);
			// A selected consumable is selected again once the image has been resized.
			if (selectedPlate != null && selectedPlate.item != null && selectedPlate.item is ConsumableShopItem) {
				SelectItem(selectedPlate.item as ConsumableShopItem);
			}
			UITexture shopItemMirrorImage = null;
			this.GetComponent(ref shopItemMirrorImage, "Left/AnimationLeft/ShopItemImage/MirrorImage");
			UIUtil.SetSize(shopItemMirrorImage, anchorTopRightOffset.transform.localPosition.x - anchorBottomLeftOffset.transform.localPosition.x, anchorTopRightOffset.transform.localPosition.y - anchorBottomLeftOffset.transform.localPosition.y);
			// The cached mirror image keeps its current width and takes only the anchor-span
			// height.
			if (this._shopItemMirrorImage) {
				UIUtil.SetSize(this._shopItemMirrorImage, UIUtil.GetWidth(this._shopItemMirrorImage),anchorTopRightOffset.transform.localPosition.y - anchorBottomLeftOffset.transform.localPosition.y);
			}

		UISprite packAnchorBottomLeftOffset = null;
		UISprite packAnchorTopRightOffset = null;
		this.GetComponent(ref packAnchorBottomLeftOffset, "Left/AnimationLeft/PackItems/AnchorBottomLeftOffset");
		this.GetComponent(ref packAnchorTopRightOffset, "Left/AnimationLeft/PackItems/AnchorTopRightOffset");
		
		Transform packItemsAnchor = null;
		this.GetComponent(ref packItemsAnchor, "Left/AnimationLeft/PackItems");
		// The pack list anchor sits at half the pack anchors' width in x, with y fixed at 78.
		Vector3 packShopItemPos = new Vector3((packAnchorTopRightOffset.transform.localPosition.x - packAnchorBottomLeftOffset.transform.localPosition.x) / 2.0f, 78, packItemsAnchor.transform.localPosition.z);
		packItemsAnchor.transform.localPosition = packShopItemPos;

		_packDescBackground.transform.localPosition = new Vector3(packShopItemPos.x, _packDescBackground.transform.localPosition.y, _packDescBackground.transform.localPosition.z);

		// The pack drag panel is placed at x 0, y -20 and z -280, whatever the anchors are.
		_packDragPanel.transform.localPosition = Vector3.forward*-280;
		_packDragPanel.transform.localPosition += Vector3.up*-20;

		// The clip region is centred at (0, 0) and is 100 smaller than the anchor span on each
		// axis, with 50 softness; a 600 × 400 span gives a 500 × 300 clip.
		Vector4 packDragPanelClipRange = _packDragPanel.GetComponent<UIPanel>().clipRange;
		packDragPanelClipRange.x = 0;
		packDragPanelClipRange.y = 0;
		packDragPanelClipRange.z = (packAnchorTopRightOffset.transform.localPosition.x - packAnchorBottomLeftOffset.transform.localPosition.x)-100;
		packDragPanelClipRange.w = (packAnchorTopRightOffset.transform.localPosition.y - packAnchorBottomLeftOffset.transform.localPosition.y)-100;
		_packDragPanel.GetComponent<UIPanel>().clipRange = packDragPanelClipRange;
		_packDragPanel.GetComponent<UIPanel>().clipSoftness = Vector2.one*50;
	}
	#endregion
}
