/*
 * Fills the shop screen's item detail area for the selected item, with one SelectItem overload per
 * item kind: weapon, consumable, pack and suit. The weapon, consumable and pack overloads switch
 * to SelectNoItem on a null item. Otherwise each overload sets the title and name texts and the
 * mystery-box and pack panels, then chooses which action buttons to show and assigns their onClick
 * closures. Weapon buttons also depend on whether the item's asset bundles are loaded, and the
 * weapon overload fills the stats grid, comparing against an equipped, bought weapon of the same
 * type in the current group. Purchase closures call VIPEventsService.BlockRewardsPopups(true)
 * before purchasing.
 */
using System;
using System.Linq;
using UnityEngine;


public sealed partial class ShopScreen : BaseHomeScreen
{
	/// <summary>
	/// Picks the weapon's action buttons from its state, in this order: bundles not loaded, buyable
	/// (VIP reward, indirect purchase, region lock or price offers), or already owned (upgrade and
	/// equip). It then adds the stat rows.
	/// </summary>
	private void SelectItem(WeaponShopItem item)
	{
		if (item == null)
		{
			SelectNoItem();
			return;
		}

		// The preview is re-initialised only when a different weapon is selected. The mirror image
		// copies the item texture, or the default texture when there is none.
		if(_shopItemImage.weaponShopItem != item) 
		{
			_shopItemImage.Init(item, true, true, true);
            if (_shopItemImage.itemTexture != null)
            {
                UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.itemTexture);
            }
            else
            {
                UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.DefaultTexture);
            }
		}
		SetTitleText(null);
		// For example, an item with Tier 2 is formatted as "TIER 2: " followed by its name. A Tier
		// of 0 or below shows the plain name.
		SetNameText(item.Tier > 0 ? Zenmetor.Localization.Strings.GetStringFormat("TIER {0}: {1}", item.Tier, item.name) : item.name);
		SetMysteryBoxContent(false, null);
		SetPackContent(false, null);
		
		var bundleUrls = AssetBundlePacksProvider.GetAllUrlsForEntity(item.id);
		// If any bundle for the item id is not loaded yet, the buttons stay hidden and the
		// download callback below is assigned.
		var areBundlesLoaded = AssetBundlePacksProvider.ArePacksAlreadyLoaded(bundleUrls);

		// Clears the callback so one from a previously selected weapon cannot fire. It is
		// reassigned only in the not-loaded branch.
		_shopItemImage.onDownloadingComplete = null;

		if (areBundlesLoaded)
		{
			if (item.CanBeBought()) 
			{
				// All three buttons are hidden first, and each branch re-enables only what it
				// needs. label2 is moved back because the locked branch shifts it to y -30.
				_button1.gameObject.SetActive(false);
				_button2.gameObject.SetActive(false);
				_button3.gameObject.SetActive(false);
				_button2.label2.transform.localPosition = _button2Label2InitialPosition;
				// A hidden item that is an exclusive VIP event reward can only be reached through
				// the VIP event, so button3 links there.
				if (!item.visible.Value && item.IsExclusiveVIPEventReward())
				{
					_button3.gameObject.SetActive(true);
					_button3.SetStyle(UIMainButton.Style.Normal);

					_button3.label1.localizedText = null;
					_button3.SetText(Zenmetor.Localization.Strings.GetString("FIND IN"), Zenmetor.Localization.Strings.GetString("VIP EVENT"));

					_button3.onClick = () => 
					{
						MainSingleton.NUI.OpenVIPEvent();

						// The back action is registered only when the VIP event opened inside a
						// HomeScreen. It reopens the shop on this same item.
						var h = MainSingleton.NUI.screen as HomeScreen;	
						if (h != null)
						{
							h.AddBackButtonAction(() => MainSingleton.NUI.OpenShopScreen(item));
						}
					};
				}
				// offer/discount buttons initialisation
				else if (!string.IsNullOrEmpty(item.indirectPurchaseID))
				{
					// An offer with a non-empty ad zone is treated as a free reward: the CVA index
					// is stored on the player data before the popup opens.
					if (item.indirectPurchaseCVA != null && !string.IsNullOrEmpty(item.indirectPurchaseCVA.adZone)) // Free reward.
					{
						_button3.gameObject.SetActive(true);
						_button3.SetStyle(UIMainButton.Style.Normal);

						_button3.label1.localizedText = null;
						_button3.SetText(Zenmetor.Localization.Strings.GetString("GET FOR FREE"));

						_button3.onClick = () => 
						{
							MainSingleton.PlayerData.SetCurrentCVA(item.indirectPurchaseCVA.index);
							var popup = CVAPopup.Open();
							popup.Init(CVAPopup.CVAPopupMode.OfferReward);	
						};
					}
					else if(item.indirectPurchaseItem !=null && item.indirectPurchaseItem is MysteryBoxShopItem) // Mystery Boxes.
					{
						// The item is obtained through a mystery box, so the button opens that
						// box's shop page.
						var referencedMysteryBox = item.indirectPurchaseItem as MysteryBoxShopItem;
						_button3.gameObject.SetActive(true);
						_button3.SetStyle(UIMainButton.Style.Normal);

						_button3.label1.localizedText = null;
						_button3.SetText(Zenmetor.Localization.Strings.GetString("FIND IN"), referencedMysteryBox.name);
						_button3.isDisabled = false;

						_button3.onClick = () =>
						{
							MainSingleton.NUI.OpenShopScreen(referencedMysteryBox);
						};				
					}
					else
					{
						// Heroic events & locking.
						int indirectPirchaseRegion = item.indirectPurchaseHeroicEventRegion;
						// A negative region index counts as locked. Any other index is unlocked
						// when it does not exceed the last unlocked region.
						bool isRegionUnlocked = indirectPirchaseRegion >= 0 && indirectPirchaseRegion <= MainSingleton.LevelProgression.GetLastUnlockedRegion() ;
						if (isRegionUnlocked)
						{
							_button3.gameObject.SetActive(true);
							_button3.isDisabled = false;
							_button3.SetStyle(UIMainButton.Style.Normal);

							_button3.label1.localizedText = null;
							_button3.SetText(Zenmetor.Localization.Strings.GetString("FIND IN"), Zenmetor.Localization.Strings.GetString(MainSingleton.LevelProgression.GetHeroicEvent(indirectPirchaseRegion).Name));

							_button3.onClick = () => 
							{
								MainSingleton.PlayerData.CurrentRegion = indirectPirchaseRegion;
								MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
								var mis = MainSingleton.NUI.GetComponentInChildren<MissionsScreen>();
								if(mis) 
								{
									var mission = MainSingleton.LevelProgression.GetCurrentHeroicMission();
									// WeaponTypes[0] is read, so the current heroic mission needs
									// at least one weapon type.
									mis.SelectMission(mission.Class, mission.WeaponTypes[0]);
									mis.SelectMission(mission);
									HeroicPopup.Open();
								}
							};							
						}
						else
						{
							_button3.gameObject.SetActive(true);
							// The button stays visible but disabled, so the player can still see
							// why the item is unavailable.
							_button3.isDisabled = true;
							_button3.SetStyle(UIMainButton.Style.Normal);
							if (indirectPirchaseRegion >= 0)
							{
								_button3.label1.localizedText = null;
								// The region number is shown one-based: a region index of 2
								// displays "Until Region 3".
								_button3.SetText(Zenmetor.Localization.Strings.GetString("LOCKED"), Zenmetor.Localization.Strings.GetStringFormat("Until Region {0}", indirectPirchaseRegion + 1));
							}
							else
							{
								_button3.label1.localizedText = null;
								_button3.SetText(Zenmetor.Localization.Strings.GetString("LOCKED"));
							}
							
							// An empty handler replaces any closure left over from the previously
							// selected item.
							_button3.onClick = () => 
							{
							};
						}
					}		
				}
				// Locking.
				else if (!item.CanBeBoughtByUnlockedRegions())
				{
					// The item cannot be bought in the regions unlocked so far. button2 becomes a
					// disabled label showing "LOCKED" above the region it needs.
					_button2.onClick = () => { };
					_button2.Setup(UIMainButton.Style.Disabled, UIBuyButton.CurrencyIcon.Disabled);
					_button2.gameObject.SetActive(true);
					_button2.label3.gameObject.SetActive(true);
					_button2.label3.text = Zenmetor.Localization.Strings.GetString("LOCKED");
					// label3 is placed at y 30 and label2 at y -30, which stacks the two lines.
					// The label2 position is restored when the next item is selected.
					_button2.label3.transform.localPosition = new Vector3(0, 30, _button2.label3.transform.localPosition.z);
					_button2.label2.gameObject.SetActive(true);
					// FirstRegionFromZero is zero-based, so a value of 0 displays "Until Region
					// 1".
					_button2.label2.text = Zenmetor.Localization.Strings.GetStringFormat("Until Region {0}", item.GetWeaponData().FirstRegionFromZero+1);
					_button2.label2.transform.localPosition = new Vector3(0, -30, _button2.label2.transform.localPosition.z);
				}
				else
				{
					// BASE OFFER 
					if (item.IsDefaultPriceAvailable())
					{
						_button1.gameObject.SetActive(true);

						_button1.label3.gameObject.SetActive(false);

						// The base-price and second-price offers are independent: either one, both
						// or neither button may appear.
						_button1.SetupWithBasePriceEx(item);
						
						_button1.onClick = () =>
						{
							MainSingleton.VIPEventsService.BlockRewardsPopups(true);
							item.Purchase();
							if (item.IsPurchased())
							{
								// The purchase animation plays only if the item reports as
								// purchased once Purchase returns, for example not when the
								// purchase did not go through.
								AnimatePurchase();
							}
						};
					}

					// SECOND OFFER 
					if (item.IsSecondPriceAvailable() )
					{
						_button2.gameObject.SetActive(true);
						_button2.SetupWithSecondPriceEx(item);
						_button2.label3.gameObject.SetActive(false);
						_button2.onClick = () =>
						{
							MainSingleton.VIPEventsService.BlockRewardsPopups(true);
							// This uses the same flow as the base offer, but calls
							// PurchaseForSecondPrice.
							item.PurchaseForSecondPrice();
							if (item.IsPurchased())
							{
								AnimatePurchase();
							}
						};
					}
				}	
			}
			else
			{
				// This branch covers an item that cannot be bought. Upgrade and equip each show
				// only if the item allows it, and button3 is always hidden here.
				_button1.gameObject.SetActive (item.CanBeUpgraded ());
				if (item.CanBeUpgraded ()) 
				{
					_button1.Setup(UIMainButton.Style.Normal, UIBuyButton.CurrencyIcon.Disabled);
					_button1.label3.gameObject.SetActive(true);
					_button1.pressSound = SoundManager.SOUND_PROCEED_BUTTON_CLICK;
					_button1.label3.text = Zenmetor.Localization.Strings.GetString("IDS_UPGRADE_BTN");
					// Setting y to 0 centres the single label, undoing the ±30 offsets from the
					// locked layout.
					_button1.label3.transform.localPosition = new Vector3(_button1.label3.transform.localPosition.x, 0, _button1.label3.transform.localPosition.z);
					_button1.onClick = () => 
					{
						// OpenShopScreenLastGroup is passed to the upgrade screen together with
						// the item.
						MainSingleton.NUI.OpenUpgradeScreen(item, MainSingleton.NUI.OpenShopScreenLastGroup);
					};
				}
					
				
					
				_button2.gameObject.SetActive (item.CanBeEquipped ());
				if (item.CanBeEquipped ()) 
				{
					_button2.Setup(UIMainButton.Style.Positive, UIBuyButton.CurrencyIcon.Disabled);
					_button2.label3.gameObject.SetActive(true);
					_button2.pressSound = SoundManager.SOUND_STORE_ITEM_EQUIPED;
					_button2.label3.text = Zenmetor.Localization.Strings.GetString("EQUIP");
					_button2.label3.transform.localPosition = new Vector3(_button2.label3.transform.localPosition.x, 0, _button2.label3.transform.localPosition.z);
					_button2.onClick = () => 
					{
						item.Equip();
					};
				}
				
				_button3.gameObject.SetActive (false);
			}
		} 
		else 
		{
			// activate just download
			_button1.gameObject.SetActive(false);
			_button2.gameObject.SetActive(false);

			// Once the image finishes downloading, OnShopItemDownloadingComplete runs, which lets
			// the buttons be set up then.
			_shopItemImage.onDownloadingComplete = OnShopItemDownloadingComplete;
		}

		WeaponType type = item.GetWeaponData().Type;

		// This is a deferred LINQ query over the group named by lastGroupName. It is re-evaluated
		// on every Any or First call, including inside the loop below.
		var weapons = MainSingleton.ShopData.ShopConfig.FindGroup(lastGroupName).rawItemRefs
			.Select(itemRef => new
			{
				itemRef = itemRef,
				weapon = itemRef.item as WeaponShopItem
			})
			.Where(a => a.weapon != null && a.weapon.GetWeaponData().Type == type && a.weapon.IsBought())
			.Select(a => a.weapon);


		var hasWeaponToCompare = weapons.Any();

		var cmpMode = StatsInfoElement.Mode.Compare;
		var upgradeParamsInfos = ShopData.GetUpgradeParamInfosForWeaponType(type);
		foreach(var info in upgradeParamsInfos)
		{
			// The comparison target is the equipped weapon among the bought ones. When none is
			// equipped, cur and max fall back to the selected item's own values.
			var equippedWeaponToCompare = hasWeaponToCompare
				? weapons.Any(w => w.IsEquipped()) ? weapons.First(w => w.IsEquipped()) : null
					: null;
			var cur = hasWeaponToCompare && equippedWeaponToCompare != null ? equippedWeaponToCompare.GetUpgradeGUIParam(info.type) : item.GetUpgradeGUIParam(info.type);
			var max = hasWeaponToCompare && equippedWeaponToCompare != null ? equippedWeaponToCompare.GUIParamMax[info.type] : item.GUIParamMax[info.type];
			
			var max2 = item.GUIParamMax[info.type];
			// The bar scale uses the larger of the two maxima. For example, an equipped max of 80
			// and an item max of 100 give a scale of 100.
			var theMaxMax = Mathf.Max(max, max2);

			if (info.type == UpgradeTreeData.UpgradeStatsType.Power)
			{
				// Power is shown separately: the item's rounded value, the item's max, and the
				// rounded comparison value.
				SetPower(Mathf.RoundToInt(item.GetUpgradeGUIParam(info.type)), item.GUIParamMax[info.type], Mathf.RoundToInt(cur));
			}
			else
			{
				
				// The comparison value is passed before the selected item's value, and both share
				// the theMaxMax scale.
				_statsGrid.AddStat(
					info.GetParamName(),
					cur,
					item.GetUpgradeGUIParam(info.type),
					theMaxMax, 
					cmpMode, info.iconName, Color.white
					);
			}
				
		}
	}

	/// <summary>
	/// Builds the consumable panel. Energy items are sold through a linked IAP item, indirect items
	/// link to a mystery box or a mission, and other items use their base price. Mystery boxes are
	/// handled last with a currency check.
	/// </summary>
	private void SelectItem(ConsumableShopItem item)
	{
		if (item == null)
		{
			SelectNoItem();
			return;
		}
		// A fixed image size is used, and the image is re-centred vertically to y 0.
		_shopItemImage.SetImageSize(623.7f, 878.85004f);
		_shopItemImage.Init(item);
		_shopItemImage.itemImage.transform.localPosition = new Vector3(_shopItemImage.itemImage.transform.localPosition.x, 0, _shopItemImage.itemImage.transform.localPosition.z);
		SetPower(null);
		SetTitleText(item.name);
		SetNameText(null);
		SetMysteryBoxContent(item is MysteryBoxShopItem, item as MysteryBoxShopItem);
		SetPackContent(false, null);
		
		_consumableName.text = item.name;
		_consumableDesc.text = item.description;
		// When nothing is owned, an inline colour tag is added in front of the count.
		_consumableCount.text = Zenmetor.Localization.Strings.GetString("CURRENTLY OWNED:") + " " + (item.GetCountInPlayersInventory() == 0 ? "[FF0000]" : string.Empty) + item.GetCountInPlayersInventory();
		_consumableButtonText.text = Zenmetor.Localization.Strings.GetString("BUY") + " X" + item.count;
		
		// Both buttons start hidden. Each branch below re-enables only the one it needs.
		_consumableButton.gameObject.SetActive(false);
		_consumableIPButton.gameObject.SetActive(false);

        if (!_consumableButton.label3.IsNullOrDestroyed())
		{
			_consumableButton.label3.text = string.Empty;
		}

		// Any energy block made by an earlier selection is destroyed, so at most one exists at a
		// time.
		if (_extraEnergyBlock)
		{
			Destroy(_extraEnergyBlock);
			_extraEnergyBlock = null;
		}

		// Mystery boxes skip this block and are set up at the end of the method.
		if (!(item is MysteryBoxShopItem) && item.CanBeBought())
		{
			// Auto-snap is turned off while the labels change. It is turned back on only in the
			// energy branch.
			if (_consumableButton.label1.GetComponent<UIAutoSnap>())
				_consumableButton.label1.GetComponent<UIAutoSnap>().enabled = false;
			
			if (item is EnergyShopItem)
			{
				// The energy item is sold through the IAP item whose RewardId matches its id. If
				// no such IAP item exists, no buy button appears.
				var energyShopItem = MainSingleton.ShopData.ShopConfig.items.OfType<IAPShopItem>().FirstOrDefault(i => i.RewardId == item.id);
				
				if (energyShopItem != null)
				{
					Transform containerTransform = null;
					GetComponent(ref containerTransform, "Right/AnimationRight/RightConsumable/ExtraEnergyBlockDummy");
					// The block is loaded from Resources, parented under the dummy found by path,
					// and reset with Util.Reset.
					_extraEnergyBlock = Instantiate(Resources.Load("ExtraEnergyBlock", typeof(GameObject)) as GameObject) as GameObject;
					_extraEnergyBlock.transform.parent = containerTransform;
					Util.Reset(_extraEnergyBlock.transform);
					_extraEnergyBlock.GetComponent<ExtraEnergyBlock>().HideButton();

					_consumableCount.text = string.Empty;
					_consumableButton.gameObject.SetActive(true);
					// The button shows the IAP item's price string, not a currency amount.
					_consumableButton.Setup(UIMainButton.Style.Positive, UIBuyButton.CurrencyIcon.Disabled, false, energyShopItem.GetPriceAsString());
					_consumableButton.label1.text = string.Empty;
					_consumableButton.label2.text = string.Empty;

                    if (!_consumableButton.label3.IsNullOrDestroyed())
					{
						_consumableButton.label3.text = energyShopItem.GetPriceAsString();
					}
	
					// Unlike the base-price branch below, no purchase animation follows here.
					_consumableButton.onClick = () =>
					{
						MainSingleton.VIPEventsService.BlockRewardsPopups(true);
						var count = item.GetCountInPlayersInventory();
						item.Purchase();
					};
	
					if (_consumableButton.label1.GetComponent<UIAutoSnap>())
						_consumableButton.label1.GetComponent<UIAutoSnap>().enabled = true;
				}
			}
			else if (!string.IsNullOrEmpty(item.indirectPurchaseID))
			{
				// indirectPurchaseID is first looked up as a shop item id. If it is not a mystery
				// box, it is matched against mission names.
				var indirectPurchaseItem = MainSingleton.ShopData.ShopConfig.FindItemById(item.indirectPurchaseID);
				if (indirectPurchaseItem != null && indirectPurchaseItem is MysteryBoxShopItem)
				{
					var referencedMysteryBox = indirectPurchaseItem as MysteryBoxShopItem;

					_consumableIPButton.gameObject.SetActive(true);
					_consumableIPButton.label2.text = referencedMysteryBox.name;
					_consumableIPButton.SetStyle(UIMainButton.Style.Normal);

					_consumableIPButton.onClick = () =>
					{
						MainSingleton.NUI.OpenShopScreen(referencedMysteryBox);
					};
				}
				else if (Singleton<MissionsHelper>.Exists)
				{
					var missionIndex = Singleton<MissionsHelper>.Instance.MissionConfig.items.FindIndex(missionItem => missionItem.MissionName == item.indirectPurchaseID);
					if (missionIndex != -1)
					{
						var missionData = Singleton<MissionsHelper>.Instance.MissionConfig.items[missionIndex];

						// The mission link appears only when the current region index is at least
						// the mission's region index.
						if (MainSingleton.PlayerData.CurrentRegion >= RegionsHelper.RegionId2Index(missionData.RegionID))
						{
							_consumableIPButton.gameObject.SetActive(true);
							_consumableIPButton.label2.text = missionData.Name + " " + Zenmetor.Localization.Strings.GetString("MISSION");
							_consumableIPButton.SetStyle(UIMainButton.Style.Normal);
							
							_consumableIPButton.onClick = () =>
							{
								// The region index is found by matching RegionID. FindIndex gives
								// -1 if nothing matches.
								MainSingleton.PlayerData.CurrentRegion = RegionsHelper.Config.items.FindIndex(region => region.RegionID == missionData.RegionID);
								MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
								var mis = MainSingleton.NUI.GetComponentInChildren<MissionsScreen>();
								if(mis) {
									mis.SelectMission(missionData);
								}

							};
						}
					}
				}
			}
			else
			{
				// The button is set up and wired even when no default price is available; it is
				// simply hidden then.
				_consumableButton.gameObject.SetActive (item.IsDefaultPriceAvailable());
				_consumableButton.SetupWithBasePrice(item);
				
				_consumableButton.onClick = () =>
				{
					MainSingleton.VIPEventsService.BlockRewardsPopups(true);
					var count = item.GetCountInPlayersInventory();
					item.Purchase();
					// Success is judged by the inventory count rising, for example from 3 to 5.
					if (count < item.GetCountInPlayersInventory())
					{
						AnimatePurchase();
					}
				};					
			}
		}

		// A mystery box always gets the button, in Normal style, labelled with its price.
		if (item is MysteryBoxShopItem)
		{
			var boxShopItem = item as MysteryBoxShopItem;

			_consumableButton.SetText(Zenmetor.Localization.Strings.GetString("EXAMINE"));
			_consumableButton.gameObject.SetActive(true);
			_consumableButton.SetStyle(UIMainButton.Style.Normal);
			_consumableButton.SetText(boxShopItem.price.ToString(), string.Empty);
			_consumableButton.onClick = () =>
			{
				// Hard currency is checked before soft currency. When the balance covers the
				// price, AddHardCurrency or AddSoftCurrency is called with the price and source,
				// then Purchase runs; otherwise the not-enough-money dialog opens.
				if (Utils.IsHardCurrency(boxShopItem.currency) && MainSingleton.PlayerData.HardCurrency >= boxShopItem.price)
				{
					MainSingleton.PlayerData.AddHardCurrency(boxShopItem.price, PlayerData.HCSource.MysteryBox, boxShopItem.id, "MB");
					item.Purchase();
				} 
				else if (Utils.IsSoftCurrency(boxShopItem.currency) && MainSingleton.PlayerData.SoftCurrency >= boxShopItem.price)
				{
					MainSingleton.PlayerData.AddSoftCurrency(boxShopItem.price, PlayerData.SCSource.MysteryBox, boxShopItem.id, "MB");
					item.Purchase();
				}
				else
				{
					MainSingleton.NUI.ShowNotEnoughMoney(null, boxShopItem.currency, boxShopItem.price);
				}
			};
		}		
	}

	/// <summary>
	/// Packs show their content panel. The preview is reset, and the mirror falls back to the
	/// default texture.
	/// </summary>
	private void SelectItem(PackShopItem item)
	{
		if (item == null)
		{
			SelectNoItem();
			return;
		}
		SetTitleText(null);
		SetNameText(item.name);
		SetMysteryBoxContent(false, null);
		SetPackContent(true, item);

        _shopItemImage.Reset();
        UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.DefaultTexture);
		
		bool m = true;
		if (m)
		{
			if (item.CanBeBought()) 
			{
				// Both buttons are hidden first, then only button1 is shown with the base price.
				_button1.gameObject.SetActive(false);
				_button2.gameObject.SetActive(false);
				
				// BASE OFFER 
				_button1.gameObject.SetActive(true);
				_button1.SetupWithBasePrice(item);
				
				_button1.onClick = () =>
				{
					MainSingleton.VIPEventsService.BlockRewardsPopups(true);
					item.Purchase();
					if (item.IsPurchased())
					{
						AnimatePurchase();
					}
				};
			}
		} 
		else 
		{
			_button1.gameObject.SetActive(false);
			_button2.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// This simply returns the item's own description for the given attribute id.
	/// </summary>
	private string GetSuitPieceAttributeDesc(SuitShopItem item, int attributeId)
	{
		return item.GetSuitPieceAttributeDesc(attributeId);
	}

	/// <summary>
	/// Outfits and single suit pieces use different setup paths. The mirror image is synced
	/// afterwards from whichever texture the preview ends up with.
	/// </summary>
	private void SelectItem(SuitShopItem item)
	{
		if (item.pieceType == SuitPieceType.OUTFIT)
			SelectSuitOutfit(item);
		else
			SelectSuitItem(item);

        if (_shopItemImage.itemTexture != null)
        {
            UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.itemTexture);
        }
        else
        {
            UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.DefaultTexture);
        }
	}
}
