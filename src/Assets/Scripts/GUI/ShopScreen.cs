/*
 * Drives the shop screen: it builds a horizontal strip of plates from a shop config group, tracks
 * which plate is selected, and switches the right-hand info panels to match that item. OnActivate
 * and OnDeactivate pair up their event subscriptions and reset the shared lists, the layout cursor
 * and the selection. Populate either filters the group's item references into item plates or turns
 * its subgroups into category plates. Both kinds are laid out left to right by advancing _gridX,
 * which Clear resets first. Selection comes from clicks, from OnDragFinished picking the plate
 * nearest the centre, or from FocusOnItem. lastGroupName and lastItemId let a repeated Populate or
 * Refresh land on the same item again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Zenmetor.Localization;

public sealed partial class ShopScreen : BaseHomeScreen
{
    /// <summary>
    /// Points every anchor under this screen at the NUI camera, sizes the pack strip to the screen,
    /// starts the selector glow animations and subscribes to drag and window events that
    /// OnDeactivate later removes.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();

        foreach (UIAnchor anchor in GetComponentsInChildren<UIAnchor>())
        {
			anchor.uiCamera = MainSingleton.NUI.uiCamera.camera;
		}

        foreach (UIAnchorCustom anchor in GetComponentsInChildren<UIAnchorCustom>())
        {
            anchor.uiCamera = MainSingleton.NUI.uiCamera.camera;
        }

        // Subscribed here and removed in OnDeactivate, so activation and deactivation must stay
        // paired or OnDragFinished would run once per extra subscription.
        _dragPanel.onDragFinished += new UIDraggablePanel.OnDragFinished(OnDragFinished);
        _dragPanel.dragEffect = UIDraggablePanel.DragEffect.None;

        {
            var packPosition = _packDragPanel.transform.localPosition;
            var packClip = _packDragPanel.GetComponent<UIPanel>().clipRange;

            // The new x uses the clip width from before it is overwritten two lines below, so this
            // order matters. Example: screen width 1280 and old clip width 600 give x = -337 +
            // (1280 - 460 - 600) / 2 = -227, and the new clip width is 820.
            packPosition.x = -337.0f + (UIUtil.ScreenWidth() - 460.0f - packClip.z) / 2.0f;
            _packDragPanel.transform.localPosition = packPosition;

            packClip.z = UIUtil.ScreenWidth() - 460.0f;
            _packDragPanel.GetComponent<UIPanel>().clipRange = packClip;
            _packDragPanel.GetComponent<UIPanel>().clipSoftness = Vector2.zero;
        }

        AlignShopItemImage(new Vector3(0.0f, 314.0f, 0.0f));

        // Shows or hides a component's object and, when it carries a UIAnimation, plays it for the
        // given number of loops.
        Action<Component, bool, int> AnimateSelection = delegate (Component component, bool flag, int numLoops)
        {
            component.gameObject.SetActive(flag);
            UIAnimation animation = component.gameObject.GetComponent<UIAnimation>();
            if (animation)
            {
                animation.Play(numLoops);
                animation.ForcePlay(); // This is needed!
            }
        };

        // Resolves a child by path through this class's GetComponent overload, then hands it to
        // AnimateSelection.
        Action<string, bool, int> AnimateSelectionEx = delegate (string path, bool flag, int numLoops)
        {
            Transform transform = null;
            GetComponent<Transform>(out transform, path);
            AnimateSelection(transform, flag, numLoops);
        };

        // The background lighting is given 0 loops, while the three glow pieces are given 9999.
        AnimateSelectionEx("Items/AnimationBottom/Selector/BackgroundLighting", true, 0);
        AnimateSelectionEx("Items/AnimationBottom/SelectorGlow/SelectionGlowLeft", true, 9999);
        AnimateSelectionEx("Items/AnimationBottom/SelectorGlow/SelectionGlowRight", true, 9999);
        AnimateSelectionEx("Items/AnimationBottom/SelectorGlow/SelectionGlowUp", true, 9999);

        // Removed again in OnDeactivate, so the window manager holds no handler from an inactive
        // screen.
        MainSingleton.NUI.windowManager.onWindowOpen += new Action<NUIWindow>(OnWindowOpen);
        MainSingleton.NUI.windowManager.onWindowClose += new Action<NUIWindow>(OnWindowClose);

        OnActivateLuckyWheel();
    }

    protected override void OnDeactivate()
    {
        // Resets the frame countdown to 4 so the next activation starts with the same value.
        _framesTilForceAlignShopItemImage = 4;

        _selector.gameObject.SetActive(false);
        _selectorGlow.gameObject.SetActive(false);

        _dragPanel.onDragFinished -= new UIDraggablePanel.OnDragFinished(OnDragFinished);

        _shopItemImage.Reset();
        UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.DefaultTexture);

        SetPackContent(false, null);

        base.OnDeactivate();

        MainSingleton.NUI.windowManager.onWindowOpen -= new Action<NUIWindow>(OnWindowOpen);
        MainSingleton.NUI.windowManager.onWindowClose -= new Action<NUIWindow>(OnWindowClose);

        // The null selection goes to the CommonShopItemPlate overload, which keeps lastItemId. A
        // later Populate of the same group can therefore still refocus that item.
        SelectPlate((CommonShopItemPlate)null);
        _shopElements.Clear();
        _panelOffscreenDisabler.Clear();
        _shopPlates.Clear();

        OnDeactivateLuckyWheel();
    }

    /// <summary>
    /// Runs when a drag ends. It finds the plate whose world x is closest to 0 and reselects it
    /// unless it is already selected and sitting within 0.005 of the viewport centre.
    /// </summary>
    void OnDragFinished()
    {
        BaseShopItemPlate listPlateCandidateEx = null;
        var minMetricEx = float.MaxValue;
        foreach (var plate in _shopPlates)
        {
            var dist = Mathf.Abs(plate.transform.position.x);
            if (dist < minMetricEx)
            {
                listPlateCandidateEx = plate;
                minMetricEx = dist;
            }
        }

        if (listPlateCandidateEx)
        {
            // With no current selection, the viewport point is set to the centre, so deltaX is 0
            // and only the item comparison decides.
            Vector3 vec = _selectedPlate != null ? MainSingleton.NUI.uiCamera.cachedCamera.WorldToViewportPoint(_selectedPlate.transform.position) : new Vector3(0.5f, 0.0f, 0.0f);
            float deltaX = vec.x - 0.5f;

            bool bCurrentPlate = false;

            if (_selectedPlate != null)
            {
                bCurrentPlate = _selectedPlate.item.nameId == ((listPlateCandidateEx as CommonShopItemPlate).item.nameId);
            }

            // Example: the same item drawn at viewport x 0.53 gives deltaX 0.03, which is at least
            // 0.005, so it is still reselected and scrolled to the centre.
            if (!bCurrentPlate || (Mathf.Abs(deltaX) >= 0.005f))
            {
                // This call resolves to the BaseShopItemPlate overload, which clears lastItemId
                // before recording the new plate's id.
                SelectPlate(listPlateCandidateEx);

                _scrollToSelectedPlate = true;
                _dragPanel.DisableSpring();
            }
        }
    }

    /// <summary>
    /// After an item's state changes, rebuilds every plate of the same item type, then reselects
    /// the current plate so the side panels redraw.
    /// </summary>
    void OnItemStateChange()
    {
        UpdatePlatesWithType(selectedPlate.item);
        SelectPlate(selectedPlate);
    }

    public void UpdatePlatesWithType(CommonShopItem item)
    {
        if((item != null) && (_shopPlates != null))
        {
            for (int i = 0; i < _shopPlates.Count; i++)
            {
                CommonShopItemPlate pl = _shopPlates[i] as CommonShopItemPlate;
                // Matches the exact runtime type, so a plate whose item is a derived type of
                // item's type is not updated.
                if ((pl != null) && (pl.item.GetType() == item.GetType()))
                {
                    pl.item.SetupShopPlate(pl);
                }
            }
        }
    }

    /// <summary>
    /// An empty itemId lets Populate choose the default plate, or reuse lastItemId when the group
    /// is the same as last time.
    /// </summary>
    public void Populate(string groupName)
    {
        Populate(groupName, string.Empty);
    }

    /// <summary>
    /// Depth-first search that checks root itself first, then returns the first matching descendant
    /// in child order, or null.
    /// </summary>
    GameObject FindChildEx(GameObject root, string childName)
    {
        if (root.name == childName)
            return root;

        int childCount = root.transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            GameObject child = FindChildEx(root.transform.GetChild(i).gameObject, childName);
            if (child)
                return child;
        }

        return null;
    }

    public void Populate(string groupName, string itemId)
    {
        // Temp fix to focus on needed item.
        if(lastGroupName == groupName)
            itemId = string.IsNullOrEmpty(itemId) ? lastItemId : itemId;
        // Recorded after the comparison above, so the check always compares against the previous
        // call's group.
        lastGroupName = groupName;

        if (_welcomeBlock != null)
            _welcomeBlock.gameObject.SetActive(false);

        _shopItemImage.Reset();

        GameObject logoWeapons = FindChildEx(_logo, "LogoWeapons");
        if (logoWeapons)
            logoWeapons.SetActive(groupName == "weapons");

        GameObject logoItems = FindChildEx(_logo, "LogoItems");
        if (logoItems)
            logoItems.SetActive(groupName == "items");

        // Sets the header texts and background for the three known groups. Any other group name is
        // shown as its own label.
        if (groupName == "weapons")
        {
            _storeLabel.text = Strings.GetString("WEAPON STORE");
            _categoryLabel.text = Strings.GetString("CHOOSE WEAPON CATEGORY");
            _background.gameObject.SetActive(false);
            _center.gameObject.SetActive(true);
        }
        else if (groupName == "items")
        {
            _storeLabel.text = Strings.GetString("SPECIAL STORE");
            _categoryLabel.text = Strings.GetString("CHOOSE CATEGORY");
            _background.gameObject.SetActive(false);
            _center.gameObject.SetActive(true);
        }
        else if (groupName == "suits")
        {
            _storeLabel.text = Strings.GetString("ARMOR STORE");
            _categoryLabel.text = Strings.GetString("CHOOSE CATEGORY");
            _background.gameObject.SetActive(true);
            _center.gameObject.SetActive(false);
        }
        else
        {
            _storeLabel.text = groupName;
            _categoryLabel.text = groupName;
            _background.gameObject.SetActive(true);
            _center.gameObject.SetActive(false);
        }

        // Clear removes the old elements and sets _gridX back to 0, so new plates start at the
        // left. _shopPlates is cleared separately because Clear does not touch it.
        Clear();

        _shopPlates.Clear();
        BaseShopItemPlate selectedEntry = null;
        ShopConfigGroup group = MainSingleton.ShopData.ShopConfig.FindGroup(groupName);
        if (group != null)
        {
            if (group.rawItemRefs != null)
            {
                bool isMainCompleted = TutorialRoot.IsMainCompleted();
                foreach (ShopConfigGroup.Reference r in group.rawItemRefs)
                {
                    // Until the main tutorial is completed, the packs group only keeps references
                    // whose id contains "tutorial", compared in lowercase.
                    if(!TutorialRoot.IsMainCompleted() && groupName == "packs" && !r.id.ToLower().Contains("tutorial")) continue; // TutorialPack first on start
                    PackShopItem packCurrentShopItem = r.item as PackShopItem;
                    List<ShopConfigItem> weaponItems = MainSingleton.ShopData.ShopConfig.GetItemsByType(typeof(WeaponShopItem));
                    // Also before the main tutorial is completed, skips any pack with a part whose
                    // reward id names a weapon item whose FirstRegionFromZero is not 0.
                    if(!isMainCompleted && groupName == "packs" && packCurrentShopItem.Parts.Find(it => weaponItems.Find(lIt => lIt.id == it.RewardId && lIt is WeaponShopItem && (lIt as WeaponShopItem).GetWeaponData().FirstRegionFromZero != 0) != null) != null) continue;
                    bool visible = r.visible.GetValueOrDefault(true);
                    // Starts from the item's own visibility and readiness, then lets purchase,
                    // sale or VIP reward status qualify it. The AND on the final step still
                    // requires r.item.readyToShow.
                    bool readyToShow = r.item.visible.GetValueOrDefault(true) && r.item.readyToShow;
                    readyToShow = readyToShow || ((r.item is WeaponShopItem) ? (r.item as WeaponShopItem).IsPurchased() : false);
                    readyToShow = readyToShow || ((r.item is SuitShopItem) ? (r.item as SuitShopItem).IsPurchased() : false);
                    readyToShow = readyToShow || ((r.item is PackShopItem) ? (r.item as PackShopItem).IsPurchased() : false);
                    readyToShow = readyToShow || ((r.item is PackShopItem) ? (r.item as PackShopItem).IsOnSale() : false);
                    readyToShow = readyToShow || ((r.item is SuitShopItem) ? (r.item as SuitShopItem).IsOnSale() : false);
                    readyToShow = readyToShow || ((r.item is CommonShopItem) ? (r.item as CommonShopItem).IsExclusiveVIPEventReward() : false);
                    readyToShow &= r.item.readyToShow;

                    // A mystery box with any free or reward spins left is marked ready even when
                    // readyToShow is false. AddItem still returns null for such an item, though,
                    // because it checks readyToShow itself.
                    if (r.item is MysteryBoxShopItem)
                    {
                        if (MainSingleton.PlayerData.GetMysteryBoxSpinCount((r.item as MysteryBoxShopItem).id + "_free") > 0
                            || MainSingleton.PlayerData.GetMysteryBoxSpinCount((r.item as MysteryBoxShopItem).id + "_reward") > 0)
                        {
                            readyToShow = true;
                        }
                    }

                    bool isWeapon = r.item != null && r.item is WeaponShopItem;
                    bool isPurchased = isWeapon && (r.item as WeaponShopItem).IsPurchased();
                    // True for every non-pack item. A pack qualifies when it is not justOnStart,
                    // or when it is justOnStart and IsOnSpecialActive returns true.
                    var isSpecialPack = packCurrentShopItem  == null ||
                        (packCurrentShopItem != null && (packCurrentShopItem.justOnStart == false ||
                                                         packCurrentShopItem.justOnStart == true && packCurrentShopItem.IsOnSpecialActive()));

                    // A purchased weapon passes even when its reference is hidden, but it is still
                    // dropped later if AddItem rejects it.
                    if ((visible && readyToShow) || isPurchased)
                    {
                        if (isSpecialPack)
                        {
                            var item = r.item as BaseShopItem;
                            var newPlate = AddItem(item);
                            if (newPlate == null) continue;
                            _shopPlates.Add(newPlate);
                            // The first plate added is the default selection. Later plates
                            // override it when their id equals itemId, or, with an empty itemId,
                            // when they are an equipped weapon or suit, so the last match wins.
                            if (selectedEntry == null)
                            {
                                selectedEntry = newPlate;
                            }

                            // && binds tighter than ||, so this reads as three separate
                            // alternatives.
                            if (itemId != string.Empty && r.item.id == itemId ||
                                itemId == string.Empty && item is WeaponShopItem && (item as WeaponShopItem).IsEquipped() ||
                                itemId == string.Empty && item is SuitShopItem && (item as SuitShopItem).IsEquipped())
                            {
                                selectedEntry = newPlate;
                            }
                        }
                    }
                }

                // Adds empty extender elements half a screen width past the last element and half
                // a screen width before the first, around the item strip.
                if (_shopElements.Count > 0)
                {
                    Vector3 offset = new Vector3(UIUtil.ScreenWidth() * 0.5f, 0.0f, 0.0f);
                    AddExtender(_shopElements[_shopElements.Count - 1].cachedTransform.localPosition + offset);
                    AddExtender(_shopElements[0].cachedTransform.localPosition - offset);
                }

                // The item strip uses a soft clip of 400 on both axes, while the category layout
                // below sets it back to 0.
                _itemsClipPanel.clipSoftness = new Vector2(400.0f, 400.0f);
                _itemsClipPanel.Refresh();
                _dragPanel.ResetPosition();
                _panelOffscreenDisabler.Init();
                _statsGrid.PlayAppearAnimation();

                // FocusOnItem both selects the plate and scrolls it to the centre.
                if (selectedEntry != null)
                {
                    FocusOnItem((selectedEntry as CommonShopItemPlate).item);
                }
                else
                    SelectPlate((CommonShopItemPlate)null);
            }

            // The nearest camera up the hierarchy clears only depth, so whatever is drawn beneath
            // it stays visible.
            Camera overlayCamera = Util.FindComponentUpwards<Camera>(gameObject);
            if (overlayCamera)
                overlayCamera.clearFlags = CameraClearFlags.Depth;

            if(group.groups != null)
            {
                // A subgroup is listed when its visible flag is true or unset. An explicit false
                // hides it.
                List<ShopConfigGroup> typesGroups = group.groups.FindAll(x => x.visible.GetValueOrDefault() || x.visible == null);
                if(typesGroups != null)
                {
                    var cnt = typesGroups.Count;
                    for(int i = 0; i < cnt; ++i)
                    {
                        var scGroup = typesGroups[i];
                        // A packs subgroup with no item list of its own borrows the packs subgroup
                        // of the "items" group, matched by id.
                        if(scGroup.id == "packs" && scGroup.rawItemRefs == null)
                        {
                            ShopConfigGroup allItemsGroup = MainSingleton.ShopData.ShopConfig.FindGroup("items");
                            if(allItemsGroup != null)
                            {
                                ShopConfigGroup itemsPacksGroup = allItemsGroup.groups.Find(x => x.id == scGroup.id);
                                if(itemsPacksGroup != null)
                                {
                                    scGroup = itemsPacksGroup;
                                }
                            }
                        }
                        // Every category plate except the last gets a right-hand separator line.
                        AddGroupItem(scGroup, cnt, i != cnt - 1);
                    }

                    // The category layout leaves nothing selected, so the side panels show the
                    // empty state.
                    SelectPlate((CommonShopItemPlate)null);

                    _itemsClipPanel.clipSoftness = new Vector2(0.0f, 0.0f);
                    _itemsClipPanel.Refresh();
                    _dragPanel.ResetPosition();

                    // Category plates are laid out from x = 0 and fill one screen width, so moving
                    // the panel left by half a screen centres the row. Example: width 1280 spans
                    // -640 to 640.
                    Util.SetLocalX(_dragPanel.transform, -UIUtil.ScreenWidth() / 2f);
                }
            }
        }

        // Keeps the drag panel's clip centred vertically at y = 0 after any repositioning above.
        UIPanel dragPanel = _dragPanel.GetComponent<UIPanel>();
        if (dragPanel)
        {
            var clip = dragPanel.clipRange;
            clip.y = 0f;
            dragPanel.clipRange = clip;
        }

        // The footers use 230 for the weapons, items and suits groups and 314 for all others.
        bool isSmallHeaderGroup = groupName == "weapons" || groupName == "items" || groupName == "suits";

        Util.SetScaleY(_footerBackground1, isSmallHeaderGroup ? 230 : 314);
        Util.SetScaleY(_footerBackground2, isSmallHeaderGroup ? 230 : 314);

        // The suits group shows the player model. It aligns the image lower, at 232, and mirrors
        // the model texture, or the default texture when none is available yet.
        if(groupName == "suits")
        {
            _needHideLogoOnCurrentScreen = false;
            _logo.SetActive(EnableShowLogo);

            AlignShopItemImage(new Vector3(0.0f, 232f, 0.0f));

            _shopItemImage.InitWithPlayerRoot();

            if ((_shopItemImage.itemTexture != null))
            {
                UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.itemTexture);
            }
            else
            {
                UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.DefaultTexture);
            }

            _suitOutfitAnchor.gameObject.SetActive(true);
            SetOutfitInfo(null, false);
        }
        else
        {
            AlignShopItemImage(new Vector3(0.0f, 314.0f, 0.0f));
        }
    }

    /// <summary>
    /// Populate with an empty itemId for the same group picks up lastItemId, so a refresh keeps the
    /// focused item where possible.
    /// </summary>
    public void Refresh()
    {
        Populate(lastGroupName);
    }

    /// <summary>
    /// Selects the first plate whose item or commonItem id equals item.id, then scrolls it to the
    /// viewport centre. Example: viewport x 0.75 on a 1280-wide screen moves the panel by -320.
    /// </summary>
    public void FocusOnItem(CommonShopItem item)
    {
        foreach (var plate in _shopPlates)
        {
            var weaponPlate = plate as CommonShopItemPlate;
            if (weaponPlate)
            {
                if ((weaponPlate.item != null && weaponPlate.item.id == item.id) ||
                    (weaponPlate.commonItem is CommonShopItem && weaponPlate.commonItem.id == item.id)) // VIP Event item (Player Profile)
                {
                    // Calls the CommonShopItemPlate overload directly, so lastItemId becomes this
                    // item's id without first being cleared.
                    SelectPlate(weaponPlate);

                    Vector3 vec = MainSingleton.NUI.uiCamera.cachedCamera.WorldToViewportPoint(_selectedPlate.transform.position);
                    float deltaX = vec.x - 0.5f;
                    _dragPanel.MoveRelative(new Vector3(-deltaX * UIUtil.ScreenWidth(), 0.0f, 0.0f));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Detaches every strip element and resets the layout cursor so the next build starts at x = 0.
    /// </summary>
    void Clear()
    {
        _panelOffscreenDisabler.Clear();
        _shopElements.ForEach(e => e.Remove());
        _shopElements.Clear();
        _gridX = 0.0f;
    }

    /// <summary>
    /// Places an empty element with a bare UITexture on the GUI layer. It is tracked in
    /// _shopElements, so Clear removes it with the plates.
    /// </summary>
    void AddExtender(Vector3 pos)
    {
        NUIElement element = AttachElement<NUIElement>(null, _shopGrid);
        element.name = "Extender";
        element.cachedTransform.localPosition = pos;
        element.gameObject.layer = Const.GUILayer;
        element.gameObject.AddComponent<UITexture>();

        _shopElements.Add(element);
    }

    void AddVerticalSeparator(float height, float alpha)
    {
    }

    /// <summary>
    /// Returns null for a null item or one that is not readyToShow. Otherwise it instantiates the
    /// item's plate prefab, wires up clicks and dragging, and places the plate at the layout
    /// cursor.
    /// </summary>
    BaseShopItemPlate AddItem(BaseShopItem item)
    {
        if (item == null)
        {
            return null;
        }
        if (!item.readyToShow)
        {
            return null;
        }

        BaseShopItemPlate plate = AttachElement<BaseShopItemPlate>("Plates/" + item.GetShopPrefabPath(), _shopGrid);
        plate.Init(item);
        // Clicking a plate only reselects when it differs from the current selection, so repeated
        // clicks do not rebuild the panels.
        plate.onClick = delegate(BaseShopItem item_)
        {
            if (selectedPlate != plate)
            {
                SelectPlate(plate);
            }
        };
        UIBaseButton button = plate.GetComponent<UIBaseButton>();
        if (button)
        {
            button.isDisabled = false;
        }
        UIDragPanelContents dragPanelContents = plate.GetComponent<UIDragPanelContents>();
        // Plates whose prefab has no draggable panel are attached to this screen's drag panel, so
        // dragging on a plate scrolls the strip.
        if (dragPanelContents && dragPanelContents.draggablePanel == null)
        {
            dragPanelContents.draggablePanel = _dragPanel.GetComponent<UIDraggablePanel>();
        }

        float width = plate.GetWidth();
        float height = plate.GetHeight();

        AddVerticalSeparator(height, 1.0f);

        // Centres the plate at half its width past the cursor, then advances the cursor. Example:
        // widths 200 and 300 give centres 100 and 350 and leave _gridX at 500.
        Util.SetLocal(plate.cachedTransform, _gridX + width / 2.0f, 0.0f, -10.0f);
        _gridX += width;

        // Only the first three elements animate in, with delays of 0.2, 0.55 and 0.9 seconds.
        if (_shopElements.Count < 3)
        {
            plate.PlayAppearAnimation(0.2f + _shopElements.Count * 0.35f);
        }

        _shopElements.Add(plate);

        return plate;
    }

    /// <summary>
    /// Builds one category plate that is a screen width divided by the category count wide.
    /// Clicking it closes this screen with an animation and reopens the shop on that subgroup's id.
    /// </summary>
    void AddGroupItem(ShopConfigGroup scGroup, int weaponTypeCount, bool addLine)
    {
        WeaponTypePlate plate = AttachElement<WeaponTypePlate>("Plates/WeaponTypePlate", _shopGrid);
        plate.Init(scGroup);
        plate.onClick = delegate(BaseShopItem item)
        {
            AnimationClose(delegate
            {
                MainSingleton.NUI.OpenShopScreen(_toThisBackAction, null, scGroup.id);
            });
        };
        plate.SetWidth(UIUtil.ScreenWidth() / weaponTypeCount);
        plate.SetItemId(scGroup.id, scGroup.nameId, scGroup.color);

        UIBaseButton button = plate.GetComponent<UIBaseButton>();
        if (button)
        {
            button.isDisabled = false;
        }

        float width = plate.GetWidth();

        plate.lineRight.enabled = addLine;
        // The back glow is disabled when the group colour string contains "FFFFFF".
        plate.glowBack.enabled = !scGroup.color.Contains("FFFFFF");

        Util.SetLocal(plate.cachedTransform, _gridX + width / 2.0f, 0.0f, -10.0f);
        _gridX += width;

        // Unlike item plates, every category plate animates, each with a delay 0.35 seconds longer
        // than the one before.
        plate.PlayAppearAnimation(0.2f + _shopElements.Count * 0.35f);

        _shopElements.Add(plate);
    }

    /// <summary>
    /// Clears lastItemId first, so a plate that is not a CommonShopItemPlate arrives as null and
    /// leaves lastItemId empty.
    /// </summary>
    void SelectPlate(BaseShopItemPlate plate)
    {
        lastItemId = string.Empty;
        SelectPlate(plate as CommonShopItemPlate);
    }

    void SelectPlate(CommonShopItemPlate plate)
    {
        // A null plate keeps the previous lastItemId.
        lastItemId = plate != null ? plate.item.id : lastItemId;

        _rightAnchor.gameObject.SetActive(plate is WeaponShopItemPlate | plate is SuitShopItemPlate);

        CommonShopItem commonItem = ((plate != null) ? (plate.item) : null);
        // Each right-hand panel matches one item kind. Packs choose between the single- and
        // double-priced panels by whether currency2 is empty, mystery boxes are excluded from the
        // consumable panel, and suits split on the OUTFIT piece type. A null item hides all of
        // them.
        _rightAnchor.gameObject.SetActive(commonItem is WeaponShopItem);
        _packRightAnchor.gameObject.SetActive((commonItem is PackShopItem) && string.IsNullOrEmpty(commonItem.currency2));
        _doublePricedPackRightAnchor.gameObject.SetActive((commonItem is PackShopItem) && !string.IsNullOrEmpty(commonItem.currency2));
        _consumableRightAnchor.gameObject.SetActive((commonItem is ConsumableShopItem) && !(commonItem is MysteryBoxShopItem));
        _suitItemAnchor.gameObject.SetActive((commonItem is SuitShopItem) && !((commonItem as SuitShopItem).pieceType == SuitPieceType.OUTFIT));
        _suitOutfitAnchor.gameObject.SetActive((commonItem is SuitShopItem) && ((commonItem as SuitShopItem).pieceType == SuitPieceType.OUTFIT));


        selectedPlate = plate;

        // Cleanup
        _statsGrid.ClearStats();

        // Starts true for any item, then is forced false for consumables, weapons, suits and
        // packs. It is true only for a non-null item of another type, and it drives the
        // background.
        _needHideLogoOnCurrentScreen = !(commonItem == null);

        if ((commonItem is ConsumableShopItem))
        {
            _needHideLogoOnCurrentScreen = false;
        }
        if ((commonItem is WeaponShopItem))
        {
            _needHideLogoOnCurrentScreen = false;
        }

        if ((commonItem is SuitShopItem))
        {
            _needHideLogoOnCurrentScreen = false;
        }
        if (commonItem is PackShopItem)
        {
            _needHideLogoOnCurrentScreen = false;
        }

        _background.gameObject.SetActive(_needHideLogoOnCurrentScreen);
        _logo.SetActive(EnableShowLogo);

        UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.DefaultTexture);

        if (commonItem != null) {
            _prevIsOnSale = commonItem.IsOnSale();
        }

        // Dispatches to the SelectItem overload for the item's type. A consumable matches before
        // the pack and suit checks, and an item of any other type only gets RefreshPanel.
        if (commonItem == null)
        {
            SelectNoItem();
        }
        else if (commonItem is WeaponShopItem)
        {
            SelectItem(commonItem as WeaponShopItem);
        }
        else if (commonItem is ConsumableShopItem)
        {
            SelectItem(commonItem as ConsumableShopItem);
        }
        else if (commonItem is PackShopItem)
        {
            SelectItem(commonItem as PackShopItem);
        }
        else if (commonItem is SuitShopItem)
        {
            SelectItem(commonItem as SuitShopItem);
        }

        RefreshPanel();
    }

    /// <summary>
    /// Resets the preview image, the texts, and the pack and mystery box content, and hides both
    /// action buttons.
    /// </summary>
    void SelectNoItem()
    {
        _shopItemImage.Reset();
        UIUtil.SetTexture(_shopItemMirrorImage, _shopItemImage.DefaultTexture);
        SetNameText(null);
        SetTitleText(null);
        SetMysteryBoxContent(false, null);
        SetPackContent(false, null);
        SetPower(null);
        _button1.gameObject.SetActive(false);
        _button2.gameObject.SetActive(false);

        _logo.SetActive(EnableShowLogo);
    }

    /// <summary>
    /// Once the preview finishes downloading, reselects whichever item the image holds, checking
    /// the weapon before the suit, so the panels pick up the loaded texture.
    /// </summary>
    void OnShopItemDownloadingComplete()
    {
        if (_shopItemImage)
        {
            if (_shopItemImage.weaponShopItem != null)
            {
                SelectItem(_shopItemImage.weaponShopItem);
            }
            else if (_shopItemImage.suitItem != null)
            {
                SelectItem(_shopItemImage.suitItem);
            }
        }
    }

    /// <summary>
    /// Only waits until the end of the current frame.
    /// </summary>
    IEnumerator PlayAnimatePurchase()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Returns early when nothing is selected or the selected plate has no item.
    /// </summary>
    void AnimatePurchase()
    {
        if (selectedPlate == null)
        {
            return;
        }

        if (selectedPlate.item == null)
        {
            return;
        }

        StartCoroutine(PlayAnimatePurchase());
    }
}
