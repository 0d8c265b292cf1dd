/*
 * Shows an upgrade tree for either a weapon or the player's stats. It builds one plate per tree
 * node and one branch per parent-child link inside a horizontally clipped draggable panel, then
 * selects a default plate and scrolls to it. Selecting a plate fills the description, price
 * buttons, timer and stats grid from that plate's node and state. Each frame, Update polls the
 * plates for state changes and plays a result text for the selected plate. Once no text animation
 * runs, it re-evaluates plate and branch states and refreshes the selection, countdown and smooth
 * scroll. While active, the screen subscribes to upgrade-complete messages, which drive a final
 * overlay animation whose out-animations re-enable reward popups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;


/// <summary>
/// Derives from BaseHomeScreen, whose OnActivate and OnDeactivate hooks are used here for message
/// subscription and tree cleanup.
/// </summary>
public sealed class UpgradeScreen : BaseHomeScreen {
    /// <summary>
    /// Opens this screen through the NUI window system and returns the instance.
    /// </summary>
    public static UpgradeScreen Open() {
        return NUIWindow.Open<UpgradeScreen>();
    }

    //---------------------------------------------------------------------
    public float colSpacing = 300.0f;
    public float rowSpacing = 300.0f;
    /// <summary>
    /// Width that RepositionButtons gives to both buttons, whether one or two are visible.
    /// </summary>
    public float buttonsWidth = 400.0f;

    //---------------------------------------------------------------------
    private UIDraggablePanel				_dragPanel;
	/// <summary>
	/// Added to the draggable panel in Awake; OpenTree calls Init after plates exist, and Clear
	/// resets it together with plate removal.
	/// </summary>
	private UIPanelOffscreenDisabler		_panelOffscreenDisabler;
	/// <summary>
	/// Entity the open tree belongs to; it is set before the tree is built so each plate's Init
	/// receives it.
	/// </summary>
	private string                         _entityId;
    private UnityEngine.Transform	        _treeContainer;
    /// <summary>
    /// Per-upgrade-type settings handed to every plate and used to pick the completion overlay's
    /// icon.
    /// </summary>
    public UpgradeNodesSettings			    settings;

    /// <summary>
    /// Description block in the lower centre, refilled on every selection and stacked vertically by
    /// RepositionNodeDescription.
    /// </summary>
    private UISprite						_infoIcon;
    private UILabel							_infoNameLabel;
    private UILabel							_infoDescrLabel;
    private UILabel							_infoStatsLabel;
    private UILabel							_infoCooldownLabel;
    private UnityEngine.Transform           _timeInfo;
    
    private UILabel							_completedLabel;
    private UILabel							_lockedLabel;
    private UISprite						_lockedIcon;
    
    private UILabel							_titleLabel;
    private UILabel							_regionLabel;
    private UILabel							_powerLabel;
    private UISprite						_powerIcon;
    private UITexture						_regionFlag;
    private UISprite						_flagFrame;
    
    private StatsGrid						_statsGrid;
    
    private UIMainButton					_button1;
    private UIMainButton					_button2;
    
    /// <summary>
    /// Timer group under RightDown; its visibility is toggled through the parent of _timerIcon, and
    /// _timerTime is rewritten each frame by Update.
    /// </summary>
    private UILabel							_timerTitle;
    private UILabel							_timerTime;
    private UISprite						_timerIcon;
    private UILabel							_timerCompleteNow;
    
    private UnityEngine.Transform			_upgradeAnimationTransform;

    private UnityEngine.Transform           _upgradePlateTransform;
    private UISprite						_upgradePlateIcon;
    private UILabel							_upgradeLable;
    /// <summary>
    /// Pressing this background skips or starts the final-upgrade overlay animations, see
    /// OnPressBackground.
    /// </summary>
    private UIBaseButton					_backgroundButton;
    /// <summary>
    /// Fields from here down belong to the overlay shown after an upgrade completes;
    /// InitFinalUpgradeAnimation fills them and null-checks most of them.
    /// </summary>
    private UILabel                         _nameLabelCompleteUpgradeAnimation;
    private ShopItemImage  _itemImageCompleteUpgradeAnimation;
    private UILabel                         _regionCompleteUpgradeAnimation;
    private UITexture						_regionFlagCompleteUpgradeAnimation;
    private UILabel							_powerCompleteUpgradeAnimation;
    private UITexture						_flagFrameUpgradeAnimation;

    //---------------------------------------------------------------------
    public UIDraggablePanel dragPanel {
        get {
            return _dragPanel;
        }
    }
    public string currentEntity {
        get {
            return _entityId;
        }
    }
    /// <summary>
    /// Result-text animations started by PlayTextAnimation; while any of them plays, Update holds
    /// back re-evaluating plate states.
    /// </summary>
    private UIAnimationList _currentAnimations = new UIAnimationList(16);
    /// <summary>
    /// Animations with id "Final" found under Center in Awake, played when an upgrade of the open
    /// weapon completes.
    /// </summary>
    private UIAnimationList _finalUpgradsAnim = new UIAnimationList(16);
    /// <summary>
    /// Animations with id "FinalOut"; each gets OnFinishAnimation as its finish handler, so reward
    /// popups are re-enabled when they end.
    /// </summary>
    private UIAnimationList _outFinalUpgradsAnim = new UIAnimationList(16);
    /// <summary>
    /// One plate per tree node, keyed by node data; AddNodeTraverse looks nodes up here so a node
    /// reached from several parents gets a single plate.
    /// </summary>
    private Dictionary<UpgradeTreeData.NodeData,UpgradeTreeNodePlate> _nodePlates 
        = new Dictionary<UpgradeTreeData.NodeData, UpgradeTreeNodePlate>(32);
    /// <summary>
    /// One branch per parent-child edge, so a node with two parents has one plate but two branches.
    /// </summary>
    private List<UpgradeTreeBranch> _branches = new List<UpgradeTreeBranch>(64);
    /// <summary>
    /// When true, Update eases the panel toward the selected plate every frame until it is centred
    /// or the user drags.
    /// </summary>
    private bool				_scrollToSelectedPlate = false;
    private UpgradeTreeNodePlate	_selectedPlate;
    public UpgradeTreeNodePlate selectedPlate {
        get {
            return _selectedPlate;
        } set {
            // The previous plate is deselected only when it differs from the new one, so
            // reassigning the same plate keeps it highlighted.
            if (_selectedPlate != null && _selectedPlate != value) {
                _selectedPlate.selected = false;
            }
            _selectedPlate = value;
            if (_selectedPlate != null) {
                _selectedPlate.selected = true;
            }
            // Any selection change cancels a pending auto-scroll, which is why
            // SelectDefaultUpgrade calls FocusOnPlate only after SelectPlate.
            _scrollToSelectedPlate = false;
        }
    }
    //---------------------------------------------------------------------
    private void Awake() {
        // Components are resolved by hierarchy path, so these strings must match the prefab
        // layout.
        _dragPanel = transform.Find("Items/List").GetComponent<UIDraggablePanel>();
        _treeContainer = transform.Find("Items/List/Tree");

        GetComponent(ref _statsGrid, "LeftDown/StatsGrid");
        // The grid is initialised here, before any AddStat call from AddStats.
        _statsGrid.Init(4, "StatsInfoElementUpdate");

        GetComponent(ref _button1,      "RightDown/Buttons/Button1");
        GetComponent(ref _button2,      "RightDown/Buttons/Button2");

        GetComponent(ref _upgradePlateIcon, "Center/UpgradeComplete/MainPart/UpgradePlate/UpgradeTreeNodePlate/Icon");
        GetComponent(ref _upgradeLable, "Center/UpgradeComplete/MainPart/UpgradeLabel/Label");

        // The Center anchor is optional; without it both overlay animation lists stay empty.
        UIAnchor Center = null;
        GetComponent(ref Center, "Center");
        if(Center != null) {
            UIAnimationUtil.GetAllUIAnimationsByIdInChildren(Center, "Final", (UIAnimation a) => { _finalUpgradsAnim.Add(a); });
            UIAnimationUtil.GetAllUIAnimationsByIdInChildren(Center, "FinalOut", (UIAnimation a) => 
            { 
                a.onFinish = OnFinishAnimation; 
                _outFinalUpgradsAnim.Add(a); 
            });
        }

        GetComponent(ref _infoIcon,         "CenterDown/Description/Icon");
		GetComponent(ref _infoNameLabel,    "CenterDown/Description/Name");
        GetComponent(ref _infoDescrLabel,   "CenterDown/Description/Descr");
        GetComponent(ref _infoStatsLabel,   "CenterDown/Description/Stats");
        GetComponent(ref _infoCooldownLabel, "CenterDown/Description/TimeInfo/State");
        _timeInfo = transform.Find("CenterDown/Description/TimeInfo");
        
        GetComponent(ref _completedLabel,   "RightDown/CompletedLabel/Label");
        GetComponent(ref _lockedLabel,      "RightDown/LockedLabel/Label");
        GetComponent(ref _lockedIcon,       "RightDown/LockedIcon");
        
        GetComponent(ref _titleLabel,       "LeftDown/WeaponDescr/TitleLabel");
        GetComponent(ref _regionLabel,      "LeftDown/WeaponDescr/RegionLabel");
        GetComponent(ref _powerLabel,       "LeftDown/WeaponDescr/PowerLabel");
        GetComponent(ref _powerIcon,        "LeftDown/WeaponDescr/PowerIcon");
        GetComponent(ref _regionFlag,       "LeftDown/WeaponDescr/RegionIcon");
        GetComponent(ref _flagFrame,        "LeftDown/WeaponDescr/RegionFrame");

        GetComponent(ref _timerTitle,       "RightDown/Timer/TitleLabel/Label");
        GetComponent(ref _timerTime,        "RightDown/Timer/TimeLabel");
        GetComponent(ref _timerIcon,        "RightDown/Timer/TimeIcon");
        GetComponent(ref _timerCompleteNow, "RightDown/Timer/CompleteNowLabel/Label");

        GetComponent(ref _backgroundButton, "Center/Background/Background");

        GetComponent(ref _nameLabelCompleteUpgradeAnimation, "Center/UpgradeComplete/MainPart/MainPlate/MysteryBoxItem/Local/Panel1/Name");
        GetComponent(ref _itemImageCompleteUpgradeAnimation, "Center/UpgradeComplete/MainPart/MainPlate/MysteryBoxItem/Local/Panel2/ShopItemImage");
        GetComponent(ref _regionCompleteUpgradeAnimation, "Center/UpgradeComplete/MainPart/MainPlate/MysteryBoxItem/Local/Panel1/Region");
        GetComponent(ref _regionFlagCompleteUpgradeAnimation, "Center/UpgradeComplete/MainPart/MainPlate/MysteryBoxItem/Local/Panel1/RegionBackground");
        GetComponent(ref _powerCompleteUpgradeAnimation, "Center/UpgradeComplete/MainPart/MainPlate/MysteryBoxItem/Local/Panel1/Power");
        GetComponent(ref _flagFrameUpgradeAnimation, "Center/UpgradeComplete/MainPart/MainPlate/MysteryBoxItem/Local/Panel1/FlagFrame");

        // Background presses drive the overlay sequence handled in OnPressBackground.
        _backgroundButton.onPress = OnPressBackground;

        _timerTitle.text = Zenmetor.Localization.Strings.GetString("IN PROGRESS:");
        _timerCompleteNow.text = Zenmetor.Localization.Strings.GetString("COMPLETE NOW");

		// Clips the tree panel to the full screen width while keeping its current clip height. The
		// horizontal softness is half that height minus 260, so a height of 1000 gives 240, and
		// the vertical softness is 40.
		UIPanel p = _dragPanel.GetComponent<UIPanel>();
		p.clipRange = new UnityEngine.Vector4(0.0f, 0.0f, UIUtil.ScreenWidth(), p.clipRange.w);
		p.clipSoftness = new UnityEngine.Vector2(p.clipRange.w / 2.0f - 260.0f, 40.0f);
		// The disabler is attached once here; OpenTree re-initialises it for each new tree.
		_panelOffscreenDisabler = _dragPanel.gameObject.AddComponent<UIPanelOffscreenDisabler>();
    }

    /// <summary>
    /// Acts only on press-down. If the Final animations are playing, they jump to their end.
    /// Otherwise, when no FinalOut animation reports playing, their start delay is set to zero. In
    /// the remaining case the FinalOut animations jump to their end.
    /// </summary>
    public void OnPressBackground(bool pressed)
    {
        if(pressed == false)
            return;

         if(_finalUpgradsAnim.IsPlaying())
         {
             _finalUpgradsAnim.ForEach((UIAnimation a) => { a.Time = a.totalDuration; });
         }
         else if(_outFinalUpgradsAnim.IsPlaying() == false)
         {
             _outFinalUpgradsAnim.ForEach((UIAnimation a) => { a.delayBeforeStart = 0; });
         }
         else
         {
             _outFinalUpgradsAnim.ForEach((UIAnimation a) => { a.Time = a.totalDuration; });
         }
    }

    /// <summary>
    /// Finish handler of every FinalOut animation; it turns reward-popup blocking off through the
    /// VIP events service.
    /// </summary>
    private void OnFinishAnimation()
    {
        MainSingleton.VIPEventsService.BlockRewardsPopups(false);
    }

    /// <summary>
    /// Button styles are set once; the first button is Normal and the second Positive.
    /// </summary>
    private void Start() {
        _button1.SetStyle(UIMainButton.Style.Normal);
        _button2.SetStyle(UIMainButton.Style.Positive);
    }

    //---------------------------------------------------------------------
    override protected void OnActivate()
    {
        base.OnActivate();
        // The subscription is paired with the unsubscribe in OnDeactivate.
        GameMessenger.Subscribe(GameMessenger.Messages.UpgradeComplete, this);
    }

    override protected void OnDeactivate()
    {
        // Clearing before base deactivation destroys every plate and branch, so the next open
        // rebuilds the tree from scratch.
        Clear();
        base.OnDeactivate();
        GameMessenger.Unsubscribe(GameMessenger.Messages.UpgradeComplete, this);
    }

    /// <summary>
    /// Returns early unless a weapon tree is open and both the upgrade's entity id and tree id
    /// match it, so stats trees never show the overlay. On a match it sets the overlay icon from
    /// the node's upgrade type, builds the summary text, starts both animation lists together and
    /// plays the reward sound one second later.
    /// </summary>
    public void OnUpgradeComplete(UpgradeManager.Upgrade upgrade) 
    {
        string treeId = _weaponItem != null ? _weaponItem.GetUpgradeTreeId() : null;
        if (string.IsNullOrEmpty(treeId) || !upgrade.entityId.Equals(_weaponItem.id) || !upgrade.treeId.Equals(treeId))
            return;
        
        UpgradeTreeData treeData = null;
        // If the tree data is not found, nothing is shown.
        if (MainSingleton.UpgradeManager.GetUpgradeTreeDataByTreeId(treeId, out treeData))
        {
            UpgradeTreeData.NodeData nodeData = treeData.GetNode(upgrade.nodeId);
            UpgradeTreeData.UpgradeType upgradeType = nodeData.GetUpgradeType();

            _upgradePlateIcon.spriteName = settings.GetSetting(upgradeType).iconName;

            // Walks every stats type in enum order; each type with a positive GUI add value
            // contributes text such as "+5 Damage". A space is put before every entry except the
            // first enum value.
            System.Array arr = System.Enum.GetValues(typeof(UpgradeTreeData.UpgradeStatsType));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < arr.Length; i++)
            {
                UpgradeTreeData.UpgradeStatsType statsType = (UpgradeTreeData.UpgradeStatsType)arr.GetValue(i);
                float val = nodeData.GetUpgradeGUIParamAdd(statsType);

                if (val > 0)
                {
                    if (i != 0) sb.Append(" ");
                    sb.AppendFormat("+{0} {1}", nodeData.GetUpgradeGUIParamAdd(statsType), GetStatsTypeName(statsType));
                }
            }
            _upgradeLable.text = sb.ToString();

            _finalUpgradsAnim.Play();
            _outFinalUpgradsAnim.Play();
            // Unity's Invoke calls PlayUpgradeSound by its name string, so renaming that method
            // would stop the sound without a compile error.
            Invoke("PlayUpgradeSound", 1.0f);
        }
    }

    private void PlayUpgradeSound()
    {
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_STORE_MYSTERY_BOX_REWARD_BEGIN);
    }

    /// <summary>
    /// Returns a localized display name for a stats type; types not listed return an empty string
    /// and so appear without a name in the summary.
    /// </summary>
    public static string GetStatsTypeName(UpgradeTreeData.UpgradeStatsType type)
    {
        switch (type)
        {
            case UpgradeTreeData.UpgradeStatsType.Power:
                return Zenmetor.Localization.Strings.GetString("Power");
            case UpgradeTreeData.UpgradeStatsType.Damage:
                return Zenmetor.Localization.Strings.GetString("Damage");
            case UpgradeTreeData.UpgradeStatsType.Recoil:
                return Zenmetor.Localization.Strings.GetString("Recoil");
            case UpgradeTreeData.UpgradeStatsType.ClipSize:
                return Zenmetor.Localization.Strings.GetString("ClipSize");
            case UpgradeTreeData.UpgradeStatsType.Zoom:
                return Zenmetor.Localization.Strings.GetString("Zoom");
            case UpgradeTreeData.UpgradeStatsType.Sway:
                return Zenmetor.Localization.Strings.GetString("Sway");
            case UpgradeTreeData.UpgradeStatsType.FireRate:
                return Zenmetor.Localization.Strings.GetString("FireRate");
            case UpgradeTreeData.UpgradeStatsType.ProjectileSpeed:
                return Zenmetor.Localization.Strings.GetString("Projectile Speed");
            case UpgradeTreeData.UpgradeStatsType.Radius:
                return Zenmetor.Localization.Strings.GetString("Radius");
            default:
                return string.Empty;
        }
    }
    

    //---------------------------------------------------------------------
    private WeaponShopItem _weaponItem;
    /// <summary>
    /// Remembering the weapon switches SelectPlate, AddStats, Refresh and OnUpgradeComplete into
    /// weapon mode before the tree is built.
    /// </summary>
    public void OpenTree(WeaponShopItem weaponItem) {
        _weaponItem = weaponItem;
        OpenTree(weaponItem.GetUpgradeTreeId(), weaponItem.GetUpgradeTreeEntity());
    }
    /// <summary>
    /// Clearing _weaponItem selects stats mode: the title shows suit upgrade totals, and no stats
    /// grid or final overlay is filled.
    /// </summary>
    public void OpenStatsTree() {
        _weaponItem = null;
        OpenTree(MainSingleton.PlayerData.StatsTreeId, MainSingleton.PlayerData.StatsEntityId);
    }

	/// <summary>
	/// Rebuild order matters. Plates are created recursively from the root before branches are
	/// repositioned, because branches join placed plates. The panel is refreshed and reset before
	/// SelectDefaultUpgrade, because FocusOnPlate measures the plate's on-screen position. The
	/// golden frame shows only for a weapon with goldenBorder set.
	/// </summary>
	private void OpenTree(string treeId, string entityId) {
		_entityId = entityId;
		Clear();

		UpgradeTreeData treeData;
		MainSingleton.UpgradeManager.GetUpgradeTreeDataByTreeId(treeId, out treeData);
		AddNodeTraverse(treeData.rootNode);

		_dragPanel.panel.clipping = UIDrawCall.Clipping.SoftClip;
		_panelOffscreenDisabler.Init();
		Reposition();
		_dragPanel.panel.Refresh();
		_dragPanel.ResetPosition();
		SelectDefaultUpgrade();
        _statsGrid.PlayAppearAnimation();
        _flagFrame.gameObject.SetActive(_weaponItem != null && _weaponItem.goldenBorder);
    }

    /// <summary>
    /// Depth-first build. It creates, parents, initialises and places the plate for this node, then
    /// for each child reuses an existing plate or recurses. It adds a branch from this plate to the
    /// child's and returns this node's plate. With default spacing, posCol 3 and posRow 2 give
    /// local position 900, 300, -15.
    /// </summary>
    private UpgradeTreeNodePlate AddNodeTraverse(UpgradeTreeData.NodeData node) {
		UpgradeTreeNodePlate upgradePlate = UpgradeTreeNodePlateCommon.Create();

        upgradePlate.cachedTransform.SetParent(_treeContainer);
		Util.Reset(upgradePlate.cachedTransform);
		upgradePlate.Init(node, _entityId, settings);
		upgradePlate.onClick = SelectPlate;
		Util.SetLocal(upgradePlate.cachedTransform, upgradePlate.node.posCol * colSpacing, (upgradePlate.node.posRow - 1) * rowSpacing, -15.0f);

		// The node is registered before its children are visited, so a child that links back to an
		// already built node finds its plate instead of recursing again.
		_nodePlates.Add(node, upgradePlate);
        foreach (var child in node.childs) 
        {
            UpgradeTreeNodePlate childPlate;
            _nodePlates.TryGetValue(child, out childPlate);
            if (childPlate == null) 
            {
                childPlate = AddNodeTraverse(child);
            }

		    UpgradeTreeBranch branch = NUIElement.Create<UpgradeTreeBranch>("UpgradeTreeBranch");
		    branch.transform.SetParent(_treeContainer);
		    Util.Reset(branch.transform);
		    branch.Init(upgradePlate, childPlate);

		    _branches.Add(branch);
        }
		return upgradePlate;
	}

	/// <summary>
	/// Each branch recomputes its geometry from the two plates it joins, so this must run after the
	/// plates are placed.
	/// </summary>
	private void Reposition() {
		foreach (var pair in _branches) {
			pair.Reposition();
		}
	}

	/// <summary>
	/// Removes every plate and branch object, empties both collections and resets the offscreen
	/// disabler; _selectedPlate is not reset here, and the next SelectDefaultUpgrade replaces it.
	/// </summary>
	private void Clear() {
		foreach (var pair in _nodePlates) {
			pair.Value.Remove(true);
		}
		foreach (var pair in _branches) {
			pair.Remove(true);
		}
		_nodePlates.Clear();
		_branches.Clear();
		_panelOffscreenDisabler.Clear();
	}

	/// <summary>
	/// Converts the plate's position to viewport x, where 0.5 is screen centre. A plate right of
	/// centre arms the auto-scroll. The panel is then moved at once by the pixel distance to
	/// centre: x 0.75 on a 1280-wide screen gives delta 0.25 and a move of -320.
	/// </summary>
	private void FocusOnPlate(UpgradeTreeNodePlate plate) {

		UnityEngine.Vector3 viewPoint = MainSingleton.NUI.uiCamera.cachedCamera.WorldToViewportPoint(plate.cachedTransform.position);
		
		if (viewPoint.x > 0.5) {
			_scrollToSelectedPlate = true;
		}

		UnityEngine.Vector3 viewPoint2 = MainSingleton.NUI.uiCamera.cachedCamera.WorldToViewportPoint(plate.cachedTransform.position);
		float delta = viewPoint2.x - 0.5f;
		float magnitude = UnityEngine.Mathf.Abs(delta * UIUtil.ScreenWidth());
		_dragPanel.MoveRelative(new UnityEngine.Vector3(-UnityEngine.Mathf.Sign(delta) * magnitude, 0, 0));
	}

	/// <summary>
	/// Only the result-text animations count here; the final overlay lists are not checked.
	/// </summary>
	private bool IsAnyAnimationPlaying() {
		return _currentAnimations.IsPlaying();
	}


	/// <summary>
	/// Re-runs SelectPlate on the current plate so labels and buttons reflect new states, and in
	/// weapon mode refills the final overlay with current weapon data.
	/// </summary>
	private void Refresh() {

		SelectPlate(_selectedPlate);
        if (_weaponItem != null) InitFinalUpgradeAnimation(_weaponItem);
	}

	/// <summary>
	/// Created anew on each weapon-mode selection with SetRegionFlag as its callback; OnDestroy
	/// releases the one held last.
	/// </summary>
	private RegionFlagLoader _flagLoader;
    private void SetRegionFlag(UnityEngine.Texture flag) {
        _regionFlag.mainTexture = flag;
    }

	private void OnDestroy() {
		RegionFlagLoader.UnHandleLoader(ref _flagLoader);
	}

	/// <summary>
	/// Among selectable plates, the first Available plate in enumeration order is the fallback. Any
	/// Upgrading plate, or any Upgraded plate that should play its completion, overrides that
	/// fallback, and the last such plate wins. With no candidate, the first selectable plate is
	/// taken, and First throws if none is selectable.
	/// </summary>
	private void SelectDefaultUpgrade() {
		UpgradeTreeNodePlate defaultPlate = null;
		foreach (var pair in _nodePlates) {
			UpgradeTreeNodePlate plate = pair.Value;
			if (plate.CanBeSelected()) {
			    if (plate.state == UpgradeTreeNodePlate.State.Available && defaultPlate == null) {
				    defaultPlate = plate;
			    }
                if ((plate.state == UpgradeTreeNodePlate.State.Upgraded && plate.ShouldPlayComplete())
			    || plate.state == UpgradeTreeNodePlate.State.Upgrading) {
				    defaultPlate = plate;
                }
            }
		}
		if (defaultPlate == null) {
			defaultPlate = _nodePlates.First(pair => pair.Value.CanBeSelected()).Value;
		}
		SelectPlate(defaultPlate);
		FocusOnPlate(defaultPlate);
	}

    /// <summary>
    /// Weapon mode only. It fills the stats grid with current and after-upgrade values for each
    /// parameter of the weapon's type, while Power goes to the power label instead. Once the node
    /// is completed, both values are the current one, so no gain shows.
    /// </summary>
    private void AddStats(UpgradeTreeData.NodeData node) {
        WeaponNodeData wnode = node as WeaponNodeData;
        bool isCompleted = node.IsCompleted(_weaponItem.id.ToString());
        StatsInfoElement.Mode mode = StatsInfoElement.Mode.Compare;
        WeaponType weaponType = _weaponItem.GetWeaponData().Type;

        UpgradeParamsInfo[] param = ShopData.GetUpgradeParamInfosForWeaponType(weaponType);

        foreach (UpgradeParamsInfo p in param)
        {
            //power
            if (p.type == UpgradeTreeData.UpgradeStatsType.Power)
            {
                // For a pending node the text is the current value, "+", and the gain in the
                // positive colour, then white "/max": current 40, 45 with the upgrade and max 100
                // give "40+5/100".
                string powerText = string.Empty;
                if (isCompleted == false)
                {
                    powerText = UIUtil.ToNGUIString(MainSingleton.NUI.colors.statsPositive) +
                        _weaponItem.GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType.Power) + "+" +
                        (_weaponItem.GetUpgradeGUIParamWithUpgrade(UpgradeTreeData.UpgradeStatsType.Power, wnode) -
                            _weaponItem.GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType.Power)) +

                        UIUtil.ToNGUIString(UnityEngine.Color.white) + "/" + _weaponItem.GUIParamMax[UpgradeTreeData.UpgradeStatsType.Power];
                }
                else
                {
                    powerText = _weaponItem.GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType.Power) + "/" +
                        _weaponItem.GUIParamMax[UpgradeTreeData.UpgradeStatsType.Power];
                }
            _powerLabel.text = powerText;
                continue;
            }

            _statsGrid.AddStat(
                        p.GetParamName(),
                        _weaponItem.GetUpgradeGUIParam(p.type),
                        isCompleted ? _weaponItem.GetUpgradeGUIParam(p.type) : _weaponItem.GetUpgradeGUIParamWithUpgrade(p.type, wnode),
                        _weaponItem.GUIParamMax[p.type],
                        mode,
                        p.iconName, UnityEngine.Color.white
                    );
        }
    }

    /// <summary>
    /// Writes the localized weapon name and its region range, shown one-based: zero-based regions 2
    /// to 2 give "R3", and 0 to 2 give "R1-3".
    /// </summary>
    void InitItemData(UILabel title, UILabel region)
    {
        title.text = Zenmetor.Localization.Strings.GetString(_weaponItem.name);
        if (_weaponItem.GetWeaponData().FirstRegionFromZero == _weaponItem.GetWeaponData().LastRegionFromZero)
        {
            region.text = "R" + (_weaponItem.GetWeaponData().FirstRegionFromZero + 1).ToString();
        }
        else
        {
            region.text = "R" + (_weaponItem.GetWeaponData().FirstRegionFromZero + 1).ToString()
            + "-" + (_weaponItem.GetWeaponData().LastRegionFromZero + 1).ToString();
        }
    }


	/// <summary>
	/// Plates that cannot be selected are ignored. Otherwise it drops references to text animations
	/// without stopping them, selects the plate and resets the labels. It then fills the header for
	/// the current mode and configures buttons, description, time info and stats from the plate's
	/// state. Finally it sizes and animates the buttons.
	/// </summary>
	private void SelectPlate(UpgradeTreeNodePlate plate) {
		if (!plate.CanBeSelected()) {
			return;
		}

        _currentAnimations.Clear();

		selectedPlate = plate;
        _statsGrid.ClearStats();
        _powerLabel.text = string.Empty;
        _completedLabel.enabled = false;
        _lockedLabel.enabled = false;
        _lockedIcon.enabled = false;

        if (_weaponItem != null)
        {
            InitItemData(_titleLabel, _regionLabel);
            _flagLoader = new RegionFlagLoader(SetRegionFlag, _weaponItem.GetWeaponData().Flag);
        }
        else
        {
            var statsUpgrade = MainSingleton.UpgradeManager.GetSummaryStatsUpgrade();
            // In stats mode the title shows summed upgraded nodes over the maximum, with the suit
            // symbol put before the count.
            _titleLabel.text = Zenmetor.Localization.Strings.GetStringFormat("SUIT UPGRADES {0}/{1}", UIUtil.SuitSymbol + statsUpgrade.summedNodes, statsUpgrade.summedNodesMax);
            _regionLabel.text = string.Empty;
        }

        if (plate == null) {
			_button1.gameObject.SetActive(false);
			_button2.gameObject.SetActive(false);
            _timerIcon.cachedTransform.parent.gameObject.SetActive(false);
			
			_infoIcon.spriteName = string.Empty;
			_infoNameLabel.text = string.Empty;
			_infoDescrLabel.text = string.Empty;
			_infoStatsLabel.text = string.Empty;
            _infoCooldownLabel.text = string.Empty;
            _timeInfo.gameObject.SetActive(false);
		} else {
		    UpgradeTreeNodePlate.State state = plate.state;
		    UpgradeTreeData.NodeData node = plate.node;
		    bool isInUpgradingState = state == UpgradeTreeNodePlate.State.Upgrading;
		    // Button 1 appears only for an Available node with a positive first price. Button 2
		    // appears for a positive second price, or while upgrading, when it shows the
		    // instant-completion hard-currency price. Both handlers are replaced on every
		    // selection so they act on this plate.
		    _button1.gameObject.SetActive(state == UpgradeTreeNodePlate.State.Available && node.price1 > 0);
		    _button2.gameObject.SetActive(state == UpgradeTreeNodePlate.State.Available && node.price2 > 0 || isInUpgradingState);
		    _button1.onClick = () => { plate.Buy1(); };
            _button2.onClick = () => { plate.Buy2(); };
            _timerIcon.cachedTransform.parent.gameObject.SetActive(isInUpgradingState);
		    
		    _infoIcon.spriteName = plate.Setting.iconName;
		    _infoNameLabel.text = node.name;
		    _infoDescrLabel.text = node.description;
		    _infoStatsLabel.text = plate.GetDescription();
            
            // The upgrade time in seconds is split into hours, minutes and seconds, and zero parts
            // are left out: 3725 gives "1h2m5s" and 3600 gives "1h". The block is hidden once the
            // node is upgraded.
            if (node != null
                && node.upgradeTime > 0
                && state != UpgradeTreeNodePlate.State.Upgraded)
            {
                int hours = node.upgradeTime / (60 * 60);
                string text = string.Empty;
                if (hours > 0)
                {
                    text += hours.ToString() + Zenmetor.Localization.Strings.GetString("h");
                }
                int minutes = (node.upgradeTime % (60 * 60)) / 60;
                if (minutes > 0)
                {
                    text += minutes.ToString() + Zenmetor.Localization.Strings.GetString("m");
                }
                int seconds = node.upgradeTime % (60);
                if (seconds > 0)
                {
                    text += seconds.ToString() + Zenmetor.Localization.Strings.GetString("s");
                }
                _infoCooldownLabel.text = text;
                _timeInfo.gameObject.SetActive(true);
            }
            else
            {
                _timeInfo.gameObject.SetActive(false);
            }

            // Stacking runs after the texts are set, because each block is placed from the size of
            // the label above it.
            RepositionNodeDescription();
		    
		    if (state == UpgradeTreeNodePlate.State.Available) {
			    _button1.SetText(UIUtil.FormatCurrencyString(node.price1, node.currency1, true));
			    // The button's child named HardCurrencyIcon gets a different sprite for soft and
			    // gem currencies; any other currency keeps the sprite it already has.
			    if (Utils.IsSoftCurrency(node.currency1)) {
				    UISprite icon = null;
				    icon = Utils.FindComponent<UISprite>(_button1.gameObject, "HardCurrencyIcon");
				    icon.spriteName = "Icon_Currency1";
			    }
			    else if (Utils.IsGemsCurrency(node.currency1)) {
				    UISprite icon = null;
				    icon = Utils.FindComponent<UISprite>(_button1.gameObject, "HardCurrencyIcon");
				    icon.spriteName = "Icon_Currency3";
			    }
			    _button2.SetText(UIUtil.FormatCurrencyString(node.price2, node.currency2, true));

		    } else if (state == UpgradeTreeNodePlate.State.Upgrading) {
			    _button2.SetText(UIUtil.FormatHcCurrencyString(node.instantHC, true));
		    } else if (state == UpgradeTreeNodePlate.State.Locked) {
			    _lockedLabel.text = Zenmetor.Localization.Strings.GetString("LOCKED");
			    _lockedLabel.enabled = true;
			    _lockedIcon.enabled = true;
		    } else if (state == UpgradeTreeNodePlate.State.Upgraded) {
                _completedLabel.text = Zenmetor.Localization.Strings.GetString("COMPLETED");
                _completedLabel.enabled = true;
            }

            if (_weaponItem != null)
            {
                // Only weapon nodes get the stats grid, which is sized 450 by 350 before stats are
                // added.
                if (node as WeaponNodeData != null)
                {
                    _statsGrid.height = 350;
                    _statsGrid.width = 450;

                    AddStats(node);
                }
            }

            RefreshPanel();
		}
        // Buttons are sized and given their appear animation even when no plate is shown, with
        // arguments 0.0 and 0.2 for the first and second.
        RepositionButtons();
        _button1.PlayAppearAnimation(0.0f);
        _button2.PlayAppearAnimation(0.2f);
	}

    /// <summary>
    /// Counts the visible buttons, but both buttons receive buttonsWidth in either case; heights
    /// are kept.
    /// </summary>
    private void RepositionButtons() {
        int visibleCount = 0;
        visibleCount += (_button1.gameObject.activeSelf ? 1 : 0);
        visibleCount += (_button2.gameObject.activeSelf ? 1 : 0);
        _button1.SetSize(visibleCount == 2 ? buttonsWidth : buttonsWidth, _button1.height);
        _button2.SetSize(buttonsWidth, _button2.height);
    }

    /// <summary>
    /// Stacks name, description, stats and time info vertically, each placed 20 units from the
    /// label above it.
    /// </summary>
    private void RepositionNodeDescription() {
        const float offset = 20.0f;
        Util.RepositionTransformFromLabel(
                Util.RepositionType.Vertical,
                _infoNameLabel,
                _infoDescrLabel.transform,
                offset
        );
        Util.RepositionTransformFromLabel(
                Util.RepositionType.Vertical,
                _infoDescrLabel,
                _infoStatsLabel.transform,
                offset
        );
        Util.RepositionTransformFromLabel(
                Util.RepositionType.Vertical,
                _infoStatsLabel,
                _timeInfo,
                offset
        );
    }
    
    //---------------------------------------------------------------------
	private void Update() {
	    // Each frame: notes whether any plate changed state, and plays at most one pending result
	    // text for the selected plate, with completed taking precedence over failure and failure
	    // over success. It then applies state changes, updates the countdown and advances the
	    // auto-scroll.
	    bool stateChanged = false;
	    foreach (var plate in _nodePlates.Values) {
            // Any plate's stateChanged flag triggers processing; the flags are cleared only when
            // the states are actually updated.
            stateChanged = stateChanged || plate.stateChanged;
	    }
		if (_selectedPlate != null) 
		{
		    if (_selectedPlate.justCompleted)
		    {
		        PlayTextAnimation(Zenmetor.Localization.Strings.GetString("COMPLETED"), "complete");
		        _selectedPlate.justCompleted = false;
		    } 
		    else
		    if (_selectedPlate.justFailed)
		    {
		        PlayTextAnimation(Zenmetor.Localization.Strings.GetString("FAILURE"), "fail");
		        _selectedPlate.justFailed = false;
		    } 
		    else
		    if (_selectedPlate.justSuccess)
		    {
		        PlayTextAnimation(Zenmetor.Localization.Strings.GetString("SUCCESS"), "success");
		        _selectedPlate.justSuccess = false;
		    }
		}
		// While a text animation plays, states are not updated and the flags stay set, so Refresh
		// runs every frame until the animation ends. Its finish handler then flags the selected
		// plate, which lets the update go through.
		if (stateChanged) {
		    if (!IsAnyAnimationPlaying()) {
                foreach (var plate in _nodePlates.Values) {
                    plate.stateChanged = false;
                    plate.UpdateState();
                }
		        foreach (var branch in _branches) {
		            branch.UpdateState();
		        }
			}
			Refresh();
		}

	    // The countdown runs only while the timer is visible and the selected plate has an
	    // upgrade. Negative remaining time shows 00:00:00, and HH:mm:ss wraps at 24 hours, so 25
	    // hours shows 01:00:00.
	    if (selectedPlate != null && _timerTime.gameObject.activeInHierarchy 
	        && selectedPlate.GetUpgrade() != null)
	    {
	        long ticks = selectedPlate.GetUpgrade().GetUpgradeTimeLeft().Ticks;
	        _timerTime.text = new System.DateTime(ticks > 0 ? ticks : 0).ToString("HH:mm:ss");
	    }
		
		// The auto-scroll stops as soon as drag momentum exceeds 0.005. Otherwise the speed comes
		// from cubicOut over the clamped distance fraction, and the step is speed times frame time
		// capped at 0.1 s. The step is clamped to the remaining pixel distance so it cannot
		// overshoot, and the scroll ends within 0.01 of centre.
		if (_selectedPlate != null && _scrollToSelectedPlate) {
		    if (UnityEngine.Mathf.Abs(_dragPanel.currentMomentum.x) > 0.005f) {
                _scrollToSelectedPlate = false;
            } else {
                UnityEngine.Vector3 viewPoint = MainSingleton.NUI.uiCamera.cachedCamera.WorldToViewportPoint(_selectedPlate.transform.position);
                float delta = viewPoint.x - 0.5f;
                float magnitude = UnityEngine.Mathf.Abs(delta * UIUtil.ScreenWidth());
                float speed = Interpolators.cubicOut(UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Abs(delta) * 1.3f), 40f, 4960f, 1.0f);
                _dragPanel.MoveRelative(new UnityEngine.Vector3(UnityEngine.Mathf.Clamp(-UnityEngine.Mathf.Sign(delta) 
                        * UnityEngine.Mathf.Min(UnityEngine.Time.deltaTime, 0.1f) * speed, -magnitude, magnitude), 0, 0));
                if (UnityEngine.Mathf.Abs(delta) < 0.01f) {
                    _scrollToSelectedPlate = false;
                }
            }
		}
	}
	
	/// <summary>
	/// Stops earlier text animations, writes the text into both the completed and locked labels,
	/// and hides the timer and both buttons while remembering the buttons' visibility. It plays
	/// every animation with the given id on both labels. The longest one's finish handler clears
	/// the texts, restores the buttons and flags the selected plate so Update re-evaluates states.
	/// </summary>
	private void PlayTextAnimation(string text, string animId) 
	{
		_currentAnimations.StopAndClear();
		_completedLabel.text = text;
		_lockedLabel.text = text;
		_timerIcon.cachedTransform.parent.gameObject.SetActive(false);
             bool b1Visible = _button1.gameObject.activeSelf;
             bool b2Visible = _button2.gameObject.activeSelf;
             _button1.gameObject.SetActive(false);
             _button2.gameObject.SetActive(false);
        UIAnimationUtil.GetAllUIAnimationsById(_completedLabel, animId, a => {
            _currentAnimations.Add(a.Play());
        });
        UIAnimationUtil.GetAllUIAnimationsById(_lockedLabel, animId, a => {
            _currentAnimations.Add(a.Play());
        });
        _currentAnimations.GetLongest().onFinish = () => {
            _selectedPlate.stateChanged = true;
            _completedLabel.text = string.Empty;
            _lockedLabel.text = string.Empty;
                 _button1.gameObject.SetActive(b1Visible);
                 _button2.gameObject.SetActive(b2Visible);
        };
    }

	public UIMainButton button1 {
		get { return _button1; }
	}

	public UIMainButton button2 {
		get { return _button2; }
	}

    /// <summary>
    /// Copies the weapon's name, image, region, power and golden frame into the overlay. The flag
    /// texture is taken from the screen's own region flag, so it shows whichever flag has loaded.
    /// InitItemData then overwrites the name label with the localized name.
    /// </summary>
    void InitFinalUpgradeAnimation(WeaponShopItem weaponItem)
    {
        if (_nameLabelCompleteUpgradeAnimation != null) _nameLabelCompleteUpgradeAnimation.text
                = weaponItem.name;

        if (_itemImageCompleteUpgradeAnimation != null)
        {
            _itemImageCompleteUpgradeAnimation.Init(
                weaponItem,
                false, 
                false,
                false);
        }

        InitItemData(_nameLabelCompleteUpgradeAnimation, _regionCompleteUpgradeAnimation);

        if (_regionFlagCompleteUpgradeAnimation != null) _regionFlagCompleteUpgradeAnimation.mainTexture 
            = _regionFlag.mainTexture;

        if (_powerCompleteUpgradeAnimation != null) _powerCompleteUpgradeAnimation.text 
            = weaponItem.GetUpgradeGUIParam(UpgradeTreeData.UpgradeStatsType.Power).ToString();

        if (_flagFrameUpgradeAnimation != null) _flagFrameUpgradeAnimation.gameObject.SetActive(weaponItem.goldenBorder);
    }

}
