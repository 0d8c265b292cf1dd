/*
 * Fills the suit and outfit parts of the shop screen for a selected SuitShopItem. SelectSuitItem
 * shows one piece: its attributes, the attributes of the outfit it belongs to, and one action
 * button chosen by purchase, equip and indirect-purchase state. SelectSuitOutfit shows an outfit
 * and hands its piece list to SetOutfitInfo. SetOutfitInfo matches each piece to an anchor slot by
 * SuitPieceType and fills that slot's icon, labels and button. Both selectors first call
 * SetTitleText, SetNameText and SetMysteryBoxContent(false, null), which hides the
 * lucky-wheel/mystery-box view and clears _mysteryBox before the suit widgets are filled.
 */
using System;
using System.Collections.Generic;
using Zenmetor.Localization;
using UnityEngine;

public sealed partial class ShopScreen : BaseHomeScreen
{
	private void SelectSuitItem(SuitShopItem item)
	{
		// A null selection falls back to SelectNoItem and leaves every suit widget untouched.
		if (item == null)
		{
			SelectNoItem();
			return;
		}
		SetTitleText(null);
		SetNameText(item.name);
		SetMysteryBoxContent(false, null);
		_suitPieceName.text = item.name;
		_suitPieceAttribute1.text = GetSuitPieceAttributeDesc(item, 0);
		_suitPieceAttribute2.text = GetSuitPieceAttributeDesc(item, 1);
		((Component)_suitPieceIcon1).gameObject.AddComponent<RegionFlagLoaderEx>().Init(item.SuitFlag, RegionFlagLoaderEx.ImageMode.Normal);
		// The piece's outfit is looked up by outfitId. When no config item has that id, the outfit
		// attribute labels are blanked, but _suitPieceIcon2 keeps whatever it showed before.
		ShopConfigItem outfitConfigItem = MainSingleton.ShopData.ShopConfig.FindItemById(item.outfitId);
		if (outfitConfigItem != null)
		{
			SuitShopItem suitShopItem = outfitConfigItem as SuitShopItem;
			_suitOutfitAttribute1.text = GetSuitPieceAttributeDesc(suitShopItem, 0);
			_suitOutfitAttribute2.text = GetSuitPieceAttributeDesc(suitShopItem, 1);
			((Component)_suitPieceIcon2).gameObject.AddComponent<RegionFlagLoaderEx>().Init(suitShopItem.SuitFlag, RegionFlagLoaderEx.ImageMode.Normal);
		}
		else
		{
			_suitOutfitAttribute1.text = string.Empty;
			_suitOutfitAttribute2.text = string.Empty;
		}
		_shopItemImage.InitWithPlayerRoot(item, true);
		// The action buttons are only set up once every asset bundle pack for this item id is
		// already loaded. Otherwise the else branch at the end hides them all.
		IList<string> packUrls = AssetBundlePacksProvider.GetAllUrlsForEntity(item.id);
		bool packsLoaded = AssetBundlePacksProvider.ArePacksAlreadyLoaded(packUrls);
		if (packsLoaded)
		{
			((Component)_suitButton2).gameObject.SetActive(true);
			// Only non-outfit pieces get a new handler on _suitButton2. For an OUTFIT item the
			// button is still shown but keeps its previous onClick.
			if (item.pieceType != SuitPieceType.OUTFIT)
			{
				SuitShopItem outfitItem = MainSingleton.ShopData.ShopConfig.FindItemById(item.outfitId) as SuitShopItem;
				_suitButton2.onClick = delegate
				{
					if (outfitItem != null)
					{
						MainSingleton.NUI.OpenShopScreen(outfitItem, MainSingleton.NUI.OpenShopScreenSuits);
					}
				};
			}
			// Owned and equipped shows a disabled "EQUIPPED" button with a no-op click. Owned but
			// not equipped turns the same button into "EQUIP", which calls item.Equip.
			if (item.IsPurchased() && item.IsEquipped())
			{
				((Component)_suitButton1a).gameObject.SetActive(false);
				((Component)_suitButton1b).gameObject.SetActive(false);
				((Component)_suitButton3).gameObject.SetActive(true);
				((Component)_suitButton4).gameObject.SetActive(false);
				_suitButton3.label1.text = Strings.GetString("EQUIPPED");
				_suitButton3.SetStyle(UIMainButton.Style.Disabled);
				_suitButton3.onClick = delegate
				{
				};
			}
			else if (item.IsPurchased() && !item.IsEquipped())
			{
				((Component)_suitButton1a).gameObject.SetActive(false);
				((Component)_suitButton1b).gameObject.SetActive(false);
				((Component)_suitButton3).gameObject.SetActive(true);
				((Component)_suitButton4).gameObject.SetActive(false);
				_suitButton3.label1.text = Strings.GetString("EQUIP");
				_suitButton3.SetStyle(UIMainButton.Style.Normal);
				_suitButton3.onClick = delegate
				{
					item.Equip();
				};
			}
			else if (!string.IsNullOrEmpty(item.indirectPurchaseID))
			{
				if (item.indirectPurchaseCVA != null && !string.IsNullOrEmpty(item.indirectPurchaseCVA.adZone))
				{
					((Component)_suitButton1a).gameObject.SetActive(false);
					((Component)_suitButton1b).gameObject.SetActive(false);
					((Component)_suitButton3).gameObject.SetActive(false);
					((Component)_suitButton4).gameObject.SetActive(true);
					_suitButton4.SetStyle(UIMainButton.Style.Normal);
					_suitButton4.isDisabled = false;
					_suitButton4.SetText(Strings.GetString("GET FOR FREE"));
					_suitButton4.onClick = delegate
					{
						// The CVA index is stored on PlayerData before CVAPopup opens in
						// OfferReward mode.
						MainSingleton.PlayerData.SetCurrentCVA(item.indirectPurchaseCVA.index);
						CVAPopup.Open().Init(CVAPopup.CVAPopupMode.OfferReward);
					};
				}
				else if (item.indirectPurchaseItem != null && item.indirectPurchaseItem is MysteryBoxShopItem)
				{
					MysteryBoxShopItem indirectPurchaseMysteryBox = item.indirectPurchaseItem as MysteryBoxShopItem;
					((Component)_suitButton1a).gameObject.SetActive(false);
					((Component)_suitButton1b).gameObject.SetActive(false);
					((Component)_suitButton3).gameObject.SetActive(false);
					((Component)_suitButton4).gameObject.SetActive(true);
					// A box that is not readyToShow leaves _suitButton4 disabled with "LOCKED".
					// label2 gets a region hint only if one of the RegionsHelper modes below
					// yields a value above zero.
					if (!item.indirectPurchaseItem.readyToShow)
					{
						_suitButton4.isDisabled = true;
						_suitButton4.label1.text = Strings.GetString("LOCKED");
						int lockedUntilRegion = -1;
						// In current-region mode firstShowRegion is used as is. It is used only
						// when it has a value not above the player's CurrentRegion. A value of 0
						// still ends up as an empty hint because of the > 0 test below.
						if (Singleton<RegionsHelper>.Instance.StateShowWeaponInStore == RegionsHelper.ShowWeaponInStoreState.ShowWeaponInStoreForCurrentRegion)
						{
							if (indirectPurchaseMysteryBox.firstShowRegion.HasValue && indirectPurchaseMysteryBox.firstShowRegion <= MainSingleton.PlayerData.CurrentRegion)
							{
								lockedUntilRegion = indirectPurchaseMysteryBox.firstShowRegion.Value;
							}
						}
						else if (Singleton<RegionsHelper>.Instance.StateShowWeaponInStore == RegionsHelper.ShowWeaponInStoreState.ShowWeaponInStoreForOpenedRegion && Singleton<RegionsHelper>.Exists)
						{
							// In opened-region mode the loop takes the first zero-based region
							// inside [FirstShowRegionFromZero, LastShowRegionFromZero] and shows
							// it one-based. For example, a range of 2..4 stops at i = 2 and shows
							// "Until Region 3". If the range lies outside 0..count-1, the value
							// stays -1.
							for (int i = 0; i < RegionsHelper.GetRegionsCount(); i++)
							{
								if (indirectPurchaseMysteryBox.FirstShowRegionFromZero <= i && indirectPurchaseMysteryBox.LastShowRegionFromZero >= i)
								{
									lockedUntilRegion = i + 1;
									break;
								}
							}
						}
						if (lockedUntilRegion > 0)
						{
							_suitButton4.label2.text = Strings.GetStringFormat("Until Region {0}", lockedUntilRegion);
						}
						else
						{
							_suitButton4.label2.text = string.Empty;
						}
					}
					else
					{
						_suitButton4.SetStyle(UIMainButton.Style.Normal);
						_suitButton4.label2.text = indirectPurchaseMysteryBox.name;
						_suitButton4.isDisabled = false;
						_suitButton4.label1.text = Strings.GetString("FIND IN");
						// A ready box turns the button into "FIND IN" plus the box name and opens
						// that box's shop page.
						_suitButton4.onClick = delegate
						{
							MainSingleton.NUI.OpenShopScreen(indirectPurchaseMysteryBox);
						};
					}
				}
				else
				{
					int indirectPirchaseRegion = item.indirectPurchaseHeroicEventRegion;
					// The heroic event region is zero-based. The button is usable only when that
					// region is non-negative and not beyond the last unlocked region.
					if (indirectPirchaseRegion >= 0 && indirectPirchaseRegion <= MainSingleton.LevelProgression.GetLastUnlockedRegion())
					{
						((Component)_suitButton1a).gameObject.SetActive(false);
						((Component)_suitButton1b).gameObject.SetActive(false);
						((Component)_suitButton3).gameObject.SetActive(false);
						((Component)_suitButton4).gameObject.SetActive(true);
						_suitButton4.isDisabled = false;
						_suitButton4.label1.text = Strings.GetString("FIND IN");
						_suitButton4.SetStyle(UIMainButton.Style.Normal);
						_suitButton4.label2.text = Strings.GetString(MainSingleton.LevelProgression.GetHeroicEvent(indirectPirchaseRegion).Name);
						_suitButton4.onClick = delegate
						{
							// CurrentRegion is set before switching to the map view and before
							// GetCurrentHeroicMission is queried. The mission is selected first by
							// class and its first weapon type, so WeaponTypes needs at least one
							// entry.
							MainSingleton.PlayerData.CurrentRegion = indirectPirchaseRegion;
							MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
							MissionsScreen missionsScreen = ((Component)MainSingleton.NUI).GetComponentInChildren<MissionsScreen>();
							// If no MissionsScreen exists under NUI, the click only changes region
							// and view, and no popup opens.
							if ((bool)missionsScreen)
							{
								MissionData currentHeroicMission = MainSingleton.LevelProgression.GetCurrentHeroicMission();
								missionsScreen.SelectMission(currentHeroicMission.Class, currentHeroicMission.WeaponTypes[0]);
								missionsScreen.SelectMission(currentHeroicMission);
								HeroicPopup.Open();
							}
						};
					}
					else
					{
						((Component)_suitButton1a).gameObject.SetActive(false);
						((Component)_suitButton1b).gameObject.SetActive(false);
						((Component)_suitButton3).gameObject.SetActive(false);
						((Component)_suitButton4).gameObject.SetActive(true);
						_suitButton4.isDisabled = true;
						// A non-negative region is shown one-based, so index 4 reads "Until Region
						// 5". A negative value means there is no heroic region, and only "LOCKED"
						// is shown.
						if (indirectPirchaseRegion >= 0)
						{
							_suitButton4.SetText(Strings.GetString("LOCKED"), Strings.GetStringFormat("Until Region {0}", indirectPirchaseRegion + 1));
						}
						else
						{
							_suitButton4.SetText(Strings.GetString("LOCKED"));
						}
						_suitButton4.onClick = delegate
						{
						};
					}
				}
			}
			else
			{
				((Component)_suitButton1a).gameObject.SetActive(false);
				((Component)_suitButton1b).gameObject.SetActive(false);
				((Component)_suitButton3).gameObject.SetActive(false);
				((Component)_suitButton4).gameObject.SetActive(false);
				// Direct purchase: each price button appears only if that price is available, so
				// zero, one or two buttons may be visible.
				if (item.IsDefaultPriceAvailable())
				{
					((Component)_suitButton1a).gameObject.SetActive(true);
					_suitButton1a.SetupWithBasePrice(item);
				}
				if (item.IsSecondPriceAvailable())
				{
					((Component)_suitButton1b).gameObject.SetActive(true);
					_suitButton1b.SetupWithSecondPrice(item);
				}
				// With two buttons both return to their stored default positions. A lone button is
				// moved to _suitButton4's position, which is hidden in this branch.
				if (((Component)_suitButton1a).gameObject.activeSelf && ((Component)_suitButton1b).gameObject.activeSelf)
				{
					((Component)_suitButton1a).transform.localPosition = _suitButton1aDefaultLocalPos;
					((Component)_suitButton1b).transform.localPosition = _suitButton1bDefaultLocalPos;
				}
				else if (((Component)_suitButton1a).gameObject.activeSelf)
				{
					((Component)_suitButton1a).transform.localPosition = ((Component)_suitButton4).transform.localPosition;
				}
				else if (((Component)_suitButton1b).gameObject.activeSelf)
				{
					((Component)_suitButton1b).transform.localPosition = ((Component)_suitButton4).transform.localPosition;
				}
				// Both handlers are assigned even when their button is hidden. Reward popups are
				// blocked before the purchase call, and the purchase animation runs only if
				// IsPurchased reports success right after the call.
				_suitButton1a.onClick = delegate
				{
					MainSingleton.VIPEventsService.BlockRewardsPopups(true);
					item.Purchase();
					if (item.IsPurchased())
					{
						AnimatePurchase();
					}
				};
				_suitButton1b.onClick = delegate
				{
					MainSingleton.VIPEventsService.BlockRewardsPopups(true);
					item.PurchaseForSecondPrice();
					if (item.IsPurchased())
					{
						AnimatePurchase();
					}
				};
			}
		}
		else
		{
			((Component)_suitButton1a).gameObject.SetActive(false);
			((Component)_suitButton1b).gameObject.SetActive(false);
			((Component)_suitButton2).gameObject.SetActive(false);
			((Component)_suitButton3).gameObject.SetActive(false);
			((Component)_suitButton4).gameObject.SetActive(false);
			// With packs still missing, every suit button is hidden. OnShopItemDownloadingComplete
			// is attached to the item image's download-complete callback.
			_shopItemImage.onDownloadingComplete = OnShopItemDownloadingComplete;
		}
	}

	/// <summary>
	/// Shares the header reset of SelectSuitItem, then shows the outfit through SetOutfitInfo with
	/// piece buttons enabled.
	/// </summary>
	private void SelectSuitOutfit(SuitShopItem item)
	{
		if (item == null)
		{
			SelectNoItem();
			return;
		}
		SetTitleText(null);
		SetNameText(item.name);
		SetMysteryBoxContent(false, null);
		_shopItemImage.InitWithPlayerRoot(item, true);
		SetOutfitInfo(item, true);
	}

	/// <summary>
	/// Shows an outfit's set bonus and its pieces. A null item falls back to the player's equipped
	/// outfit. If there is still none, the equipped suit pieces are listed under a "NO SET BONUS"
	/// message.
	/// </summary>
	private void SetOutfitInfo(SuitShopItem item, bool enableButtons)
	{
		// Both branches set the slot x offset to -750. It is applied to every filled piece anchor
		// below.
		float pieceOffsetX = 0f;
		if (item == null)
		{
			pieceOffsetX = -750f;
			item = MainSingleton.PlayerData.EquippedOutfit;
		}
		else
		{
			pieceOffsetX = -750f;
		}
		if (item != null)
		{
			_outfitName.text = item.name;
			// Green name text marks an active set bonus. Red text at 290 marks the no-bonus case.
			_outfitName.color = new Color(0.3647059f, 0.69803923f, 0.1764706f, 1f);
			_outfitAttribute1.text = GetSuitPieceAttributeDesc(item, 0);
			_outfitAttribute2.text = GetSuitPieceAttributeDesc(item, 1);
		}
		else
		{
			_outfitName.text = Strings.GetString("NO SET BONUS");
			_outfitName.color = new Color(0.69803923f, 0.1764706f, 0.1764706f, 1f);
			_outfitAttribute1.text = Strings.GetString("EQUIP THE FULL OUTFIT OF A SPECIAL SET");
			_outfitAttribute2.text = Strings.GetString("TO RECEIVE A UNIQUE BONUS!");
		}
		// Maps a piece type to its slot: HELMET 1, HEAD 2, CHEST 3, LEGS 4. Any other type,
		// including OUTFIT, falls back to slot 1.
		Func<SuitPieceType, Transform> OutfitPieceAnchor = delegate(SuitPieceType suitPieceType)
		{
			switch (suitPieceType)
			{
			case SuitPieceType.HELMET:
				return _outfitPiece1;
			case SuitPieceType.HEAD:
				return _outfitPiece2;
			case SuitPieceType.CHEST:
				return _outfitPiece3;
			case SuitPieceType.LEGS:
				return _outfitPiece4;
			default:
				return _outfitPiece1;
			}
		};
		// The helpers below look up named children ("Icon", "PieceName", "PieceAttribute",
		// "Button") under the slot chosen for a piece type.
		Func<SuitPieceType, UITexture> getPieceIcon = delegate(SuitPieceType suitPieceType)
		{
			UITexture icon = null;
			Util.GetComponent<UITexture>(OutfitPieceAnchor(suitPieceType), ref icon, "Icon");
			return icon;
		};
		Func<SuitPieceType, UILabel> getPieceName = delegate(SuitPieceType suitPieceType)
		{
			UILabel nameLabel = null;
			Util.GetComponent<UILabel>(OutfitPieceAnchor(suitPieceType), ref nameLabel, "PieceName");
			return nameLabel;
		};
		Func<SuitPieceType, UILabel> getPieceAttribute = delegate(SuitPieceType suitPieceType)
		{
			UILabel attributeLabel = null;
			Util.GetComponent<UILabel>(OutfitPieceAnchor(suitPieceType), ref attributeLabel, "PieceAttribute");
			return attributeLabel;
		};
		Func<SuitPieceType, UIMainButton> getPieceButton = delegate(SuitPieceType suitPieceType)
		{
			UIMainButton button = null;
			Util.GetComponent<UIMainButton>(OutfitPieceAnchor(suitPieceType), ref button, "Button");
			return button;
		};
		// Item is null here only when no outfit is equipped. In that case each equipped piece
		// fills its slot without changing the button's label or handler.
		if (item == null)
		{
			SuitShopItem[] equippedSuitItems = MainSingleton.PlayerData.EquippedSuitItems;
			foreach (SuitShopItem suitShopItem in equippedSuitItems)
			{
				Transform pieceAnchor = OutfitPieceAnchor(suitShopItem.pieceType);
				UITexture pieceIcon = getPieceIcon(suitShopItem.pieceType);
				UILabel pieceNameLabel = getPieceName(suitShopItem.pieceType);
				UILabel pieceAttributeLabel = getPieceAttribute(suitShopItem.pieceType);
				UIMainButton pieceButton = getPieceButton(suitShopItem.pieceType);
				((Component)pieceButton).gameObject.SetActive(enableButtons);
				Vector3 localPosition = pieceAnchor.transform.localPosition;
				localPosition.x = pieceOffsetX;
				pieceAnchor.transform.localPosition = localPosition;
				pieceNameLabel.text = suitShopItem.name;
				pieceAttributeLabel.text = GetSuitPieceAttributeDesc(suitShopItem, 0);
				((Component)pieceIcon).gameObject.AddComponent<RegionFlagLoaderEx>().Init(suitShopItem.SuitFlag, RegionFlagLoaderEx.ImageMode.Normal);
				pieceIcon.color = Color.white;
				pieceNameLabel.color = Color.white;
				// Lerping gray (0.5) halfway to white gives an attribute color of 0.75 on each
				// channel.
				pieceAttributeLabel.color = Color.Lerp(Color.gray, Color.white, 0.5f);
			}
			return;
		}
		// Scans every SuitShopItem in the shop config and keeps the pieces whose outfitId is this
		// outfit's id, skipping the outfit entry itself. Two matching pieces of the same type
		// would write the same slot, and the later one wins.
		foreach (SuitShopItem suitItem in MainSingleton.ShopData.ShopConfig.GetItemsByType<SuitShopItem>())
		{
			if (suitItem.outfitId != item.id || suitItem.pieceType == SuitPieceType.OUTFIT)
			{
				continue;
			}
			Transform suitPieceAnchor = OutfitPieceAnchor(suitItem.pieceType);
			UITexture suitPieceIcon = getPieceIcon(suitItem.pieceType);
			UILabel suitPieceNameLabel = getPieceName(suitItem.pieceType);
			UILabel suitPieceAttributeLabel = getPieceAttribute(suitItem.pieceType);
			UIMainButton suitPieceButton = getPieceButton(suitItem.pieceType);
			((Component)suitPieceButton).gameObject.SetActive(enableButtons);
			Vector3 localPosition2 = suitPieceAnchor.transform.localPosition;
			localPosition2.x = pieceOffsetX;
			suitPieceAnchor.transform.localPosition = localPosition2;
			((Component)suitPieceIcon).gameObject.AddComponent<RegionFlagLoaderEx>().Init(suitItem.SuitFlag, RegionFlagLoaderEx.ImageMode.Normal);
			suitPieceNameLabel.text = suitItem.name;
			suitPieceAttributeLabel.text = GetSuitPieceAttributeDesc(suitItem, 0);
			// The three states differ only in the button: disabled "EQUIPPED", "EQUIP", or a
			// Positive "VIEW" that opens the piece's shop page.
			if (suitItem.IsPurchased() && suitItem.IsEquipped())
			{
				suitPieceIcon.color = Color.white;
				suitPieceNameLabel.color = Color.white;
				suitPieceAttributeLabel.color = Color.Lerp(Color.gray, Color.white, 0.5f);
				suitPieceButton.label1.text = Strings.GetString("EQUIPPED");
				suitPieceButton.SetStyle(UIMainButton.Style.Disabled);
				suitPieceButton.onClick = delegate
				{
				};
			}
			else if (suitItem.IsPurchased() && !suitItem.IsEquipped())
			{
				suitPieceIcon.color = Color.white;
				suitPieceNameLabel.color = Color.white;
				suitPieceAttributeLabel.color = Color.Lerp(Color.gray, Color.white, 0.5f);
				// A per-piece local is captured, so each click acts on the piece of its own slot.
				SuitShopItem closuredItem = suitItem;
				suitPieceButton.label1.text = Strings.GetString("EQUIP");
				suitPieceButton.SetStyle(UIMainButton.Style.Normal);
				suitPieceButton.onClick = delegate
				{
					closuredItem.Equip();
					// After equipping a piece, the outfit's state is refreshed.
					item.RefreshState();
				};
			}
			else
			{
				suitPieceIcon.color = Color.white;
				suitPieceNameLabel.color = Color.white;
				suitPieceAttributeLabel.color = Color.Lerp(Color.gray, Color.white, 0.5f);
				SuitShopItem closuredItem = suitItem;
				suitPieceButton.label1.text = Strings.GetString("VIEW");
				suitPieceButton.SetStyle(UIMainButton.Style.Positive);
				suitPieceButton.onClick = delegate
				{
					MainSingleton.NUI.OpenShopScreen(closuredItem, MainSingleton.NUI.OpenShopScreenSuits);
				};
			}
		}
	}

	private void SetTitleText(string text)
	{
	}

	private void SetNameText(string text)
	{
		text = string.Empty;
		((Component)_nameLabel).gameObject.SetActive(!string.IsNullOrEmpty(text));
		_nameLabel.text = text;
	}

	/// <summary>
	/// Old mystery box items and widgets are cleaned up on every call, including calls that hide
	/// the view. _lwIsActive, the wheel anchor and _mysteryBox follow the arguments. The item image
	/// is reset and InitMysteryBox runs only when visible is true.
	/// </summary>
	private void SetMysteryBoxContent(bool visible, MysteryBoxShopItem boxShopItem)
	{
		CleanupMysteryBoxItems();
		ResetMysteryBoxWidgets();
		_lwIsActive = visible;
		((Component)_luckyWheelAnchor).gameObject.SetActive(visible);
		_mysteryBox = boxShopItem;
		if (visible)
		{
			_shopItemImage.Reset();
			InitMysteryBox(boxShopItem);
		}
	}
}
