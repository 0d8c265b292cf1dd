/*
 * Two coroutines drive the lucky-wheel mystery box. Spin10X adds ten reward items, animates them
 * out of the strip, and waits for the player to pick Details or Claim. It then charges the
 * ten-spin price and grants every item. Spin scrolls the strip, steers the already dropped item to
 * the middle slot and waits for the player to claim it. Both share _lwMysteryBoxItems, _lwState
 * and the stop button, whose onClick is replaced at each phase. Both block input while running,
 * then reset the widgets and repopulate the last group when the box is hidden and its three spin
 * counters are zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zenmetor.Localization;

public sealed partial class ShopScreen : BaseHomeScreen
{
	/// <summary>
	/// None lasts until a button is pressed. ShowDetails keeps the strip draggable for browsing.
	/// ReceiveImmediately ends browsing, and it plays the closing animation only if it was chosen
	/// before Details.
	/// </summary>
	enum RewardMode { None, ShowDetails, ReceiveImmediately }
	private System.Collections.IEnumerator Spin10X()
	{
		var endOfFrame = new WaitForEndOfFrame();

		// Items are detached before Destroy because Destroy only takes effect at the end of the
		// frame, so they would otherwise linger under the strip.
		foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
		{
			mysteryBoxItem.transform.parent = null;
			Destroy(mysteryBoxItem.gameObject);
		}
		_lwMysteryBoxItems.Clear();

		// Snapping stays off for the whole flow and is turned back on as the last step.
		_enableSnapping = false;

		// The seed is the sum of the three balances, so equal balances give the same draw
		// sequence. For example, balances 100, 50 and 5 give seed 155.
		UnityEngine.Random.seed = MainSingleton.PlayerData.HardCurrency + MainSingleton.PlayerData.SoftCurrency + MainSingleton.PlayerData.GemsCurrency;
		for(var i = 0; i < 10; i++)
		{
			// Both checks read the droppedItem field when called, so they test whatever the do
			// loop below has just drawn. Only a weapon or suit can count as owned.
			Func<bool> IsDroppedItemAlreadyOwned = () =>
			{
				if(droppedItem.RewardType == RewardType.WEAPON)
					return MainSingleton.ShopData.FindWeaponItemByGameId(droppedItem.RewardId).IsPurchased();
				else if(droppedItem.RewardType == RewardType.SUIT)
					return MainSingleton.ShopData.FindSuitItemByGameId(droppedItem.RewardId).IsPurchased();
				return false;
			};
			
			// Duplicates are rejected only for weapons and suits, matched by itemData.id against
			// items already added in this run.
			Func<bool> IsDroppedItemAlreadyInRewardList = () =>
			{
				if(droppedItem.RewardType == RewardType.WEAPON || droppedItem.RewardType == RewardType.SUIT)
					return _lwMysteryBoxItems.FindIndex((MysteryBoxItem mysteryBoxItem) => (mysteryBoxItem.itemData.id == droppedItem.id)) != -1;
				return false;
			};
			
			// The draw repeats until the item is neither owned nor already listed, so other reward
			// types may repeat.
			do
			{
				droppedItem = RewardHelper.GetRandomReward<MysteryBoxPartShopItem>(_mysteryBox.Parts);
			}
			while(IsDroppedItemAlreadyOwned() || IsDroppedItemAlreadyInRewardList());

			AddMysteryBoxRewardItem(droppedItem);
			// The stored dropped item for this box is cleared after each of the ten additions.
			MainSingleton.PlayerData.SetDroppedMysteryBoxItem(_lwBoxId, string.Empty);
		}

		_lwState = State.Stopped;

		_lwEarnFreeSpinsButton.gameObject.SetActive(false);
		_lwClaimFreeSpinsButton.gameObject.SetActive(false);
		_lwSpinOnceButton.gameObject.SetActive(false);
		_lwSpinTenTimesButton.gameObject.SetActive(false);
		_lwStopButton.gameObject.SetActive(true);
		_lwDragInput.enabled = false;

		BlockAllInput(true);

		// The top root stays hidden until the reveal animations have settled.
		_lwTopRoot.gameObject.SetActive(false);

		yield return endOfFrame;

		// This returns true while any item has an enabled UIAnimation component, and it stops at
		// the first one found.
		Func<bool> AreMysteryBoxItemsAnimated = () => 
		{
			bool isAnimated = false;
			foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
			{
				UIAnimation animation = mysteryBoxItem.gameObject.GetComponent<UIAnimation>();
				if(animation && animation.enabled)
				{
					isAnimated = true;
					break;
				}
			}
			return isAnimated;
		};
		
		_lwStopButton.gameObject.SetActive(false);
		
		while(AreMysteryBoxItemsAnimated())
			yield return endOfFrame;

		RewardMode rewardMode = RewardMode.None;

		// The stop button is activated before cloning because Instantiate copies the active state,
		// so the two clones start visible. The original is hidden again once they are set up.
		_lwStopButton.gameObject.SetActive(true);

		// The two clones become the Details and Claim buttons, placed where the single-spin and
		// ten-spin buttons sit.
		UIMainButton lwDetailsButton = (UnityEngine.Object.Instantiate(_lwStopButton.gameObject) as GameObject).GetComponent<UIMainButton>();
		UIMainButton lwClaimButton = (UnityEngine.Object.Instantiate(_lwStopButton.gameObject) as GameObject).GetComponent<UIMainButton>();
		
		lwDetailsButton.transform.parent = _lwStopButton.transform.parent;
		lwDetailsButton.transform.localPosition = _lwSpinOnceButton.transform.localPosition;
		lwDetailsButton.transform.localScale = _lwStopButton.transform.localScale;
		lwDetailsButton.isDisabled = false;
		lwDetailsButton.SetStyle(UIMainButton.Style.Positive);
		lwDetailsButton.SetText(Strings.GetString("DETAILS"), string.Empty);
		// Details removes itself and moves Claim to the stop button's place, so Claim can later
		// end browsing.
		lwDetailsButton.onClick = () =>
		{
			UnityEngine.Object.Destroy(lwDetailsButton.gameObject);
			lwClaimButton.transform.localPosition = _lwStopButton.transform.localPosition;
			rewardMode = RewardMode.ShowDetails;
		};
		
		lwClaimButton.transform.parent = _lwStopButton.transform.parent;
		lwClaimButton.transform.localPosition = _lwSpinTenTimesButton.transform.localPosition;
		lwClaimButton.transform.localScale = _lwStopButton.transform.localScale;
		lwClaimButton.isDisabled = false;
		lwClaimButton.SetStyle(UIMainButton.Style.Positive);
		lwClaimButton.SetText(Strings.GetString("CLAIM"), string.Empty);
		// If Claim is pressed first, both buttons are removed. After Details, only Claim itself is
		// still alive to remove.
		lwClaimButton.onClick = () =>
		{
			if(rewardMode == RewardMode.None)
			{
				UnityEngine.Object.Destroy(lwDetailsButton.gameObject);
				UnityEngine.Object.Destroy(lwClaimButton.gameObject);
				rewardMode = RewardMode.ReceiveImmediately;
			}
			else
			{
				rewardMode = RewardMode.ReceiveImmediately;
				UnityEngine.Object.Destroy(lwClaimButton.gameObject);
			}
		};
		
		_lwStopButton.gameObject.SetActive(false);

		// This waits until one of the two buttons sets a mode.
		while(rewardMode == RewardMode.None)
			yield return endOfFrame;

		// For the rest of the flow the stop button is labelled as a disabled claim button with an
		// empty handler.
		_lwStopButton.SetText(Strings.GetString("CLAIM REWARD"), string.Empty);
		_lwStopButton.SetStyle(UIMainButton.Style.Disabled);
		_lwStopButton.isDisabled = true;
		_lwStopButton.onClick = () =>
		{
		};

		List<MysteryBoxItem> upperItems = new List<MysteryBoxItem>();
		List<MysteryBoxItem> lowerItems = new List<MysteryBoxItem>();
		
		foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
		{
			UIAnimationMoveAbsolute uiAnimationMove = mysteryBoxItem.gameObject.AddComponent<UIAnimationMoveAbsolute>();
			
			// Items with negative y, the lower row, are pushed 500 back in z and bounce 1000 units
			// down. Items in the upper row bounce to y = 0, then snap to a slot and grow from 0.7
			// to full scale.
			if(mysteryBoxItem.transform.localPosition.y < 0.0f)
			{
				mysteryBoxItem.transform.localPosition += Vector3.forward * 500.0f;
				uiAnimationMove.Setup(mysteryBoxItem.transform.localPosition, mysteryBoxItem.transform.localPosition - Vector3.up * 1000.0f, 0.0f, 1.0f, Interpolators.EasingType.BounceOut);
				lowerItems.Add(mysteryBoxItem);
			}
			else
			{
				uiAnimationMove.Setup(mysteryBoxItem.transform.localPosition, mysteryBoxItem.transform.localPosition - Vector3.up * mysteryBoxItem.transform.localPosition.y, 0.0f, 1.0f, Interpolators.EasingType.BounceOut);
				
				float dragCenter = _lwDragPanel.transform.localPosition.x;
				// The slot index rounds the item's x plus the panel x over 227.15. For example, x
				// = 450 and dragCenter = 5 give 455 / 227.15 ≈ 2.003, which rounds to 2. The
				// target is then -5 + 2 × MysteryBoxItemOffset.
				int offset = Mathf.RoundToInt((mysteryBoxItem.transform.localPosition.x + dragCenter) / 227.15f);
				
				UIAnimationMoveAbsolute uiAnimationOffset = mysteryBoxItem.gameObject.AddComponent<UIAnimationMoveAbsolute>();
				uiAnimationOffset.Setup(mysteryBoxItem.transform.localPosition - Vector3.up * mysteryBoxItem.transform.localPosition.y, -Vector3.right * dragCenter + Vector3.right * (offset * MysteryBoxItemOffset), 0.0f, 0.25f, Interpolators.EasingType.Linear);
				// The slot move and the scale start after the 1 s bounce has finished.
				uiAnimationOffset.delayBeforeStart = 1.0f;
				uiAnimationOffset.looped = false;
				uiAnimationOffset.playOnStart = true;
				uiAnimationOffset.destroyOnFinish = true;
				uiAnimationOffset.enabled = true;
				
				UIAnimationScaleAbsolute uiAnimationScaleAbsolute = mysteryBoxItem.gameObject.AddComponent<UIAnimationScaleAbsolute>();
				uiAnimationScaleAbsolute.Setup(Vector3.one * 0.7f, Vector3.one, 0.0f, 0.25f, Interpolators.EasingType.Linear);
				uiAnimationScaleAbsolute.delayBeforeStart = 1.0f;
				uiAnimationScaleAbsolute.looped = false;
				uiAnimationScaleAbsolute.playOnStart = true;
				uiAnimationScaleAbsolute.destroyOnFinish = true;
				uiAnimationScaleAbsolute.enabled = true;
				
				upperItems.Add(mysteryBoxItem);
			}
			
			uiAnimationMove.delayBeforeStart = 0.0f;
			uiAnimationMove.looped = false;
			uiAnimationMove.playOnStart = true;
			uiAnimationMove.destroyOnFinish = true;
			uiAnimationMove.enabled = true;
		}

		while(AreMysteryBoxItemsAnimated())
			yield return endOfFrame;

		_lwTopRoot.gameObject.SetActive(true);

		// This records the upper row's leftmost and rightmost x and the smallest gap between any
		// two of its items. The gap stays at MaxValue when there is only one item.
		float upperMysteryBoxItemOffset = float.MaxValue;
		float leftmostItemScreenX = float.MaxValue;
		float rightmostItemScreenX = float.MinValue;
		foreach(MysteryBoxItem mysteryBoxItem0 in upperItems)
		{
			leftmostItemScreenX = Mathf.Min(leftmostItemScreenX, (mysteryBoxItem0.transform.localPosition.x));
			rightmostItemScreenX = Mathf.Max(rightmostItemScreenX, (mysteryBoxItem0.transform.localPosition.x));

			foreach(MysteryBoxItem mysteryBoxItem1 in upperItems)
				if(mysteryBoxItem0 != mysteryBoxItem1)
					upperMysteryBoxItemOffset = Mathf.Min(upperMysteryBoxItemOffset, Mathf.Abs(mysteryBoxItem0.transform.localPosition.x - mysteryBoxItem1.transform.localPosition.x));
		}

		// Each lower item is placed one gap right of the current rightmost item and appended to
		// upperItems, so the next one lands one gap further. For example, rightmost 900 and gap
		// 200 give 1100, then 1300. At least one upper item is expected, since upperItems[0]
		// supplies y and z.
		foreach(MysteryBoxItem lowerMysteryBoxItem in lowerItems)
		{
			lowerMysteryBoxItem.transform.localScale = Vector3.one;
			
			float rightmostMysteryBoxItemPos = float.MinValue;
			foreach(MysteryBoxItem upperMysteryBoxItem in upperItems)
				rightmostMysteryBoxItemPos = Mathf.Max(rightmostMysteryBoxItemPos, upperMysteryBoxItem.transform.localPosition.x);
			
			
			lowerMysteryBoxItem.transform.localPosition = new Vector3(rightmostMysteryBoxItemPos + upperMysteryBoxItemOffset, upperItems[0].transform.localPosition.y, upperItems[0].transform.localPosition.z);
			upperItems.Add(lowerMysteryBoxItem);
		}

		// Dragging comes back with momentum while the player browses in ShowDetails mode.
		_lwDragInput.enabled = true;
		_lwDragPanel.momentumAmount = 25.0f;
		BlockInput(IsHomeOverlayBlocked(), IsItemsListBlocked(), false);

		bool playCompleteAnimation = true;
		// Any pass through this loop means Details was used, so the closing animation is skipped
		// afterwards.
		while(rewardMode != RewardMode.ReceiveImmediately)
		{
			playCompleteAnimation = false;

			float rightmostItemX = float.MinValue;
			float rightmostItemAbsoluteX = float.MinValue;

			float leftmostItemX = float.MaxValue;
			float leftmostItemAbsoluteX = float.MaxValue;
			foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
			{
				if(rightmostItemX < mysteryBoxItem.transform.localPosition.x)
				{
					rightmostItemX = mysteryBoxItem.transform.localPosition.x;
					rightmostItemAbsoluteX = mysteryBoxItem.transform.position.x;
				}

				if(leftmostItemX > mysteryBoxItem.transform.localPosition.x)
				{
					leftmostItemX = mysteryBoxItem.transform.localPosition.x;
					leftmostItemAbsoluteX = mysteryBoxItem.transform.position.x;
				}
			}

			float rightmostScreenX = 0.0f;
			float leftmostScreenX = 0.0f;
			
			// Only the world x values are converted into the NUI root's local space. y and z are
			// passed as zero.
			rightmostScreenX = (MainSingleton.NUI.transform.worldToLocalMatrix.MultiplyPoint(new Vector3(rightmostItemAbsoluteX, 0.0f, 0.0f))).x;
			leftmostScreenX = (MainSingleton.NUI.transform.worldToLocalMatrix.MultiplyPoint(new Vector3(leftmostItemAbsoluteX, 0.0f, 0.0f))).x;

			float screenWidth = UIUtil.ScreenWidth();
			float offset = 0.0f;
			// When the strip's left edge drifts inside the 175-unit left margin, it is pushed back
			// left. Otherwise, when the right edge is inside the right margin, it is pushed back
			// right. The left check wins when both hold.
			if(leftmostScreenX > (-screenWidth / 2.0f) + 175.0f)
				offset = -screenWidth / 2.0f + 175.0f - leftmostScreenX;
			else if(rightmostScreenX < screenWidth / 2.0f - 175.0f)
				offset = screenWidth / 2.0f - 175.0f - rightmostScreenX;

			// Multiplying by the square root keeps the sign and makes the push grow as
			// |offset|^1.5. For example, 16 units out moves at 64 units per second.
			offset *= Mathf.Sqrt(Mathf.Abs(offset));
			
			if(Mathf.Abs(offset) > float.Epsilon)
			{
				foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
					mysteryBoxItem.transform.localPosition = new Vector3(mysteryBoxItem.transform.localPosition.x + (offset * Time.deltaTime), mysteryBoxItem.transform.localPosition.y, mysteryBoxItem.transform.localPosition.z);
			}

			yield return endOfFrame;
		}

		// Each item gets three moves. First it slides left by the distance from the strip's
		// current rightmost x to the recorded rightmost x, then it returns. From 2.25 s it sweeps
		// further left, staggered by 0.0625 s per slot.
		if(playCompleteAnimation)
		{
			float rightmostItemX = float.MinValue;
			foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
				rightmostItemX = Mathf.Max(rightmostItemX, mysteryBoxItem.transform.localPosition.x);

			foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
			{
				UIAnimationMoveAbsolute uiAnimationMove1 = mysteryBoxItem.gameObject.AddComponent<UIAnimationMoveAbsolute>();
				uiAnimationMove1.Setup(mysteryBoxItem.transform.localPosition, mysteryBoxItem.transform.localPosition - Vector3.right * (rightmostItemX - rightmostItemScreenX), 0.0f, 1.0f, Interpolators.EasingType.CubicOut);
				uiAnimationMove1.delayBeforeStart = 0.25f;
				uiAnimationMove1.looped = false;
				uiAnimationMove1.playOnStart = true;
				uiAnimationMove1.destroyOnFinish = true;
				uiAnimationMove1.enabled = true;

				UIAnimationMoveAbsolute uiAnimationMove2 = mysteryBoxItem.gameObject.AddComponent<UIAnimationMoveAbsolute>();
				uiAnimationMove2.Setup(mysteryBoxItem.transform.localPosition - Vector3.right * (rightmostItemX - rightmostItemScreenX), mysteryBoxItem.transform.localPosition, 0.0f, 1.0f, Interpolators.EasingType.CubicIn);
				uiAnimationMove2.delayBeforeStart = 1.25f;
				uiAnimationMove2.looped = false;
				uiAnimationMove2.playOnStart = true;
				uiAnimationMove2.destroyOnFinish = true;
				uiAnimationMove2.enabled = true;

				// For example, x − left = 400 with a gap of 200 gives 400 / 199.98 ≈ 2.0001. That
				// rounds to 2, so the delay is 2.375 s.
				int index = Mathf.RoundToInt((mysteryBoxItem.transform.localPosition.x - leftmostItemScreenX) / (upperMysteryBoxItemOffset * 0.9999f));
				UIAnimationMoveAbsolute uiAnimationMove3 = mysteryBoxItem.gameObject.AddComponent<UIAnimationMoveAbsolute>();
				uiAnimationMove3.Setup(mysteryBoxItem.transform.localPosition, mysteryBoxItem.transform.localPosition - Vector3.right * (rightmostItemX - leftmostItemScreenX) * 2.0f, 0.0f, 1.0f, Interpolators.EasingType.CubicIn);
				uiAnimationMove3.delayBeforeStart = 2.25f + index * 0.0625f;
				uiAnimationMove3.looped = false;
				uiAnimationMove3.playOnStart = true;
				uiAnimationMove3.destroyOnFinish = true;
				uiAnimationMove3.enabled = true;
			}

			yield return new WaitForSeconds(0.3f);

			while(AreMysteryBoxItemsAnimated())
				yield return endOfFrame;
		}

		// Payment and rewards happen only when the price is positive and affordable. Flushing is
		// paused so the deduction and all rewards are saved together by the single Flush below.
		if(_spinTenTimesPrice > 0 && MainSingleton.PlayerData.IsEnoughMoney(_currency, _spinTenTimesPrice))
		{
			StorageManagerCached.FlushEnabled = false;

			string currency = _currency;
			int price = _spinTenTimesPrice;
			string itemId = _mysteryBox.IdForAnalytics;
			string itemName = _mysteryBox.NameForAnalytics;
			string itemGroupId = _mysteryBox.ItemCategoryForAnalytics;
			string itemRegion = _mysteryBox.RegionNumberForAnalytics.ToString();

			// If the currency matches none of the three kinds, nothing is deducted, but the
			// rewards are still granted.
			if(Utils.IsSoftCurrency(currency))
			{
				MainSingleton.PlayerData.ReduceSoftCurrency(price);
				GameAnalytics.SinkSC(price, itemId, itemName, itemGroupId, itemRegion);
			}
			else if(Utils.IsHardCurrency(currency))
			{
				MainSingleton.PlayerData.ReduceHardCurrency(price);
				GameAnalytics.SinkHC(price, itemId, itemName, itemGroupId, itemRegion);
			}
			else if(Utils.IsGemsCurrency(currency))
			{
				MainSingleton.PlayerData.ReduceGemsCurrency(price);
				GameAnalytics.SinkGC(price, itemId, itemName, itemGroupId, itemRegion);
			}
			
			foreach(MysteryBoxItem mysteryBoxItem in _lwMysteryBoxItems)
				mysteryBoxItem.ReciveReward();
			
			StorageManagerCached.FlushEnabled = true;
			StorageManagerCached.Flush();
		}

		// The screen is then restored: widgets are reset, items refilled, input unblocked, and the
		// stop button gets its normal style and an empty handler.
		ResetMysteryBoxWidgets();
		FillItems();
		BlockAllInput(false);
		_lwTopRoot.gameObject.SetActive(true);

		_lwStopButton.isDisabled = false;
		_lwStopButton.SetStyle(UIMainButton.Style.Normal);
		_lwStopButton.SetText(Strings.GetString("STOP"), string.Empty);
		_lwStopButton.onClick = () =>
		{
		};

		// The current group is rebuilt only when the box is hidden and the plain, "_free" and
		// "_reward" spin counters are all zero.
		if (_mysteryBox.visible == false
			&& MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId) == 0
			&& MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId + "_free") == 0
			&& MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId + "_reward") == 0) {
			Populate (lastGroupName);
		}

		_enableSnapping = true;
	}

	private System.Collections.IEnumerator Spin()
	{
		//Start
		var endOfFrame = new WaitForEndOfFrame();

		// The winning item is chosen before the strip moves, and GetDroppedItemIndex locates it
		// later.
		DropItem();

		BlockAllInput(true);

		_lwStopButton.SetText(Strings.GetString("STOP"), string.Empty);

		_lwState = State.Spinning;

		_lwEarnFreeSpinsButton.gameObject.SetActive(false);
		_lwClaimFreeSpinsButton.gameObject.SetActive(false);
		_lwSpinOnceButton.gameObject.SetActive(false);
		_lwSpinTenTimesButton.gameObject.SetActive(false);
		_lwStopButton.gameObject.SetActive(true);
		_lwDragInput.enabled = false;

		// Action stop button
		_lwStopButton.onClick = () =>
		{
			_lwState = State.Stopped;
			_lwStopButton.SetStyle(UIMainButton.Style.Disabled);
		};

		//Spin
		float spinVelocity = 0.0f;

		bool reappeared = false;
		bool canSlowingDown = false;
		int numGeneratedItems = _lwNumMysteryBoxItems;

		// The loop keeps running after Stop until the velocity reaches zero.
		while(_lwState == State.Spinning || (spinVelocity > 0.0f || numGeneratedItems < _lwNumMysteryBoxItems))
		{
			// Each frame is split into steps of at most 0.02 s, so acceleration and stopping
			// checks behave the same at low frame rates. For example, a 0.05 s frame runs steps of
			// 0.02, 0.02 and 0.01.
			float deltaTimeLeft = Time.deltaTime;
			while(deltaTimeLeft > 0.0f)
			{
				float timeStep = Mathf.Min(deltaTimeLeft, 0.02f);
				deltaTimeLeft -= timeStep;

				if(_lwState == State.Spinning || numGeneratedItems < _lwNumMysteryBoxItems)
				{
					// Acceleration is 27 per second, capped at 9, so full speed is reached after a
					// third of a second.
					spinVelocity = Mathf.Min(9.0f, spinVelocity + 27.0f * timeStep);
				}
				else
				{
					if(!canSlowingDown)
					{
						// Slowing waits until the dropped item is the last one, unless the swap
						// below enables it earlier.
						if(GetDroppedItemIndex() == _lwNumMysteryBoxItems - 1)
							canSlowingDown = true;
					}
					if(!reappeared)
					{
						// With integer division and 11 items, the middle is 5. An index outside 3
						// to 7 is swapped into slot 7.
						if(GetDroppedItemIndex() < _lwNumMysteryBoxItems/2 - 2 || GetDroppedItemIndex() > _lwNumMysteryBoxItems/2 + 2)
						{
							QuickSwapItems(GetDroppedItemIndex(), _lwNumMysteryBoxItems/2 + 2);

							reappeared = true;
							canSlowingDown = true;
						}
					}

					if(canSlowingDown)
					{
						// The gap between items comes from the first two items. delta stays
						// negative while the dropped item is right of the point a third of a gap
						// left of world x = 0.
						float itemOffset = Mathf.Abs(_lwMysteryBoxItems[1].transform.position.x - _lwMysteryBoxItems[0].transform.position.x);
						float delta = -_lwMysteryBoxItems[GetDroppedItemIndex()].transform.position.x - itemOffset / 3.0f;

						if(delta < 0.0f)
						{
							float absDelta = Mathf.Abs(delta);
							// Within 0.9 units of the target, the speed cap falls linearly. For
							// example, delta = −0.45 caps the speed at 4.5.
							float deltaFactor = Mathf.Clamp01(absDelta / 0.9f);
							float targetSpinVelocity = Mathf.Lerp(0.0f, 9.0f, deltaFactor);
							spinVelocity = Mathf.Min(spinVelocity, targetSpinVelocity);

							float DeltaTreshold = itemOffset / 10.0f;
							// The strip halts when the speed is tiny or the item is within a tenth
							// of a gap. The sub-step loop breaks only when the dropped item holds
							// the middle index.
							if(spinVelocity <= 0.01f || Mathf.Abs(delta) <= DeltaTreshold)
							{
								spinVelocity = 0.0f;

								// Reached final destination
								if(GetDroppedItemIndex() == _lwNumMysteryBoxItems/2)
									break;
							}
						}
					}
				}

				foreach(MysteryBoxItem item in _lwMysteryBoxItems)
					item.transform.position -= Vector3.right * spinVelocity * timeStep;

				// The first item's world x is divided by the root's scale to compare it in UI
				// units. Once it passes half the strip's width to the left, QuickScrollItems(-1)
				// runs and the roll sound plays.
				float uiRootScaleX = 1.0f / MainSingleton.NUI.transform.localScale.x;
				if(_lwMysteryBoxItems [0].transform.position.x * uiRootScaleX < -1 * (_lwNumMysteryBoxItems / 2) * MysteryBoxItemOffset)
				{
					QuickScrollItems(-1);
					numGeneratedItems++;

					MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_ROLL);
				}
			}

			CorrectDragInput();

			yield return endOfFrame;
		}

		// Stopped
		GameObject claimItemEffect = null;
		// A featured, weapon or suit reward is noted now so the item list is refilled once it is
		// claimed.
		bool rewardIsFeatured = GetWinningMysteryBoxItem().itemData.IsFeatured() || GetWinningMysteryBoxItem().itemData.RewardType == RewardType.WEAPON || GetWinningMysteryBoxItem().itemData.RewardType == RewardType.SUIT;
		int winnindMysteryBoxItemIndex = GetDroppedItemIndex();
		MysteryBoxItem winningMysteryBoxItem = GetWinningMysteryBoxItem();
		CurrencyParticleSystemPlay(winningMysteryBoxItem);
		winningMysteryBoxItem.Animate();

		// Claiming is offered only once the win animation reaches its apogee.
		while(!winningMysteryBoxItem.IsAnimationApogeeReached())
			yield return endOfFrame;

		_lwStopButton.SetText(Strings.GetString("CLAIM REWARD"), string.Empty);
		_lwStopButton.SetStyle(UIMainButton.Style.Normal);
		// The claim handler grants the reward and clears the stored drop. It then swaps itself for
		// an empty handler, so a second tap does nothing.
		_lwStopButton.onClick = () =>
		{
			GetWinningMysteryBoxItem().AllowToCompleteAnimation();
			GetWinningMysteryBoxItem().ReciveReward();
			MainSingleton.PlayerData.SetDroppedMysteryBoxItem(_lwBoxId, string.Empty);

			if(claimItemEffect)
				Destroy(claimItemEffect, 0.25f);

			_lwStopButton.SetStyle(UIMainButton.Style.Disabled);
			_lwStopButton.onClick = () =>
			{
			};
		};

		while(!winningMysteryBoxItem.IsRewardReceived())
			yield return endOfFrame;

		winningMysteryBoxItem.Reset();
		_lwStopButton.SetStyle(UIMainButton.Style.Normal);
		// After the claim, pressing the button only sets Stopped.
		_lwStopButton.onClick = () =>
			{
			_lwState = State.Stopped;
			};

		// One spin is taken from the box's base counter; the "_free" and "_reward" counters are
		// only read here.
		MainSingleton.PlayerData.AddMysteryBoxSpinCount(_lwBoxId, -1);

		ResetMysteryBoxWidgets();

		if(rewardIsFeatured)
		{
			FillItems();
		}

		BlockAllInput(false);

		if (_mysteryBox.visible == false
			&& MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId) == 0
			&& MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId + "_free") == 0
			&& MainSingleton.PlayerData.GetMysteryBoxSpinCount(_lwBoxId + "_reward") == 0) {
			Populate (lastGroupName);
		}

		// Idle is set last, once the screen has been restored.
		_lwState = State.Idle;
	}
}
