/*
 * Fills the shop screen's pack panel and drives per-frame shop upkeep and the lucky wheel reward
 * animation. SetPackContent hides the existing content plates, then walks the pack's parts. Weapon
 * parts reuse hidden plates and consumable parts get new ones, laid out around the center. It also
 * derives the pack's region range and chooses the purchase controls from the purchased state, the
 * download state and the number of currencies; plates left unused are destroyed at the end. Update
 * keeps the item clip window fixed on screen, eases the selected plate to the center and watches
 * for a sale ending. AnimateLuckyWheelPrizeTransition is a coroutine that hides the wheel
 * controls, plays the prize animation on real time, restores the wheel and unblocks the reward
 * popups that the purchase handlers blocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.Localization;
using UnityEngine;

public sealed partial class ShopScreen : BaseHomeScreen
{
	/// <summary>
	/// When visible is false or the pack is null, every pack label is hidden, the content text is
	/// cleared and all existing plates are destroyed. No new plates are created in that case.
	/// </summary>
	private void SetPackContent(bool visible, PackShopItem packShopItem)
	{
		_packDragPanel.gameObject.SetActive(visible);
		if (visible)
		{
			_shopItemImage.Reset();
		}
		// Collects only children that carry a PackShopItemContentPlate and hides them. Weapon
		// parts below take them from the front of this list; any left over are destroyed at the
		// end.
		var itemPlates = new List<GameObject>();
		var childCount = _packShopGrid.childCount;
		for (var i = 0; i < childCount; i++)
		{
			var child = _packShopGrid.GetChild(i);
			var itemPlate = child.gameObject.GetComponent<PackShopItemContentPlate>();
			if (itemPlate)
			{
				itemPlates.Add(itemPlate.gameObject);
				itemPlate.gameObject.SetActive(false);
			}
		}
		
		// The labels need both the visible flag and an actual pack; visible with a null pack still
		// shows the drag panel but leaves it empty.
		var visibility = visible && packShopItem != null;

		_packDesc.gameObject.SetActive(visibility);
		_packDescBackground.gameObject.SetActive(visibility);
		_packRegion.gameObject.SetActive(visibility);
		_packRegionBackground.gameObject.SetActive(visibility);
		_packTitle.gameObject.SetActive(visibility);
		_packTitleBackground.gameObject.SetActive(visibility);
		
		// Descriptions hold literal backslash-n pairs, which are turned into real line breaks
		// here.
		_packContent.text = visibility ? packShopItem.description.Replace("\\n", "\n") : string.Empty;

		if (visibility)
		{
			// firstRegion uses -1 as "no weapon seen yet" so the first weapon sets it outright;
			// after that both ends widen to cover every weapon's zero-based region span.
			var firstRegion = -1;
			var lastRegion = 0;
			var itemPlatesForLoading = new List<PackShopItemContentPlate>();

			var startIndex = 0;
			foreach (var packPart in packShopItem.Parts)
			{
				// Consumable parts always instantiate a fresh plate rather than taking one from
				// itemPlates.
				if (packPart.RewardType == RewardType.CONSUMABLE)
				{
					var allConsumables = MainSingleton.ShopData.ShopConfig.GetItemsByBaseType<ConsumableShopItem>();
					var consumable = (allConsumables.Find(listItem => listItem.id == packPart.rewardId) as ConsumableShopItem);
					if (consumable != null)
					{
						var itemPlatePrefab = Resources.Load("Plates/PackShopItemContentPlate") as GameObject;
						var itemPlate = Instantiate(itemPlatePrefab) as GameObject;
						itemPlate.GetComponent<PackShopItemContentPlate>().Init(consumable, startIndex);
						Util.AddChild(_packShopGrid, itemPlate.transform);
						
						// Plates alternate around the center with a 420 unit step, using integer
						// division that truncates toward zero: index 0 gives 0, index 1 gives
						// (2*1)/2=1, index 2 gives (3*-1)/2=-1, index 3 gives 2, index 4 gives -2.
						// That is center, right, left, further right, further left.
						var itemIndexOffset = (startIndex % 2 > 0) ? 1 : -1;
						var itemPositionOffset = (startIndex + 1) * itemIndexOffset / 2;
						
						itemPlate.transform.localScale = Vector3.one;
						itemPlate.transform.localPosition = Vector3.zero + Vector3.right * itemPositionOffset * 420f;
						
						++startIndex;
					}
				}
				else if (packPart.RewardType == RewardType.WEAPON)
				{
					var weaponShopItems = MainSingleton.ShopData.ShopConfig.GetItemsByType(typeof(WeaponShopItem));
					var weaponShopItem = weaponShopItems.Find(listItem => listItem.id == packPart.RewardId) as WeaponShopItem;
					if (weaponShopItem != null)
					{
						var weaponData = Singleton<WeaponManager>.Instance.GetWeaponById(weaponShopItem.id);
						if (weaponData != null)
						{
							// Example: weapons spanning regions 1..2 and 0..1 (zero-based) end
							// with firstRegion 0 and lastRegion 2, shown as "R1-3".
							lastRegion = lastRegion >= weaponData.LastRegionFromZero ? lastRegion : weaponData.LastRegionFromZero;
							if (firstRegion < 0)
							{
								firstRegion = weaponData.FirstRegionFromZero;
							}
							else
							{
								firstRegion = firstRegion <= weaponData.FirstRegionFromZero ? firstRegion : weaponData.FirstRegionFromZero;
							}
						}

						GameObject itemPlate = null;
						if (itemPlates.Count > 0)
						{
							itemPlate = itemPlates[0];
							itemPlates.RemoveAt(0);
							itemPlate.SetActive(true);
						}
						else
						{
							var itemPlatePrefab = Resources.Load("Plates/PackShopItemContentPlate") as GameObject;
							itemPlate = Instantiate(itemPlatePrefab) as GameObject;
						}
						itemPlate.GetComponent<PackShopItemContentPlate>().Init(weaponShopItem, startIndex);
						Util.AddChild(_packShopGrid, itemPlate.transform);
						
						var itemIndexOffset = (startIndex % 2 > 0) ? 1 : -1;
						var itemPositionOffset = (startIndex + 1) * itemIndexOffset / 2;
						
						itemPlate.transform.localScale = Vector3.one;
						itemPlate.transform.localPosition = Vector3.zero + Vector3.right * itemPositionOffset * 420f;

						// Plates are hooked to the pack drag panel so that dragging on a plate
						// scrolls the pack content.
						var dragPanelContents = itemPlate.GetComponent<UIDragPanelContents>();
						if (dragPanelContents)
						{
							dragPanelContents.draggablePanel = _packDragPanel;
						}

						itemPlatesForLoading.Add(itemPlate.GetComponent<PackShopItemContentPlate>());
						
						++startIndex;
					}
				}
			}
			
			// The region badge and the multi-region description appear only when the weapons cover
			// more than one region.
			_packRegion.gameObject.SetActive(firstRegion != lastRegion);
			_packRegionBackground.gameObject.SetActive(firstRegion != lastRegion);
			_packDesc.gameObject.SetActive(firstRegion != lastRegion);
			_packDescBackground.gameObject.SetActive(firstRegion != lastRegion);
			
			if (firstRegion == lastRegion)
			{
				_packTitle.text = Strings.GetStringFormat("REGION {0} PACK", firstRegion + 1);
			}
			else
			{
				_packRegion.text = "R" + (firstRegion + 1) + "-" + (lastRegion + 1);
				_packTitle.text = Strings.GetStringFormat("REGION {0}-{1} PACK", firstRegion + 1, lastRegion + 1);
				_packDesc.text = Strings.GetStringFormat("MULTI-REGION GUNS: USE IN REGIONS {0}-{1}", firstRegion + 1, lastRegion + 1);
			}
			
			// The pack's own name replaces whichever region title was set just above.
			_packTitle.text = packShopItem.name;
			
			// An empty currency2 means a single price, which uses _packButton and its labels;
			// otherwise the dual-price set with buttons 1 and 2 is used.
			if (packShopItem.IsPurchased())
			{
				if (String.IsNullOrEmpty(packShopItem.currency2))
				{
					_packButton.gameObject.SetActive(false);
					_packPurchased.gameObject.SetActive(true);
					
					_packSoldSeparately.gameObject.SetActive(false);
				}
				else
				{
					_dpPackButton1.gameObject.SetActive(false);
					_dpPackButton2.gameObject.SetActive(false);
					
					_dpPackSoldSeparately1.gameObject.SetActive(false);
					_dpPackSoldSeparately2.gameObject.SetActive(false);
					
					_dpPackPurchased.gameObject.SetActive(true);
				}
			}
			else if (!packShopItem.IsDownloaded())
			{
				if (String.IsNullOrEmpty(packShopItem.currency2))
				{
					_packButton.gameObject.SetActive(false);
					_packPurchased.gameObject.SetActive(false);
					
					_packSoldSeparately.gameObject.SetActive(false);
				}
				else
				{
					_dpPackButton1.gameObject.SetActive(false);
					_dpPackButton2.gameObject.SetActive(false);
					
					_dpPackSoldSeparately1.gameObject.SetActive(false);
					_dpPackSoldSeparately2.gameObject.SetActive(false);
					
					_dpPackPurchased.gameObject.SetActive(false);
				}

				foreach (var parameter in itemPlatesForLoading)
				{
					parameter.shopItemImage.onDownloadingComplete = () =>
					{
						if (packShopItem.IsDownloaded())
						{
							SelectItem(packShopItem);
						}
					};
				}
			}
			else
			{
				if (String.IsNullOrEmpty(packShopItem.currency2))
				{
					_packPurchased.gameObject.SetActive(false);
					if (packShopItem.IsDefaultPriceAvailable())
					{
						_packButton.gameObject.SetActive(true);
						_packButton.SetupWithBasePrice(packShopItem);
						// Reward popups are blocked before the purchase.
						// AnimateLuckyWheelPrizeTransition lifts the block at its end.
						// AnimatePurchase runs only if the purchase has actually completed by the
						// time Purchase returns.
						_packButton.onClick = () =>
						{
							MainSingleton.VIPEventsService.BlockRewardsPopups(true);
							packShopItem.Purchase();
							if (packShopItem.IsPurchased())
							{
								AnimatePurchase();
							}
						};
					
						_packSoldSeparately.gameObject.SetActive(true);
						// Shows what the pack's weapons would cost if bought one by one in the
						// pack's first currency, with the icon matching that currency.
						_packSoldSeparatelyPrice.text = GetSoldSeparatelyPrice(packShopItem, packShopItem.currency).ToString();
						_packSoldSeparatelyHardIcon.gameObject.SetActive(Utils.IsHardCurrency(packShopItem.currency));
						_packSoldSeparatelySoftIcon.gameObject.SetActive(Utils.IsSoftCurrency(packShopItem.currency));
					}
					else
					{
						_packSoldSeparately.gameObject.SetActive(false);
						_packButton.gameObject.SetActive(false);
					}
				}
				else
				{
					_dpPackPurchased.gameObject.SetActive(false);
					
					if (packShopItem.IsDefaultPriceAvailable())
					{
						_dpPackButton1.gameObject.SetActive(true);
						_dpPackButton1.SetupWithBasePrice(packShopItem);
						_dpPackButton1.onClick = () =>
						{
							MainSingleton.VIPEventsService.BlockRewardsPopups(true);
							packShopItem.Purchase();
							if (packShopItem.IsPurchased())
							{
								AnimatePurchase();
							}
						};
					
						_dpPackSoldSeparately1.gameObject.SetActive(true);
						_dpPackSoldSeparatelyPrice1.text = GetSoldSeparatelyPrice(packShopItem, packShopItem.currency).ToString();
						_dpPackSoldSeparatelyHardIcon1.gameObject.SetActive(Utils.IsHardCurrency(packShopItem.currency));
						_dpPackSoldSeparatelySoftIcon1.gameObject.SetActive(Utils.IsSoftCurrency(packShopItem.currency));
					}
					else
					{
						_dpPackButton1.gameObject.SetActive(false);
						_dpPackSoldSeparately1.gameObject.SetActive(false);
					}
				
					// The second price is set up on its own, so either dual button can be shown
					// without the other. Its sold-separately total is counted in currency2.
					if (packShopItem.IsSecondPriceAvailable())
					{
						_dpPackButton2.gameObject.SetActive(true);
						_dpPackButton2.SetupWithSecondPrice(packShopItem);
						_dpPackButton2.onClick = () =>
						{
							MainSingleton.VIPEventsService.BlockRewardsPopups(true);
							packShopItem.PurchaseForSecondPrice();
							if (packShopItem.IsPurchased())
							{
								AnimatePurchase();
							}
						};
					
						_dpPackSoldSeparately2.gameObject.SetActive(true);
						_dpPackSoldSeparatelyPrice2.text = GetSoldSeparatelyPrice(packShopItem, packShopItem.currency2).ToString();
						_dpPackSoldSeparatelyHardIcon2.gameObject.SetActive(Utils.IsHardCurrency(packShopItem.currency2));
						_dpPackSoldSeparatelySoftIcon2.gameObject.SetActive(Utils.IsSoftCurrency(packShopItem.currency2));
					}
					else
					{
						_dpPackButton2.gameObject.SetActive(false);
						_dpPackSoldSeparately2.gameObject.SetActive(false);
					}
				}
			}
		}
		
		// remove any item plates that were not reused
		while (itemPlates.Count > 0)
		{
			// The parent is cleared first because Destroy only takes effect at the end of the
			// frame. Without this, the plate would still count as a child of the grid until then.
			var itemPlate = itemPlates[0];
			itemPlates.RemoveAt(0);
			itemPlate.transform.parent = null;
			Destroy(itemPlate.gameObject);
		}
	}
	
	/// <summary>
	/// Sums only weapon parts; consumables and unknown ids add nothing. For each weapon, the first
	/// price slot is used if its currency matches. Otherwise the second slot is used if that
	/// currency matches, and the sale price is taken whenever the weapon is on sale. Example:
	/// weapon A at price 100 and weapon B with price2 50, sale price2 40 and on sale, both in the
	/// asked currency, give 100 + 40 = 140.
	/// </summary>
	private int GetSoldSeparatelyPrice(PackShopItem packShopItem, string currency)
	{
		var priceResult = 0;

		var weaponShopItems = MainSingleton.ShopData.ShopConfig.GetItemsByType(typeof(WeaponShopItem));
		foreach (var packPart in packShopItem.Parts)
		{
			var weaponShopItem = weaponShopItems.Find(listItem => listItem.id == packPart.RewardId) as WeaponShopItem;
			if (weaponShopItem != null)
			{
				if (weaponShopItem.IsDefaultPriceAvailable() && weaponShopItem.currency == currency)
				{
					if (weaponShopItem.IsOnSale())
					{
						priceResult += weaponShopItem.salePrice;
					}
					else
					{
						priceResult += weaponShopItem.price;
					}
				}
				else if (weaponShopItem.IsSecondPriceAvailable() && weaponShopItem.currency2 == currency)
				{
					if (weaponShopItem.IsOnSale())
					{
						priceResult += weaponShopItem.salePrice2;
					}
					else
					{
						priceResult += weaponShopItem.price2;
					}
				}
			}
		}

		return priceResult;
	}
	
	/// <summary>
	/// Compares against 0 with a maximum of 0, so any positive power shows in the positive color
	/// with an up arrow.
	/// </summary>
	private void SetPower(int? power)
	{
		SetPower(power, 0, 0);
	}
	
	/// <summary>
	/// A null power hides the label and is treated as 0. The label uses NGUI inline color tags, so
	/// only the current value is tinted and "[-]" resets the color before "/max". The arrow is
	/// hidden when the values are equal and is turned 180 degrees to point down when power is
	/// lower.
	/// </summary>
	private void SetPower(int? power, int maxPower, int comparePower)
	{
		_powerLabel.gameObject.SetActive(power != null);
		var powerValue = power != null ? (int)power : 0;
		var colors = MainSingleton.NUI.colors;
		var color = powerValue > comparePower ? colors.statsPositive : powerValue < comparePower ? colors.statsNegative : Color.white;
		_powerLabel.text = string.Format("{0}", UIUtil.ToNGUIString(color) + powerValue + "[-]/" + maxPower);
		_powerArrowIcon.gameObject.SetActive(power != null && powerValue != comparePower);
		_powerArrowIcon.color = powerValue > comparePower ? Color.green : powerValue < comparePower ? Color.red : Color.white;
		_powerArrowIcon.transform.localRotation = Quaternion.Euler(0, 0, powerValue < comparePower ? 180 : 0);
	}
	
	private void OnWindowOpen(NUIWindow w)
	{
		UpdateModelVisibility();
	}
	
	private void OnWindowClose(NUIWindow w)
	{
		UpdateModelVisibility();
	}
	
	private void UpdateModelVisibility()
	{
	}

	/// <summary>
	/// SetActive is called only when the active state actually has to change.
	/// </summary>
	private void UpdateSelector()
	{
		if (!_selectedPlate)
		{
			if (_selector.gameObject.activeSelf)
			{
				_selector.gameObject.SetActive(false);
			}
			if (_selectorGlow.gameObject.activeSelf)
			{
				_selectorGlow.gameObject.SetActive(false);
			}
		}
		else
		{
			if (!_selector.gameObject.activeSelf)
			{
				_selector.gameObject.SetActive(true);
			}
			if (!_selectorGlow.gameObject.activeSelf)
			{
				_selectorGlow.gameObject.SetActive(true);
			}
		}
	}

	private void Update()
	{
		// Offsets the clip center by the negative of the panel's local x so the visible window
		// stays fixed on screen while the items panel scrolls. The width follows the screen and
		// the height keeps its old w value.
		var clipRange = _itemsClipPanel.clipRange;
		_itemsClipPanel.clipRange = new Vector4(-_itemsClipPanel.transform.localPosition.x, 0, UIUtil.ScreenWidth(), clipRange.w);
		
		FixLostDraggablePanel();
		AlignConsumableStuff();
		UpdateLuckyWheel();
		UpdateSelector();

		// A countdown in frames: AlignShopItemImage runs once, on the frame the counter reaches 0.
		// Values of 0 or less leave it idle.
		if (_framesTilForceAlignShopItemImage >= 1)
		{
			_framesTilForceAlignShopItemImage--;
			if (_framesTilForceAlignShopItemImage == 0)
			{
				AlignShopItemImage();
			}
		}
		
		if (_selectedPlate != null && _scrollToSelectedPlate)
		{
			// Any drag momentum above the small threshold cancels the automatic scroll, so the
			// user's drag takes over.
			if (Mathf.Abs(_dragPanel.currentMomentum.x) > 0.005f)
			{
				_scrollToSelectedPlate = false;
			}
			else
			{
				var innerPosition = MainSingleton.NUI.uiCamera.cachedCamera.WorldToViewportPoint(_selectedPlate.transform.position);

				// Displacement is measured in viewport units from the screen center (0.5).
				// maxDisplacement converts it to pixels and caps the step, so one frame cannot
				// move past the center.
				var horzDisplacement = innerPosition.x - 0.5f;
				var maxDisplacement = Mathf.Abs(horzDisplacement * UIUtil.ScreenWidth());
				
				// The speed comes from a cubic ease-out of the displacement scaled by 1.3 and
				// clamped to 0..1. Far plates move fast and near ones slow down. The frame time is
				// capped at 0.1 s so a long frame cannot cause a jump.
				var easing = Interpolators.cubicOut(Mathf.Clamp01(Mathf.Abs(horzDisplacement) * 1.3f), 40f, 4960f, 1f);
				_dragPanel.MoveRelative(new Vector3(Mathf.Clamp(-Mathf.Sign(horzDisplacement) * Mathf.Min(Time.deltaTime, 0.1f) * easing, -maxDisplacement, maxDisplacement), 0f, 0f));
				
				if (Mathf.Abs(horzDisplacement) < 0.001f)
				{
					_scrollToSelectedPlate = false;
				}
			}
		}

		// Sale state is polled through Util.DoRarely rather than every frame. OnItemStateChange
		// fires only when the item goes from on sale to not on sale.
		if (selectedPlate && Util.DoRarely(this, "SALE", 0.5f))
		{
			var isOnSale = selectedPlate.item.IsOnSale();
			if (_prevIsOnSale && !isOnSale)
			{
				OnItemStateChange();
			}
			_prevIsOnSale = isOnSale;
		}
	}

	private void LateUpdate()
	{
		LateUpdateLuckyWheel();
	}

	private void SynchronizeShopModelCameraPrefab()
	{
	}
	
	private void SynchronizeAllShopModelCameraPrefabs()
	{
	}
	
	public Texture shopModelTexture
	{
		get
		{
			return _shopItemImage.itemTexture;
		}
	}
	
	public void Show(bool flag)
	{
	}

	/// <summary>
	/// Must be balanced: the input block, the drag input, the anchor position and the snap offset
	/// changed here are all restored at the end. It also releases the reward popup block set by the
	/// purchase handlers.
	/// </summary>
	private IEnumerator AnimateLuckyWheelPrizeTransition()
	{
		var WaitForEndOfFrame = new WaitForEndOfFrame();

		BlockAllInput(true);
		_lwDragInput.enabled = false;
		
		var lwPosition = _lwDragPanel.transform.localPosition;
		lwPosition.x = 0f;
		_lwDragPanel.transform.localPosition = lwPosition;
		
		// The current anchor position and snap offset are saved so they can be restored after the
		// prize animation moves them.
		var lwAnchorPosition = _luckyWheelAnchor.transform.localPosition;
		_luckyWheelAnchor.transform.localPosition = new Vector3(0f, -100f, -600f);

		var fadeInOutPanelSnapOffset = _lwFadeInOut.GetComponent<UIAutoSnap>().SnapOffset;
		_lwFadeInOut.GetComponent<UIAutoSnap>().SnapOffset = _lwFadeInOut.GetComponent<UIAutoSnap>().SnapOffset + Vector3.up * 100f;
		
		_luckyWheelAnchor.gameObject.SetActive(true);
		_lwClaimFreeSpinsButton.gameObject.SetActive(false);
		_lwSpinOnceButton.gameObject.SetActive(false);
		_lwSpinTenTimesButton.gameObject.SetActive(false);
		_lwEarnFreeSpinsButton.gameObject.SetActive(false);
		_lwStopButton.gameObject.SetActive(false);
		_lwBadgeSprite.gameObject.SetActive(false);
		_lwBadgeLabel.gameObject.SetActive(false);
		_lwTitleRoot.gameObject.SetActive(false);
		_lwLabels.gameObject.SetActive(false);
		
		// Each prize item fades in over 0.33 s. A second alpha animation waits 2.67 s and fades it
		// out over 0.33 s, so the item is gone after 3 s and is destroyed when that fade finishes.
		System.Action<MysteryBoxItem> animateMysteryBoxItem = (item) =>
		{
			var animation = item.gameObject.AddComponent<UIAnimationAlpha>();
			animation.duration = 0.33f;
			animation.from = 0f;
			animation.to = 1f;
			animation.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			animation.destroyOnFinish = true;
			animation.animateChildren = true;
			animation.playOnStart = true;
			animation.ForcePlay();
			
			animation = item.gameObject.AddComponent<UIAnimationAlpha>();
			animation.delayBeforeStart = 2.67f;
			animation.duration = 0.33f;
			animation.from = 1f;
			animation.to = 0f;
			animation.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			animation.animationCurve.postWrapMode = WrapMode.ClampForever;
			animation.animationCurve.preWrapMode = WrapMode.ClampForever;
			animation.destroyOnFinish = false;
			animation.animateChildren = true;
			animation.playOnStart = true;
			animation.ForcePlay();
			animation.onFinish = delegate { Destroy(item.gameObject); };
		};
		
		if (selectedPlate.item is PackShopItem)
		{
			var packShopItem = selectedPlate.item as PackShopItem;

			var itemCount = packShopItem.Parts.Count;
			// Fans the parts at 15 degrees apart around the center, counting from the container's
			// child count after each item is added. For 3 items treeOffset is 15, so the rotations
			// are 15, 0 and -15, x is -75, 0 and 75, and z is 50, 0 and -50.
			var treeOffset = (itemCount - 1) * 15f / 2f;
			
			foreach (var packPart in packShopItem.Parts)
			{
				var shopConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(packPart.RewardId);
				var commonShopItem = shopConfigItem as CommonShopItem;
				if (commonShopItem != null)
				{
					var mysteryBoxItem = NUIElement.Create<MysteryBoxItem>("MysteryBoxItem");
					mysteryBoxItem.transform.SetParent(_lwTreeContainer);
					Util.Reset(mysteryBoxItem.transform);
					mysteryBoxItem.transform.localRotation = Quaternion.Euler(0f, 0f, treeOffset - (_lwTreeContainer.transform.childCount - 1) * 15f);
					mysteryBoxItem.transform.localPosition = Vector3.forward * 50f * (itemCount - _lwTreeContainer.transform.childCount - 1);
					mysteryBoxItem.transform.localPosition += Vector3.right * -(treeOffset - (_lwTreeContainer.transform.childCount - 1) * 15f) * 5f;
					mysteryBoxItem.Init(commonShopItem, true, false);
					animateMysteryBoxItem(mysteryBoxItem);
				}
			}
		}
		else
		{
			var mysteryBoxItem = NUIElement.Create<MysteryBoxItem>("MysteryBoxItem");
			mysteryBoxItem.transform.SetParent(_lwTreeContainer);
			Util.Reset(mysteryBoxItem.transform);
			mysteryBoxItem.Init(selectedPlate.item, true, false);
			animateMysteryBoxItem(mysteryBoxItem);
		}
		
		yield return WaitForEndOfFrame;
		
		var rewardAnimation = Util.FindComponentUpwards<LuckyWheelRewardAnimation>(gameObject);
		if (rewardAnimation)
		{
			rewardAnimation.enabled = true;
			rewardAnimation.AnimationTimeScale = 1f;
			rewardAnimation.AnimationTime = 0f;
			// Bullets show for packs and suits, and for weapons priced in hard currency in either
			// price slot.
			rewardAnimation.BulletsAreVisible = selectedPlate.item is PackShopItem || selectedPlate.item is SuitShopItem;
			rewardAnimation.BulletsAreVisible |= selectedPlate.item is WeaponShopItem && Utils.IsHardCurrency((selectedPlate.item as WeaponShopItem).currency);
			rewardAnimation.BulletsAreVisible |= selectedPlate.item is WeaponShopItem && Utils.IsHardCurrency((selectedPlate.item as WeaponShopItem).currency2);
            MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_REWARD_BEGIN);
			// Makes the end sound play only once, on the first frame at or past the apogee time.
			var isWeaponReward = true;
			while (rewardAnimation.AnimationTime <= rewardAnimation.AnimationDuration)
			{
				yield return WaitForEndOfFrame;
				// Advanced by real time capped at 0.1 s per frame, so the animation keeps going
				// and does not jump after a stall.
				rewardAnimation.AnimationTime += Mathf.Min(TimeManager.RealtimeDelta, 0.1f);
				if (rewardAnimation.AnimationTime >= rewardAnimation.AnimationApogeeTime && isWeaponReward)
				{
                    MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_REWARD_END);
					isWeaponReward = false;
				}
			}
			yield return WaitForEndOfFrame;
			rewardAnimation.AnimationTime += Mathf.Min(TimeManager.RealtimeDelta, 0.1f);
			rewardAnimation.AnimationTime = 0f;
			yield return WaitForEndOfFrame;
			rewardAnimation.enabled = false;
		}

		// Destroy is deferred to the end of the frame, so the loop removes one child and then
		// waits a frame before it checks the count again.
		while (_lwTreeContainer.transform.childCount > 0)
		{
			if (_lwTreeContainer.transform.GetChild(0))
			{
				Destroy(_lwTreeContainer.transform.GetChild(0).gameObject);
			}
			yield return WaitForEndOfFrame;
		}
		
		_luckyWheelAnchor.gameObject.SetActive(false);
		_lwClaimFreeSpinsButton.gameObject.SetActive(true);
		_lwSpinOnceButton.gameObject.SetActive(true);
		_lwSpinTenTimesButton.gameObject.SetActive(true);
		_lwEarnFreeSpinsButton.gameObject.SetActive(true);
		_lwStopButton.gameObject.SetActive(true);
		_lwBadgeSprite.gameObject.SetActive(true);
		_lwBadgeLabel.gameObject.SetActive(true);
		_lwTitleRoot.gameObject.SetActive(true);
		_lwLabels.gameObject.SetActive(true);
		_luckyWheelAnchor.transform.localPosition = lwAnchorPosition;
		_lwFadeInOut.GetComponent<UIAutoSnap>().SnapOffset = fadeInOutPanelSnapOffset;
		_lwDragInput.enabled = true;
		BlockAllInput(false);
		
		MainSingleton.VIPEventsService.BlockRewardsPopups(false);
	}
}
