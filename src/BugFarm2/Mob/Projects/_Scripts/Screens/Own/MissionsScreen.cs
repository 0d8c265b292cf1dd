/*
 * Drives the mission-selection map screen. It tracks the chosen region through a RegionSelector,
 * builds clickable map icons for that region's mission classes, and fills the right-hand info
 * panel for the selected mission. A region change goes through SetRegion, which updates the lock
 * and download widgets, switches the map view and rebuilds icons with Populate. It then restores
 * the mission last chosen in that region or falls back to a default. SelectMission turns a class
 * and weapon into the next mission and redraws the title, objective, rewards, progress, power
 * labels and start button. Preload images load through an entity loader pool whose callback
 * applies them only if they still match the selected region.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// TurnOffEnergy hides the start button's energy block, and SetEnergyCost shows a mission's cost
/// only while the energy system is switched on.
/// </summary>
public sealed class MissionsScreen : BaseHomeScreen, IEnergyHolder
{
    /// <summary>
    /// Holds the selected region number and its locked flag. The screen reads both from here, and
    /// the selector reports region changes back through the SetRegion callback registered in Awake.
    /// </summary>
    private RegionSelector _regionSelector = new RegionSelector();


    private UILabel _missionInfoLabel;
    private UILabel _missionTitleLabel;
    private Component _missionInfoIconCenter;
    private UISprite _missionInfoIconBack;
    private UISprite _missionInfoIcon;
    private UISprite _missionInfoIconUpper;
    private UIRewardPanel _rewardPanel;
    private UILabel _progressLabel;
    private UITexture _lockedRegionImage;
    private UILabel _regionLockedInfoLabel;
    private UISprite _regionLockedInfoBg;
    private UILabel _regionLockedDescLabel;
    /// <summary>
    /// Animation on Right/InfoPanel; while it plays, IsReadyToWorkButton returns false and
    /// start-button clicks are ignored.
    /// </summary>
    private Animation _rigthAnimation;
    private MissionRecomendations _recommendations;
    private UILabel _missionLockedLabel;
    private MissionStartButton _startButton;
    private UIMainButton _preloadButton;
    private UITexture _preloadImage;
    private Transform _preloadImageOutline;




    private UILabel _powerRecommendedLabel;
    private UILabel _powerWeaponLabel;
    private Transform _downInfoPanel;
    private MapView _mapView;
    private GameObject _currentRegionContainer;
    private MissionData _selectedMission;
    /// <summary>
    /// When true, SelectMission redraws the panel even if it is handed the mission that is already
    /// selected; SetDefaultMission and Close set it.
    /// </summary>
    private bool _invalidSelection;
    private MapIcon _selectedMapIcon;
    /// <summary>
    /// Elements created on the map for the current region; ClearAll removes them from the end of
    /// the list.
    /// </summary>
    private List<NUIElement> _mapElements = new List<NUIElement>();

    /// <summary>
    /// Heroic event snapshot passed by ref to HeroicUpdated in Update; cleared on each region
    /// change and after a click opens HeroicPopup.
    /// </summary>
    private HeroicEventData _lastEventData;

    /// <summary>
    /// Icons keyed by mission class name followed by weapon type name, e.g. GRIND with NONE gives
    /// "GRINDNONE". LADDER icons use their real weapon type. Populate fills it, and RefreshIcon and
    /// SelectMission look icons up with the same scheme.
    /// </summary>
    private Dictionary<string, MapIcon> _mapIcons = new Dictionary<string, MapIcon>();



    /// <summary>
    /// Loads region preload images; its onSuccess is hooked once in Awake and removed in OnDestroy.
    /// </summary>
    private EntityLoadersPool _regionPreloadImagesPool = new EntityLoadersPool();
    public static MissionsScreen Open()
    {
        return NUIWindow.Open<MissionsScreen>();
    }

    public override bool IsBlockingInput()
    {
        return false;
    }

    #region last selection dictionaries
    /// <summary>
    /// Static, so saved choices outlive any one screen instance. Both maps are keyed by region
    /// number from PlayerData.CurrentRegion and written by SelectMission only when a map icon is
    /// selected.
    /// </summary>
    private static Dictionary<int, MissionClass> _lastSelectedClass = new Dictionary<int, MissionClass>();
    private static Dictionary<int, WeaponType> _lastSelectedWeapon = new Dictionary<int, WeaponType>();

    /// <summary>
    /// True only when the current region has a saved class and that class is GRIND; a region with
    /// nothing saved gives false.
    /// </summary>
    public static bool WasGrindSelected() {
        return _lastSelectedClass.ContainsKey(MainSingleton.PlayerData.CurrentRegion) &&
            _lastSelectedClass[MainSingleton.PlayerData.CurrentRegion] == MissionClass.GRIND;
    }

    public static MissionClass GetLastSelectedMissionClass() {
        // A region with nothing saved reports STORY.
        return _lastSelectedClass.ContainsKey(MainSingleton.PlayerData.CurrentRegion) ? _lastSelectedClass[MainSingleton.PlayerData.CurrentRegion] : MissionClass.STORY;
    }
    #endregion

    /// <summary>
    /// Reads and writes the selector's region number directly, without going through SetRegion.
    /// </summary>
    public int SelectedRegion
    {
        get { return _regionSelector.selectedRegion; }
        private set { _regionSelector.selectedRegion = value; }
    }

    /// <summary>
    /// Write-only. Keeps a single icon flagged as selected by clearing the old icon's flag before
    /// flagging the new one. Passing the icon already held does nothing, and null just deselects.
    /// </summary>
    private MapIcon selectedMapIcon
    {
        set
        {
            if (_selectedMapIcon != value)
            {
                if (_selectedMapIcon != null)
                {
                    _selectedMapIcon.selected = false;
                }
                _selectedMapIcon = value;
                if (_selectedMapIcon != null)
                {
                    _selectedMapIcon.selected = true;
                }
            }
        }
    }

    /// <summary>
    /// Resolves child widgets by their paths under the screen, so these strings must match the
    /// prefab hierarchy.
    /// </summary>
    void Awake()
    {
        _type = ENUIElementType.MISSIONS_SCREEN;
        GetComponent(ref _rewardPanel, "Right/InfoPanel/Unlocked/Rewards");
        GetComponent(ref _missionInfoLabel, "Right/InfoPanel/Unlocked/MissionInfoLabel");
        GetComponent(ref _missionTitleLabel, "Right/InfoPanel/Unlocked/MissionInfo/MissionTitleLabel");
        GetComponent(ref _missionInfoIconCenter, "Right/InfoPanel/Unlocked/MissionInfo/Center");
        GetComponent(ref _missionInfoIconBack, "Right/InfoPanel/Unlocked/MissionInfo/Center/Back");
        GetComponent(ref _missionInfoIcon, "Right/InfoPanel/Unlocked/MissionInfo/Center/Icon");
        GetComponent(ref _missionInfoIconUpper, "Right/InfoPanel/Unlocked/MissionInfo/Center/IconUpper");

        GetComponent(ref _recommendations, "Right/InfoPanel/Unlocked/Recommendations");

        GetComponent(ref _missionLockedLabel, "Right/InfoPanel/Unlocked/MissionLockedLabel");
        GetComponent(ref _progressLabel, "Right/InfoPanel/Unlocked/ProgressLabel");



        GetComponent(ref _startButton, "Right/InfoPanel/Unlocked/StartButton");
        GetComponent(ref _preloadButton, "Right/InfoPanel/Locked/PreloadButton");
        GetComponent(ref _preloadImage, "Right/InfoPanel/Locked/Image");
        GetComponent(ref _preloadImageOutline, "Right/InfoPanel/Locked/ImageOutline");

        GetComponent(ref _regionLockedInfoLabel, "Right/InfoPanel/Locked/RegionLockedInfoLabel");
        GetComponent(ref _regionLockedInfoBg, "Right/InfoPanel/Locked/RegionLockedInfoBg");
        GetComponent(ref _regionLockedDescLabel, "Right/InfoPanel/Locked/RegionLockedDescLabel");

        GetComponent(ref _powerRecommendedLabel, "Right/InfoPanel/Unlocked/Powers/RecommendedLabel");
        GetComponent(ref _powerWeaponLabel, "Right/InfoPanel/Unlocked/Powers/WeaponLabel");

        Transform tmp = null;
        GetComponent(ref tmp, "Right/InfoPanel");

        _rigthAnimation = tmp.gameObject.animation;

        GetComponent(ref _lockedRegionImage, "Right/InfoPanel/Locked/Image");
        GetComponent(ref _downInfoPanel, "Down/InfoPanel");
        _downInfoPanel.gameObject.SetActive(false);
        // Passes the selector this screen, the path prefixes for its own widgets, and SetRegion as
        // the callback for region changes.
        _regionSelector.Init(this, "Up/", "Right/InfoPanel/", SetRegion);

        transform.Find("Hidden").gameObject.SetActive(false);

        // Hooked here once; OnDestroy removes it through EntityLoadersPool.UnHandle.
        _regionPreloadImagesPool.onSuccess += Handle_PoolOnSuccess;
        _invalidSelection = false;
    }

    /// <summary>
    /// Runs when the LoadingDoTap message arrives, which OnActivate subscribes to, and re-applies
    /// the current region.
    /// </summary>
    private void OnLoadingDoTap()
    {
        Refresh();
    }

   

    /// <summary>
    /// Polls every frame, but only while no HeroicPopup window is open. HeroicUpdated receives
    /// _lastEventData by ref, and when it returns true the grind and heroic icons are refreshed.
    /// </summary>
    void Update()
    {
        if(MainSingleton.NUI.windowManager.GetActiveWindowsCount(w => w.GetType() == typeof(HeroicPopup)) == 0) {
            if(MainSingleton.LevelProgression.HeroicUpdated(_regionSelector.selectedRegion, ref _lastEventData)) {
                RefreshIcons();
            }
        }
    }

    /// <summary>
    /// Closes popups and marks the region unlocked, then switches the selector straight away. After
    /// the region's pack loads, the callback switches again, rebuilds icons, refreshes and reruns
    /// the app-start default selection.
    /// </summary>
    public void NextRegionUnlocked(int nextRegionNumber)
    {
        MainSingleton.NUI.windowManager.CloseAllPopus();
        MainSingleton.LevelProgression.MarkRegionAsUnlocked(nextRegionNumber);

        RegionData nextRegionData = Singleton<RegionsHelper>.Instance.GetRegionByIndex(nextRegionNumber);

        // The pack-load callback below sets the region again, once the region's packs can report
        // ready.
        _regionSelector.SetRegion(nextRegionData);

        Singleton<RegionsHelper>.Instance.LoadRegionPack(nextRegionData,
            () =>
            {
                _regionSelector.SetRegion(nextRegionData);
                Populate(Singleton<RegionsHelper>.Instance.GetRegionByIndex(_regionSelector.selectedRegion), _regionSelector.isSelectedRegionLocked);
                Refresh();

                //to allow view default mission again
                defaultMissionSelected = false;
                // Clearing the guard lets SetDefaultAppStartMission run its one-shot choice again
                // for the newly unlocked region.
                SetDefaultAppStartMission();
            });
    }

    /// <summary>
    /// Callback from RegionSelector. The order matters: store the current region, update the lock
    /// and preload widgets, switch the map, rebuild icons, restore the selection, then refresh
    /// icons and the background.
    /// </summary>
    void SetRegion(RegionData regionData)
    {
        // Must run first, because Populate, SelectMission, SetDefaultMission and RefreshIcons all
        // read PlayerData.CurrentRegion instead of the selector.
        MainSingleton.PlayerData.CurrentRegion = _regionSelector.selectedRegion;
        
        _regionLockedInfoLabel.gameObject.SetActive(_regionSelector.isSelectedRegionLocked);
        _regionLockedInfoBg.gameObject.SetActive(_regionSelector.isSelectedRegionLocked);
        _regionLockedDescLabel.text = regionData.RightPanelDesc;

        // If the packs are ready, the selector's lock state stands and the download button is
        // hidden. If they are not, the region is treated as locked and the download button shows
        // the pack size.
        if (regionData.ArePacksForRegionReadyOrLoaded())
        {
            if (!_regionSelector.isSelectedRegionLocked)
            {
                _preloadImage.gameObject.SetActive(false);
                _preloadImageOutline.gameObject.SetActive(false);
                _regionSelector.SetRegionLocked(false);
            }
            else
            {
                _regionSelector.SetRegionLocked(true);
                // The placeholder gets "R", the region number and the region name, e.g. region 3
                // named Forest gives "R3 Forest".
                _regionLockedInfoLabel.text = Strings.GetStringFormat("COMPLETE ALL 5 STARS IN {0}", 
                    "R" + _regionSelector.selectedRegion + " " +
                    Singleton<RegionsHelper>.Instance.GetRegionByNumber(_regionSelector.selectedRegion).Name);
            }
            _preloadButton.gameObject.SetActive(false);
        }
        else
        {
            _regionSelector.SetRegionLocked(true);
            ActivatePreloadButton(regionData);
            _regionLockedInfoLabel.text = _regionSelector.isSelectedRegionLocked
                ? Strings.GetStringFormat("COMPLETE ALL 5 STARS IN {0}",
                    "R" + _regionSelector.selectedRegion + " " +
                    Singleton<RegionsHelper>.Instance.GetRegionByNumber(_regionSelector.selectedRegion).Name)
                : string.Empty;
        }

        SetRegionPreloadImages(regionData);
        // _currentRegionContainer is passed by ref so the map view can supply the region container
        // that Populate searches for icon joints.
        _mapView.SwitchRegion(regionData, ref _currentRegionContainer);
        Populate(regionData, _regionSelector.isSelectedRegionLocked);


        #region Try to set last selected mission by saved weapon
        MissionClass missionClass;
        WeaponType weaponType;
        // Restores the saved choice only when both a class and a weapon were saved for this
        // region. The region directives sit between else and SetDefaultMission, so the else still
        // binds to that call.
        if (_lastSelectedClass.TryGetValue(_regionSelector.selectedRegion, out missionClass) &&
            _lastSelectedWeapon.TryGetValue(_regionSelector.selectedRegion, out weaponType))
            SelectMission(missionClass, weaponType);
        else
        #endregion
            SetDefaultMission();

        // Resets heroic change tracking for the newly shown region.
        _lastEventData = null;
        RefreshIcons();

        RefreshBackgroundMap(regionData);
    }

    /// <summary>
    /// The background map is refreshed only for regions that have missions.
    /// </summary>
    void RefreshBackgroundMap(RegionData regionData)
    {
        if (Singleton<MissionsHelper>.Instance.HasMissions(regionData.RegionID))
        {
            _mapView.RefreshBackgroundMap(regionData);
        }
    }

    /// <summary>
    /// Downloads the pack for the selected region; when it finishes, the screen is refreshed and
    /// the default mission is selected again.
    /// </summary>
    void OnPreloadButtonClick()
    {
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PROCEED_BUTTON_CLICK);
        Singleton<RegionsHelper>.Instance.LoadRegionPack(Singleton<RegionsHelper>.Instance.GetRegionByIndex(_regionSelector.selectedRegion),
             () =>
             {
                 Refresh();
                 SetDefaultMission();
             });
    }

    /// <summary>
    /// Runs as a coroutine so the handler can wait a frame before acting.
    /// </summary>
    public void ClickStartButton() {
        StartCoroutine(OnStartButtonClick());
    }

    /// <summary>
    /// Waits one frame when a tutorial root exists. It then sets the player's current weapon from
    /// blocking id 0 and switches to the Brief view. A locked mission goes to the brief view, a
    /// mission with a trial weapon opens TrialWeaponPopup with StartMission as its action, and any
    /// other mission starts directly.
    /// </summary>
    IEnumerator OnStartButtonClick() {
        if(MainSingleton.TutorialRoot != null) {
            yield return null;
        }

        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PROCEED_BUTTON_CLICK);
        MainSingleton.PlayerData.CurrentWeapon = MainSingleton.PlayerData.GetWeaponDataForType(_selectedMission.GetWeaponTypeByBlockingId(0));
        MapFlowScript.GoToView(MapFlowScript.TypeView.Brief);

        if (MissionsHelper.IsLocked(_selectedMission, _regionSelector.selectedRegion)) {
            // Looked up after GoToView; the "as" cast yields null if no BriefView is in the scene.
            var brief = (FindObjectOfType (typeof(BriefView)) as BriefView);
            brief.Init (_selectedMission);
        } else if (!string.IsNullOrEmpty(_selectedMission.TrialWeapon)) {
            TrialWeaponPopup.Open().Init(_selectedMission.TrialWeapon, _selectedMission.TrialWeaponDescriptionLocal, _selectedMission.StartMission);
        } else {
            _selectedMission.StartMission();
        }
    }
   

    void OnBack()
    {
        MainSingleton.SoundManager.PlaySound(SoundManager.SOUND_PROCEED_BUTTON_CLICK);
        // Back leaves for the Store view.
        MapFlowScript.GoToView(MapFlowScript.TypeView.Store);
    }

    private void Start()
    {
        MainSingleton.PlayerData.CheckEquipped();
    }

    /// <summary>
    /// Finds the MapView in the scene. A MapView must exist, since the next lines dereference it,
    /// and OnDeactivate and OnDestroy use it too. Hooks camera region changes into the selector,
    /// then refreshes.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();

        GameMessenger.Subscribe(GameMessenger.Messages.LoadingDoTap, this);

        _mapView = FindObjectOfType(typeof(MapView)) as MapView;
        SetBackButtonAction(OnBack);
        _mapView.mapCamera.onChangeRegion += _regionSelector.OnChangeRegion;
        Refresh();
        _regionSelector.SetRegionBlink();
        MainSingleton.PlayerData.ResetDamageBoost();
    }

    /// <summary>
    /// Undoes the OnActivate subscription and camera hook, then destroys this region's map
    /// elements.
    /// </summary>
    protected override void OnDeactivate()
    {
        GameMessenger.Unsubscribe(GameMessenger.Messages.LoadingDoTap, this);
        _mapView.mapCamera.onChangeRegion -= _regionSelector.OnChangeRegion;
        ClearAll();
        base.OnDeactivate();
    }

    #region Default mission
    /// <summary>
    /// Marks the selection invalid so SelectMission redraws. Uses STORY when grind is locked or
    /// story is easy, and GRIND otherwise. If that class has no next mission, it selects null,
    /// which clears the panel and hides the start button and recommendations.
    /// </summary>
    public void SetDefaultMission()
    {
        _invalidSelection = true;
        bool isStoryEasy = MainSingleton.LevelProgression.IsClassDifficultyEasy(MainSingleton.PlayerData.CurrentRegion, MissionClass.STORY, WeaponType.NONE);
        MissionClass defaultClass = MainSingleton.LevelProgression.IsGrindLocked() || isStoryEasy
            ? MissionClass.STORY
            : MissionClass.GRIND;
        if (Singleton<MissionsHelper>.Instance.GetNextMission(MainSingleton.PlayerData.CurrentRegion, defaultClass, WeaponType.NONE) != null)
            SelectMission(defaultClass, WeaponType.NONE);
        else
            SelectMission((MissionData)null);
    }

    /// <summary>
    /// One-shot guard for SetDefaultAppStartMission; only NextRegionUnlocked resets it.
    /// </summary>
    bool defaultMissionSelected = false;
    /// <summary>
    /// The first matching choice wins. First come the heroic missions whose worst blocking
    /// difficulty is EASY, each optionally opening HeroicPopup per config. Then story if it is
    /// easy, then ladder at EASY, MEDIUM and HARD, and finally GRIND.
    /// </summary>
    public void SetDefaultAppStartMission() {
        if (!defaultMissionSelected) {
            defaultMissionSelected = true;
            int currentRegion = MainSingleton.PlayerData.CurrentRegion;

            MissionData eliteMisson = null, dailyMission = null;
            MainSingleton.LevelProgression.GetEliteAndDailyMissions(ref eliteMisson, ref dailyMission);

            if (dailyMission != null && dailyMission.GetDifficultTypeForBlocking(dailyMission.GetWorseBlockingId()) == MissionData.DifficultType.EASY) {
                SelectMission(MissionClass.HEROIC_ELITE, WeaponType.NONE);
                if (PlayerHelper.Config.ShowHeroicPopupOnAppStart) {
                    HeroicPopup.Open();
                }
                return;
            }

            if (eliteMisson != null && eliteMisson.GetDifficultTypeForBlocking(eliteMisson.GetWorseBlockingId()) == MissionData.DifficultType.EASY) {
                SelectMission(MissionClass.HEROIC_DAILY, WeaponType.NONE);
                if (PlayerHelper.Config.ShowHeroicPopupOnAppStart) {
                    HeroicPopup.Open();
                }
                return;
            }

            if (MainSingleton.LevelProgression.IsClassDifficultyEasy(currentRegion, MissionClass.STORY, WeaponType.NONE)) {
                SelectMission(MissionClass.STORY, WeaponType.NONE);
                return;
            }

            // All weapons are tried at EASY before any at MEDIUM, so an easy machine-gun ladder
            // beats a medium rifle ladder.
            if (TrySelectMission(MissionClass.LADDER, MissionData.DifficultType.EASY)) return;
            if (TrySelectMission(MissionClass.LADDER, MissionData.DifficultType.MEDIUM)) return;
            if (TrySelectMission(MissionClass.LADDER, MissionData.DifficultType.HARD)) return;

            SelectMission(MissionClass.GRIND, WeaponType.NONE);
        }
    }

    /// <summary>
    /// Tries RIFLE, ROCKET_LAUNCHER and MACHINE_GUN in that order, and the first weapon that passes
    /// CheckClassDifficulty is selected. It returns false without selecting anything when none
    /// passes.
    /// </summary>
    private bool TrySelectMission(MissionClass missionClass, MissionData.DifficultType difficultyType) {
        WeaponType weaponType = WeaponType.NONE;
        int currentRegion = MainSingleton.PlayerData.CurrentRegion;
        if (MainSingleton.LevelProgression.CheckClassDifficulty(currentRegion, missionClass, WeaponType.RIFLE, difficultyType)) {
            weaponType = WeaponType.RIFLE;
        } else if (MainSingleton.LevelProgression.CheckClassDifficulty(currentRegion, missionClass, WeaponType.ROCKET_LAUNCHER, difficultyType)) {
            weaponType = WeaponType.ROCKET_LAUNCHER;
        } else if (MainSingleton.LevelProgression.CheckClassDifficulty(currentRegion, missionClass, WeaponType.MACHINE_GUN, difficultyType)) {
            weaponType = WeaponType.MACHINE_GUN;
        }

        if (weaponType == WeaponType.NONE) return false;

        SelectMission(missionClass, weaponType);
        return true;
    }
    #endregion

    /// <summary>
    /// Redraws the grind icon and both heroic icons; story and ladder icons are left as they are.
    /// </summary>
    private void RefreshIcons() {
        RefreshIcon(Singleton<MissionsHelper>.Instance.GetNextGrindMission(MainSingleton.PlayerData.CurrentRegion), MissionClass.GRIND);
        MissionData eliteMission = null, dailyMission = null;
        MainSingleton.LevelProgression.GetEliteAndDailyMissions(ref eliteMission, ref dailyMission);
        RefreshIcon(eliteMission, MissionClass.HEROIC_DAILY);
        RefreshIcon(dailyMission, MissionClass.HEROIC_ELITE);
    }

    /// <summary>
    /// Looks up the icon under the WeaponType.NONE key, e.g. "GRINDNONE", and does nothing if no
    /// such icon exists. The sprite comes from the LADDER config entry whose weapon matches the
    /// mission's first weapon type. A null mission or STORY uses "IconStory", and a null mission
    /// also disables the icon.
    /// </summary>
    private void RefreshIcon(MissionData missionData, MissionClass missionClass) {
        MapIcon icon = null;
        if (_mapIcons.TryGetValue(missionClass.ToString() + WeaponType.NONE.ToString(), out icon)) {
            string prefabName = missionData == null || missionClass == MissionClass.STORY ? "IconStory" : Singleton<MissionsHelper>.Instance.
                MapIconsConfig.items.Find(i => i.missionClass == MissionClass.LADDER && i.weaponType == missionData.WeaponTypes[0]).iconSpriteName;
            icon.SetIcon(prefabName);
            icon.SetEnabled(missionData != null);
        }
    }

    /// <summary>
    /// Falls back to SetDefaultMission when the class and weapon have no next mission.
    /// SetDefaultMission calls back here only after checking that its class has one, so the
    /// fallback does not loop for that class.
    /// </summary>
    public void SelectMission(MissionClass missionClass, WeaponType weaponType)
    {
        var missionData = Singleton<MissionsHelper>.Instance.GetNextMission(MainSingleton.PlayerData.CurrentRegion, missionClass, weaponType);
        if (missionData != null)
        {
            // Updates the icon sprite for this class before the panel is redrawn.
            RefreshIcon(missionData, missionClass);
            SelectMission(missionData);
            return;
        }

        SetDefaultMission();
    }

    private void SetEnergyCost(MissionData mission)
    {
        if (MainSingleton.EnergyManager.TurnOnEnergy)
            _startButton.SetEnergyCost(mission.energyCost);
    }

    public void TurnOffEnergy()
    {
        _startButton.HideEnergyBlock();
    }

    /// <summary>
    /// Sums the offline download size of the region's dependency packs and converts it to
    /// megabytes. The format keeps at most one decimal, so 12.34 shows "12.3Mb" and 12.0 shows
    /// "12Mb".
    /// </summary>
    private void ActivatePreloadButton(RegionData regionData)
    {
        float sizeToDownloadForRegionMb = Utils.ConvertBytesToMegabytes(AssetBundlePacksProvider.CalculateOfflineSizeToDownloadForPacks(regionData.GetDependancies()));
        _preloadButton.gameObject.SetActive(true);
        _preloadButton.SetText(Strings.GetStringFormat("DOWNLOAD\n{0:0.#}Mb", sizeToDownloadForRegionMb));
    }

    private bool IsReadyToWorkButton()
    {
        return !_rigthAnimation.isPlaying;
    }

    /// <summary>
    /// Always highlights the matching icon first, even when the mission is unchanged. The key uses
    /// the weapon for LADDER and NONE otherwise. If no icon matches, the previous icon stays
    /// selected, and its class drives the title and sprites below. The method returns early for an
    /// unchanged mission unless the selection was marked invalid.
    /// </summary>
    public void SelectMission(MissionData mission)
    {
        MapIcon mapIcon = null;
        if (mission != null)
        {
            if (_mapIcons.TryGetValue(mission.Class.ToString() + (mission.Class == MissionClass.LADDER
                ? mission.WeaponTypes[0].ToString()
                : WeaponType.NONE.ToString()), out mapIcon))
                selectedMapIcon = mapIcon;
        }

        if (_selectedMission == mission && !_invalidSelection)
        {
            return;
        }
        _invalidSelection = false;
        _selectedMission = mission;
        _missionInfoLabel.text = string.Empty;
        _missionTitleLabel.text = string.Empty;
        _powerRecommendedLabel.text = string.Empty;
        _powerWeaponLabel.text = string.Empty;
        _progressLabel.text = string.Empty;

        if (mission != null)
        {
            if (_selectedMapIcon != null)
            {
                // A GRIND icon shows the generic grind name; any other icon shows the mission's
                // own name id.
                _missionTitleLabel.text = Strings.GetString(_selectedMapIcon.missionClass == MissionClass.GRIND ? "IDS_GRIND_CLASS_NAME" : _selectedMission.nameId);
            }
            else
            {
                _missionTitleLabel.text = string.Empty;
            }

            _missionInfoLabel.text = Strings.GetStringFormat("Objective: {0}", mission.MapObjectiveDescription);
            _rewardPanel.Init(mission);
            SetEnergyCost(mission);

            _missionInfoIcon.enabled = false;
            _missionInfoIconBack.enabled = false;
            _missionInfoIconUpper.enabled = false;

            if (_selectedMapIcon != null)
            {
                if (_selectedMapIcon.missionClass == MissionClass.LADDER || _selectedMapIcon.missionClass == MissionClass.STORY)
                {
                    // Shows the number of the next mission, e.g. 2 completed out of 5 gives "3/5".
                    int completeCount = MainSingleton.LevelProgression.GetClassProgress(MainSingleton.PlayerData.CurrentRegion, mission.Class, mission.WeaponTypes[0]);
                    int itemsCount = Singleton<MissionsHelper>.Instance.GetMissionsData(MainSingleton.PlayerData.CurrentRegion, mission.Class, mission.WeaponTypes[0]).Count;
                    _progressLabel.text += String.Format("{0}/{1}", completeCount + 1, itemsCount);
                }

                // Ladder sprites go into the upper slot, and other classes use the center slot;
                // the background sprite is copied in both cases.
                if (mission.Class != MissionClass.LADDER)
                {
                    _missionInfoIcon.spriteName = _selectedMapIcon._icon.spriteName;
                    UIUtil.ResizeToSpriteSize(_missionInfoIcon);
                    _missionInfoIcon.enabled = true;
                }
                else
                {
                    _missionInfoIconUpper.spriteName = _selectedMapIcon._icon.spriteName;
                    UIUtil.ResizeToSpriteSize(_missionInfoIconUpper);
                    _missionInfoIconUpper.enabled = true;
                }


                _missionInfoIconBack.spriteName = _selectedMapIcon._back.spriteName;
                UIUtil.ResizeToSpriteSize(_missionInfoIconBack);
                _missionInfoIconBack.enabled = true;
            }
            
            if (mission.Class != MissionClass.STORY)
            {
                _powerRecommendedLabel.enabled = true;
                _powerWeaponLabel.enabled = true;
                // Both power labels are based on the worst blocking id. The weapon power is
                // prefixed with that blocking's color and falls back to 0 when the player has no
                // data for the weapon.
                var blockingId = mission.GetWorseBlockingId();

                _powerRecommendedLabel.text = Strings.GetStringFormat("RECOMMENDED POWER: {0}", mission.DifficultyPointsByIdx(blockingId));
                var weaponData = MainSingleton.PlayerData.GetWeaponDataForType(mission.GetWeaponTypeByBlockingId(blockingId));
                _powerWeaponLabel.text = Strings.GetStringFormat("WEAPON POWER: {0}{1}",UIUtil.ToNGUIString(mission.GetWeaponColorForBlocking(blockingId)), weaponData != null ? weaponData.guiPower : 0);
            }
            else
            {
                _powerRecommendedLabel.enabled = false;
                _powerWeaponLabel.enabled = false;
            }

            // Saved per region only when an icon is selected; SetRegion reads these maps when it
            // restores a region.
            if (_selectedMapIcon != null)
            {
                _lastSelectedClass[MainSingleton.PlayerData.CurrentRegion] = _selectedMapIcon.missionClass;
                _lastSelectedWeapon[MainSingleton.PlayerData.CurrentRegion] = _selectedMapIcon.weaponType;
                _recommendations.Init(mission);
            }
        }
        
        _startButton.gameObject.SetActive(mission != null);

        // Re-initialized on every call. Clicks made while the right panel animation is still
        // playing are ignored.
        _startButton.Init(() => {
            
            if(!IsReadyToWorkButton())
                return;


            ClickStartButton();
        } ,true);


        _recommendations.gameObject.SetActive(mission != null);
        _missionLockedLabel.text = null;
        _preloadButton.SetStyle(UIMainButton.Style.Positive);
        _preloadButton.SetSize(_preloadButton.width, 168f);
        _preloadButton.onClick = OnPreloadButtonClick;
        // Anchors the preload button near the bottom: y = -screenHeight/2 + height/2 + 10. For
        // example, a screen height of 1536 and a button height of 168 give -768 + 84 + 10 = -674.
        Util.SetLocalY(_preloadButton.cachedTransform, -UIUtil.ScreenHeight() / 2f + _preloadButton.height / 2f + 10f);

    }

    /// <summary>
    /// Shows the "map_screen" ad placement when the ad wrapper exists, and re-applies the player's
    /// current region through the selector. If story is easy, story is then selected on top of
    /// whatever SetRegion chose.
    /// </summary>
    public void Refresh()
    {
        if(AAds_Wrapper.Instance != null) {
            AAds_Wrapper.Instance.ShowPlacementAd("map_screen");
        }

        _regionSelector.SetRegion(MainSingleton.PlayerData.CurrentRegion);

        bool isStoryEasy = MainSingleton.LevelProgression.IsClassDifficultyEasy(MainSingleton.PlayerData.CurrentRegion, MissionClass.STORY, WeaponType.NONE);
        if(isStoryEasy) {
            SelectMission(MissionClass.STORY, WeaponType.NONE);
        }
    }

    /// <summary>
    /// Removes elements from the end of the list while the last entry is still a live Unity object.
    /// Destroyed objects convert to false, so the loop stops at the first one it meets. It then
    /// empties the icon map and deselects.
    /// </summary>
    private void ClearAll()
    {
        while (_mapElements.Count > 0
            &&
            ((MonoBehaviour)_mapElements[_mapElements.Count - 1]))
        {
            _mapElements[_mapElements.Count - 1].Remove();
            _mapElements.RemoveAt(_mapElements.Count - 1);
        }
        _mapIcons.Clear();
        selectedMapIcon = null;
    }

    /// <summary>
    /// Marks the selection invalid so the first SelectMission after reopening redraws even for the
    /// same mission.
    /// </summary>
    public override void Close()
    {
        base.Close();
        _invalidSelection = true;
    }

    /// <summary>
    /// Clears old icons and works out the lock state: not ready or locked. A region with no
    /// missions stays unlocked. The map view gets the lock state and caption, and only unlocked
    /// regions get icons.
    /// </summary>
    public void Populate(RegionData regionData, bool isRegionLocked)
    {
        ClearAll();
        bool isLocked = false;
        // Mission data is looked up by region index, not by region id.
        int actualRegionId = RegionsHelper.RegionId2Index(regionData.RegionID);
        List<MissionData> missionsData = Singleton<MissionsHelper>.Instance.GetMissionsData(actualRegionId);
        if (missionsData != null && missionsData.Count > 0)
        {
            string mapScene = missionsData[0].GetSceneName();
            bool isRegionReady = regionData != null ? regionData.ArePacksForRegionReadyOrLoaded() : true;
            isLocked = !isRegionReady || isRegionLocked;
        }

        string regionCaption = Strings.GetStringFormat("{0} CAMPAIGN", regionData.Name);
        _mapView.RegionLocked(actualRegionId, isLocked, regionCaption);

        if (!isLocked)
        {


            // Picks the joint layout by aspect ratio: 1536/2048 = 0.75 gives Type2, and 1080/1920
            // = 0.5625 gives Type1.
            float aspect = (float)Screen.height / (float)Screen.width;
            string type = "Type1";
            if (aspect >= 0.6f) {
                type = "Type2"; 
            }

            // Skips ladder icons that ShowLadder hides, story once it is completed, grind while it
            // is locked, and heroic icons unless the current event has the matching type.
            foreach (IconInfo info in Singleton<MissionsHelper>.Instance.MapIconsConfig.items) {
                if (info.missionClass == MissionClass.LADDER && !MainSingleton.LevelProgression.ShowLadder(info.weaponType)) {
                    continue;
                }

                if (info.missionClass == MissionClass.STORY && MainSingleton.LevelProgression.IsClassCompleted(info.missionClass, info.weaponType)) {
                    continue;
                }

                if (info.missionClass == MissionClass.GRIND && MainSingleton.LevelProgression.IsGrindLocked()) {
                    continue;
                }

                if(info.missionClass == MissionClass.HEROIC_DAILY && (MainSingleton.LevelProgression.GetCurrentHeroicEvent() == null ||
                    MainSingleton.LevelProgression.GetCurrentHeroicEvent().HeroicMissionTypeID != HeroicMissionType.DAILY)) {

                    continue;
                }

                if(info.missionClass == MissionClass.HEROIC_ELITE && (MainSingleton.LevelProgression.GetCurrentHeroicEvent() == null ||
                    MainSingleton.LevelProgression.GetCurrentHeroicEvent().HeroicMissionTypeID != HeroicMissionType.ELITE)) {

                    continue;
                }

                
                MapIcon mapIcon = NUIElement.Create<MapIcon>(info.mapIconPrefab);
                GameObject mapContainer = Util.FindChild(_currentRegionContainer, type);

                // The joint is matched by name, ignoring case, under the Type container; the icon
                // is attached and registered only when the joint exists.
                GameObject mapJoint = Util.FindCustomChild(mapContainer, (n) =>
                                                           string.Compare(n.name, info.mapJoint, true) == 0);

                if(mapJoint) {
                    mapIcon.cachedTransform.SetParentAndReset(mapJoint.transform);
                    mapIcon.Init(info.missionClass, info.weaponType, _mapView, info.iconSpriteName);
                    // Clicking selects the icon's class and weapon. If the resulting mission is
                    // the current heroic mission, HeroicPopup opens and the snapshot is cleared.
                    mapIcon.onClick = (mi) => {

                        SelectMission(mi.missionClass, mi.weaponType);

                        if(_selectedMission == MainSingleton.LevelProgression.GetCurrentHeroicMission()) {
                            HeroicPopup.Open();
                            _lastEventData = null;
                        }
                    };
                    mapIcon.SetEnabled(true);

                    if(info.missionClass == MissionClass.HEROIC_DAILY || info.missionClass == MissionClass.HEROIC_ELITE) {
                        // Heroic icons show the event counter text, while other icons have no text
                        // delegate.
                        mapIcon.updateTextDelegate = () => MainSingleton.LevelProgression.GetHeroicEventCounterText();
                    }else {
                        mapIcon.updateTextDelegate = null;
                    }

                    _mapElements.Add(mapIcon);
                    // Dictionary.Add throws on a duplicate key, so the config must not list the
                    // same class and weapon twice.
                    _mapIcons.Add(info.missionClass.ToString() + info.weaponType.ToString(), mapIcon);
                }
            }
        }
    }

    /// <summary>
    /// Creates a "MapLabel" element and attaches it under a child named "Text" (any case) of the
    /// region container when one exists. It is tracked so ClearAll removes it.
    /// </summary>
    private void AddMapLabel(string text)
    {
        NUIElement mapLabel = NUIElement.Create<NUIElement>("MapLabel");
        GameObject target = Util.FindCustomChild(_currentRegionContainer, (n) =>
                                                 string.Compare(n.name, "Text", true) == 0);
        if(target != null) {
            mapLabel.cachedTransform.SetParentAndReset(target.transform);
        }

        _mapElements.Add(mapLabel);
    }

    /// <summary>
    /// Removes the pool handler, the message subscription and the camera hook.
    /// </summary>
    void OnDestroy()
    {
        EntityLoadersPool.UnHandle(ref _regionPreloadImagesPool, Handle_PoolOnSuccess);

        GameMessenger.Unsubscribe(GameMessenger.Messages.LoadingDoTap, this);
        _mapView.mapCamera.onChangeRegion -= _regionSelector.OnChangeRegion;
    }

    /// <summary>
    /// Returns the name of the selected mission.
    /// </summary>
    public string DebugString()
    {
        return _selectedMission.MissionName;
    }

    /// <summary>
    /// Shows the preload image only when a texture exists and the region is locked or its packs are
    /// not ready. The background map is reloaded only when asked, which only the pool callback
    /// does.
    /// </summary>
    private void SetRegionPreloadImages(RegionData regionData, bool reloadMapBackground)
    {
        if (null != regionData.RegionPreloadImages.ImageTexture)
        {
            if (_regionSelector.isSelectedRegionLocked || !regionData.ArePacksForRegionReadyOrLoaded())
            {
                _preloadImage.gameObject.SetActive(true);
                _preloadImage.SetTexture(regionData.RegionPreloadImages.ImageTexture);
                _preloadImageOutline.gameObject.SetActive(true);
            }
        }
        //load background map only when region has selected - optimization for normal switching (it also need for full of RAM when user opens screens with small amount of memory
        if(reloadMapBackground) {
            RefreshBackgroundMap(regionData);
        }
    }

    /// <summary>
    /// Hides the image first. If the images are already loaded it shows them without a background
    /// reload; otherwise it starts an async load that finishes in Handle_PoolOnSuccess.
    /// </summary>
    private void SetRegionPreloadImages(RegionData regionData)
    {
        _preloadImage.gameObject.SetActive(false);
        _preloadImageOutline.gameObject.SetActive(false);

        RegionPreloadImages preloadImages = regionData.RegionPreloadImages;

        if (preloadImages != null)
        {
            if (AssetBundlePacksProvider.IsEntityLoaded(preloadImages.id))
            {
                SetRegionPreloadImages(regionData, false);
            }
            else
            {
                _regionPreloadImagesPool.StartOperation(preloadImages.id, preloadImages);
            }
        }
    }

    /// <summary>
    /// The region may have changed before the load finished, so results for any region other than
    /// the selected one are ignored.
    /// </summary>
    private void Handle_PoolOnSuccess(EntityLoader entityLoader)
    {
        var preloadImages = entityLoader.GetData<RegionPreloadImages>();
        var currentRegion = Singleton<RegionsHelper>.Instance.GetRegionByIndex(_regionSelector.selectedRegion);
        if (preloadImages.regionId == currentRegion.RegionID)
        {
            SetRegionPreloadImages(currentRegion, true);
        }
    }
}
