/*
 * Runs the in-game HUD. One MonoBehaviour, reached through the static Instance of the current
 * HUDRoot screen, listens to gameplay messages and polls player, weapon and level state every
 * frame, and keeps the results in private flags. Message handlers and polled changes mostly set a
 * flag and call MakeDirty. While the dirty flag is set, Update sends every registered element
 * through SetState, which picks Hidden, Disabled or Active for each element type, and
 * SetVisibilityByTutorial then lets the tutorial override that choice. Init must run after Awake
 * to subscribe to messages and amount callbacks, and Close, also called from OnDestroy, removes
 * them again. Installing a weapon swaps its scope and crosshair elements in the element list at
 * runtime, while helper objects hold the warning markers, enemy health bars, tags and sniper
 * points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUD_Controller : MonoBehaviour
{
	/// <summary>
	/// True only when the current NUI screen is a HUDRoot and that root holds a controller, so the
	/// static helpers below do nothing outside the HUD screen.
	/// </summary>
	public static bool Exists
	{
		get { return (MainSingleton.NUI.screen as HUDRoot) != null && (MainSingleton.NUI.screen as HUDRoot).HUDController != null; }
	}

	/// <summary>
	/// Looked up again on every access rather than cached, so it follows screen changes and yields
	/// null whenever Exists is false.
	/// </summary>
	public static HUD_Controller Instance
	{
		get { return Exists ? (MainSingleton.NUI.screen as HUDRoot).HUDController : null; }
	}

	/// <summary>
	/// Cover goes through three stages: START_ENTER_COVER while entering and IN_COVER once inside.
	/// Update drops START_ENTER_COVER back to NOT_COVER if the player dies during the transition.
	/// </summary>
	public enum ECoverState
	{
		NOT_COVER,
		START_ENTER_COVER,
		IN_COVER
	}

		public float BarUp = 0;
		/// <summary>
		/// Prefabs for the per-enemy and tutorial widgets; Close drops these references.
		/// </summary>
		public HUD_EnemyHealthBar HUDEnemyHealthBarPrefab;
		public HUD_EnemyTag HUDEnemyTaggingPrefab;
		public HUD_SniperWarningPoint HUDEnemySniperWarningPointPrefab;
		public HUD_WarningMarker HUDWarningMarkerPrefab;
		public HUD_TutorialArrow HUDTutorialArrowPrefab;
		public HUD_TutorialArrow HUDTutorialArrowGrenadePrefab;
		/// <summary>
		/// Used only by AddFloatingText, which does nothing while this is unassigned.
		/// </summary>
		public HUD_FloatingText HUDFloatingTextPrefab;
		/// <summary>
		/// Static, so it is shared by every floating text; AddFloatingText advances it for some
		/// weapon types and wraps it into the range 0 to 360.
		/// </summary>
		static float angle = 0;

    public float HealthBarUp = 10f;
    public float TaggingUp = 15f;
    public float BaseFov = 50F;
    public float GrenadeHealth = 1000f;

    /// <summary>
    /// Each powerup has a flag and a timer. The flag is true while the powerup's button is ready
    /// and false while its timer counts down. TryStartUsePowerup clears the flag and arms the
    /// timer, TryStopUsePowerup sets it back, and Update ticks a timer only while its flag is
    /// false.
    /// </summary>
    bool _extraDamageEnable = true;
    HUD_Timer _timerExtraDamage = new HUD_Timer(true);
    bool _airStrikeEnable = true;
    HUD_Timer _timerAirStrike = new HUD_Timer(true);
    bool _energyDrinkEnable = true;
    HUD_Timer _timerEnergyDrink = new HUD_Timer(true);

    /// <summary>
    /// Every element that SetState drives. Entries are added and removed at runtime when a weapon's
    /// scope and crosshair are swapped, and destroyed entries compare equal to null, so the loops
    /// that check for null skip them.
    /// </summary>
    [SerializeField]
    List<HUD_Element> _hudElements = null;

    /// <summary>
    /// Crosshair created by OnWeaponInstalled. Its Dirty flag lets Update refresh only this element
    /// when no full pass is pending.
    /// </summary>
    HUD_Element _crosshair = null;
    HUD_ReloadButton _reloadButton = null;
    HUD_PlayerHealthBar _playerHealthBar = null;
    /// <summary>
    /// Starting at -1 makes the first Update push the current armor value to the health bar, unless
    /// the armor percentage itself is -1.
    /// </summary>
    float _playerArmorPercentage = -1;

    /// <summary>
    /// Bounds of the shooting rectangle drawn by the crosshair. Update offsets each one from
    /// _center along one axis by the current spread width.
    /// </summary>
    Vector2 _center = Vector3.zero;
    Vector3 _leftPos = Vector3.zero;
    Vector3 _rightPos = Vector3.zero;
    Vector3 _topPos = Vector3.zero;
    Vector3 _bottomPos = Vector3.zero;

    /// <summary>
    /// Local offsets under the screen-center transform for spawned models; the crosshair and the
    /// scope get opposite z values, so they sit at different depths.
    /// </summary>
    readonly Vector3 _crosshairLocalPosition = new Vector3(0, 0, -10);
    readonly Vector3 _scopeLocalPosition = new Vector3(0, 0, 10);

	/// <summary>
	/// Helper objects that own the dynamic widgets. Update and the AI message handlers feed them,
	/// passing this controller where the helper needs it.
	/// </summary>
	HUD_WarningMarkers _warningMarkers = new HUD_WarningMarkers();
    HUD_LiteTutorial _liteTutorial = new HUD_LiteTutorial();
    HUD_HealthBars _enemiesHealthBars = new HUD_HealthBars();
    HUD_Tagging _enemiesTagging = new HUD_Tagging();
    HUD_SniperWarningPoints _sniperWarningPoints = new HUD_SniperWarningPoints();

    /// <summary>
    /// When true, SetState hides every element whatever its type.
    /// </summary>
    bool _pause = false;

    /// <summary>
    /// Taken from the occupied vantage point's neighbors; they gate the left and right move
    /// buttons.
    /// </summary>
    bool _haveLeftVP = false;
    bool _haveRightVP = false;

    /// <summary>
    /// True from the start of a move between vantage points until the next one is occupied; most
    /// buttons are hidden meanwhile.
    /// </summary>
    bool _moving = false;

    /// <summary>
    /// _fade disables many elements, and some buttons treat it as hide. _grenading and _switchPose
    /// disable action buttons, and _reloading hides the crosshairs and shows reload progress.
    /// </summary>
    bool _fade = false;
    bool _grenading = false;
    bool _reloading = false;
    /// <summary>
    /// One-shot request, so the reload progress animation starts once per reload and not on every
    /// full pass.
    /// </summary>
    bool _needReloading = false;
    bool _switchPose = false;

    /// <summary>
    /// _placedStationaryGun gates the stationary button. _hasScope is true only when the installed
    /// weapon's scope model carries a HUD_Scope, and OnPlayerEnterScope is ignored without it.
    /// </summary>
    bool _placedStationaryGun = false;
    bool _hasScope = false;
    bool _scope = false;
    /// <summary>
    /// The two ignorePause flags exempt only the pause button from _fade and _hide;
    /// OnChangeBlocking and OnCurrentBlockingSwitched set and clear all four together.
    /// </summary>
    bool _ignorePauseForFade = false;
    bool _hide = false;
    bool _ignorePauseForHide = false;
    /// <summary>
    /// While set, NeedHideHUDElement hides the HUD and Update suspends tagging and sniper-point
    /// updates. It is cleared two frames after the bullet camera finishes.
    /// </summary>
    bool _bulletCameraInAction = false;
    ECoverState _cover = ECoverState.NOT_COVER;

    /// <summary>
    /// Request for a full visibility pass over every element in the next Update.
    /// </summary>
    bool _dirty = false;
    bool _haveTargetEnemy = false;
	/// <summary>
	/// Non-ally enemy targeted in the previous frame, compared each frame to detect a change of
	/// target.
	/// </summary>
	AIBehaviour _lastTargetEnemy = null;
    /// <summary>
    /// Reset to 0 on reload start and end, so the next Update sees a difference, copies the
    /// weapon's ReloadTime back in and marks dirty.
    /// </summary>
    float _reloadTime = 0;
    /// <summary>
    /// _ammoTotalCount holds the clip size and _ammoCount the bullets in the clip, both shown on
    /// the reload button.
    /// </summary>
    float _ammoTotalCount = 0;
    float _ammoCount = 0;
    /// <summary>
    /// Gates the weapon selector, its elements and the HUD lock in SetState.
    /// </summary>
    bool _showWeaponSelector = false;

    bool _playerAlive = false;

    HUD_Message _message = null;
    HUD_Counters _counters = null;

    /// <summary>
    /// Last spread width in UI units, kept so the crosshair bounds are recomputed only when the
    /// width changes.
    /// </summary>
    float _shootingRectGUIWidth;

    /// <summary>
    /// Text taken from the current blocking whenever _needCheckObjectiveDescription is set, then
    /// localized for the objective element.
    /// </summary>
    string _objectiveDescription = string.Empty;
    Transform _screenCenterTransform;
    /// <summary>
    /// Full visible height of the orthographic UI camera in world units, used to turn a pixel width
    /// into UI units.
    /// </summary>
    float _uiCameraDoubleSize;

    HUD_TimerPanel _timerPanel;
    bool _needCheckObjectiveDescription = false;

    /// <summary>
    /// Snapshots refreshed at the start of each Update once gameplay has started;
    /// NeedHideHUDElement reads them.
    /// </summary>
    IBlocking _currentBlocking;
    bool _isLevelFinished;

    public HUD_HealthBars EnemiesHealthBars
    {
        get { return _enemiesHealthBars; }
    }

    public HUD_Tagging EnemiesTagging
    {
        get { return _enemiesTagging; }
    }

    public HUD_TimerPanel TimerPanel
    {
        get { return _timerPanel; }
    }

    public Transform ScreenCenterTransform
    {
        get { return _screenCenterTransform; }
    }

    /// <summary>
    /// Returns true when tags of this type should be suppressed: scope tags while the player is not
    /// scoped, and always-tags while in cover or entering it. Other types are never suppressed.
    /// </summary>
    public bool DontTaggingByTypeTagging(TaggingType tagType)
    {
        switch (tagType)
        {
            case TaggingType.TAGGING_SCOPE:
                return !_scope;

            case TaggingType.TAGGING_ALWAYS:
                return _cover != ECoverState.NOT_COVER;

            default:
                return false;
        }
    }

    /// <summary>
    /// Returns the blocking snapshot taken by the last Update, so it can lag one frame behind
    /// LevelRoot.
    /// </summary>
    public IBlocking GetCurrentBlocking()
    {
        return _currentBlocking;
    }

    /// <summary>
    /// Looked up lazily. If there is no MESSAGE element, the result stays null and the lookup runs
    /// again on each access.
    /// </summary>
    HUD_Message Message
    {
        get
        {
            if (_message == null)
            {
                _message = GetHUDElement<HUD_Message>(EHUDElementType.MESSAGE);
            }
            return _message;
        }
    }

    HUD_Counters Counters
    {
        get
        {
            if( _counters == null)
            {
                _counters = GetHUDElement<HUD_Counters>(EHUDElementType.COUNTERS);
            }
            return _counters;
        }
    }

    /// <summary>
    /// Returns the first element of the given type, skipping null entries; null when the list is
    /// missing or nothing matches.
    /// </summary>
    public MonoBehaviour GetHUDElement(EHUDElementType type)
    {
        if (_hudElements != null)
        {
            return _hudElements.Find(
                delegate(HUD_Element item)
                {
                    return item != null ? item.Type == type : false;
                });
        }
        return null;
    }

    /// <summary>
    /// Returns every element of the type as MonoBehaviour: an empty list when none match, null only
    /// when the list itself is missing.
    /// </summary>
    public List<MonoBehaviour> GetHUDElements(EHUDElementType type)
    {
        if (_hudElements != null)
        {
            return _hudElements.FindAll(
                    delegate(HUD_Element item)
                    {
                        return item != null ? item.Type == type : false;
                    })
                    .ConvertAll(delegate(HUD_Element x) { return (MonoBehaviour)x; });
        }
        return null;
    }

    /// <summary>
    /// Only the first element of the type is cast with as, so the result is null both when nothing
    /// matches and when that first match is not a T; later elements of the same type are not tried.
    /// </summary>
    public T GetHUDElement<T>(EHUDElementType type) where T : HUD_Element
    {
        if (_hudElements != null)
        {
            return _hudElements.Find(
                delegate(HUD_Element item)
                {
                    return item != null ? item.Type == type : false;
                }) as T;
        }
        return null;
    }

    /// <summary>
    /// The element joins the next full pass; this call does not mark the HUD dirty itself.
    /// </summary>
    public void AddHudElement(HUD_Element element)
    {
        _hudElements.Add(element);
    }

    public void RemoveHudElement(HUD_Element element)
    {
        _hudElements.Remove(element);
    }

    /// <summary>
    /// Only the first element of the type decides the answer, and only Active counts, so a Disabled
    /// element reports false; false as well when no HUD exists.
    /// </summary>
    public static bool IsActiveHUDElement(EHUDElementType type)
    {
        if (Instance == null)
            return false;
        
        for (int i = 0; i < Instance._hudElements.Count; ++i)
        {
            HUD_Element element = Instance._hudElements[i];
            if (element.Type == type)
            {
                return element.Visibility == EHUDElementState.Active;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Caches the Center child of the HUD_Common object, which becomes the parent of spawned scope
    /// and crosshair models, and picks out three elements by type. If a type appears more than
    /// once, the last one wins.
    /// </summary>
    protected void Awake()
    {
        Transform common = GameObject.Find("HUD_Common").transform;
        _screenCenterTransform = common.FindChild("Center");
        // Doubled orthographic size gives the camera's full height. For example, a size of 1
        // stores 2.
        _uiCameraDoubleSize = UICamera.mainCamera.orthographicSize * 2f;

        foreach (HUD_Element e in _hudElements)
        {
            switch (e.Type)
            {
                case EHUDElementType.RELOAD_BUTTON:
                    _reloadButton = e as HUD_ReloadButton;
                    break;

                case EHUDElementType.PLAYER_HEALTH_BAR:
                    _playerHealthBar = e as HUD_PlayerHealthBar;
                    break;

                case EHUDElementType.TIMER_PANEL:
                    // The timer panel is fetched as a component of its element, not cast like the
                    // other two.
                    _timerPanel = e.GetComponent<HUD_TimerPanel>();
                    break;
            }
        }
    }

    /// <summary>
    /// Clears the health bar and tag registries, asks for the objective text to be read on the next
    /// Update and subscribes to gameplay messages, which are handled by the On methods in the
    /// listener region below.
    /// </summary>
    public void Init()
    {
        _enemiesHealthBars.Clear();
        _enemiesTagging.Clear();

        _needCheckObjectiveDescription = true;

        GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartMoveBetweenVantagePoints, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerOccupiedVantagePoint, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartReloadWeapon, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerCompleteReloadWeapon, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerEnterScope, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerLeaveScope, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartEnterCover, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerEnterCover, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerExitCover, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartThrowGrenade, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerEndThrowGrenade, this);
        GameMessenger.Subscribe(GameMessenger.Messages.WeaponInstalled, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerStartUsePowerup, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerEndUsePowerup, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerEnterStationary, this);
        GameMessenger.Subscribe(GameMessenger.Messages.PlayerLeaveStationary, this);
        GameMessenger.Subscribe(GameMessenger.Messages.ScoreSurvivleChange, this);
        GameMessenger.Subscribe(GameMessenger.Messages.MulLevelScoreSurvivalChange, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AISpawned, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Subscribe(GameMessenger.Messages.AIEscape, this);
        GameMessenger.Subscribe(GameMessenger.Messages.FirstBlockingStarted, this);
        GameMessenger.Subscribe(GameMessenger.Messages.StartCutscenePlayer, this);
        GameMessenger.Subscribe(GameMessenger.Messages.EndCutscenePlayer, this);
        GameMessenger.Subscribe(GameMessenger.Messages.FinishPeaceTime, this);
        GameMessenger.Subscribe(GameMessenger.Messages.BlockingFinished, this);
        GameMessenger.Subscribe(GameMessenger.Messages.ChangeBlocking, this);
        GameMessenger.Subscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
        GameMessenger.Subscribe(GameMessenger.Messages.EnemyWarning, this);
        GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraStarted, this);
        GameMessenger.Subscribe(GameMessenger.Messages.BulletCameraFinished, this);

        // Dirty from the start so the first gameplay Update runs a full pass. The amount callbacks
        // keep button counters such as medkits and grenades current.
        MakeDirty();
        MainSingleton.PlayerData.AddAmountChangedDelegate(PlayerData.AmountType.MEDKIT, MakeDirty);
        MainSingleton.PlayerData.AddAmountChangedDelegate(PlayerData.AmountType.GRENADE, MakeDirty);
        MainSingleton.PlayerData.AddAmountChangedDelegate(PlayerData.AmountType.DAMAGE_BOOST, MakeDirty);
        MainSingleton.PlayerData.AddAmountChangedDelegate(PlayerData.AmountType.AIR_STRIKE, MakeDirty);
        MainSingleton.PlayerData.AddAmountChangedDelegate(PlayerData.AmountType.ENERGY_DRINK, MakeDirty);

        // Assignment rather than +=, so this replaces any delegate already held by PlayerRoot.
        // Health changes go straight to the bar without a full pass.
        PlayerRoot.HealthChangedDelegate = delegate()
        {
            _playerHealthBar.SetPlayerHealthPercentage(PlayerRoot.HealthPercentage);
        };
    }

    public void MakeDirty()
    {
        _dirty = true;
    }

    /// <summary>
    /// Runs once gameplay has started in a loaded game scene. It polls state, marks the HUD dirty
    /// on changes, ticks helpers and timers, and finally applies visibility, either to every
    /// element or only to the crosshair.
    /// </summary>
    void Update()
    {
        if (!LevelRoot.Exists)
        {
            return;
        }

        if(!LevelRoot.IsGameplayStarted)
        {
            return;
        }
    
        // Guard for the HUD scene loaded on its own, where MainSingleton and gameplay objects are
        // absent.
        if (Application.loadedLevelName.Equals("HUD") || !MainSingleton.Exists)
        {
            // game scene is not loaded
            return;
        }

        _currentBlocking = LevelRoot.CurrentBlocking;
        _isLevelFinished = WinLoseConditionChecker.IsLevelFinished;
        // Polling runs only while the level is not finished; the visibility pass at the end runs
        // in both cases.
        if (_isLevelFinished == false)
        {
            //check armor
            if (_playerHealthBar != null && !Mathf.Approximately(_playerArmorPercentage, PlayerRoot.ArmorPercentage))
            {
                _playerArmorPercentage = PlayerRoot.ArmorPercentage;
                _playerHealthBar.SetPlayerArmorPercentage(_playerArmorPercentage);
            }

            // On a change of life state, a death during START_ENTER_COVER drops the cover state so
            // the grenade crosshair and cover button stop treating the player as in cover.
            if (_playerAlive != PlayerRoot.IsAlive)
            {
                _playerAlive = PlayerRoot.IsAlive;
                if (!_playerAlive && _cover == ECoverState.START_ENTER_COVER)
                {
                    _cover = ECoverState.NOT_COVER;
                }
                MakeDirty();
            }

            // Read once per request; this needs _currentBlocking to be non-null at that moment.
            if (_needCheckObjectiveDescription)
            {
                _needCheckObjectiveDescription = false;
                _objectiveDescription = _currentBlocking.GetGeneratedText();
                MakeDirty();
            }

            if (PlayerWeaponRoot.CurrentWeaponBehaviour)
            {
                // An ally in the weapon's target slot counts as no target, so it does not turn the
                // crosshair red or show enemy info.
                AIBehaviour lastGetterTargetEnemy = (PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget && !PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget.Ally) ? PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget : null;
                bool changedTarget = false;
                if (_lastTargetEnemy != lastGetterTargetEnemy)
                {
                    _lastTargetEnemy = lastGetterTargetEnemy;
                    changedTarget = true;
                }

                _haveTargetEnemy = _lastTargetEnemy != null;
                // The health bar helper is updated on a change of target and on every frame a
                // target is held. Marking dirty here makes the crosshair colour follow the target;
                // for example, a target at 0.005 health marks dirty every frame until it is no
                // longer targeted.
                if (changedTarget || _haveTargetEnemy)
                {
                    _enemiesHealthBars.EnemyHealthBarUpdate(this, _haveTargetEnemy);
                    if (changedTarget || (_haveTargetEnemy && PlayerWeaponRoot.CurrentWeaponBehaviour.CurrentEnemyTarget.HealthPercentage < 0.01f))
                    {
                        MakeDirty();
                    }
                }

                // Tag positions are frozen while the bullet camera runs.
                if( !_bulletCameraInAction )
                {
                    _enemiesTagging.EnemyTaggingUpdate(this);
                }

                // Marks dirty on every frame an enemy is targeted, so the full pass runs each
                // frame while aiming at one.
                if (changedTarget || _haveTargetEnemy)
                {
                    _enemiesTagging.SetEnemyTargetData(_haveTargetEnemy);
                    MakeDirty();
                }

                // Only weapons with a clip feed the reload button. Its text is rewritten on every
                // frame, even when the cached counts are unchanged.
                if (PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.WeaponClip != null)
                {
                    float newAmmoCount = PlayerWeaponRoot.GetBulletsInClipCurWeapon();
                    if (!Mathf.Approximately(_ammoCount, newAmmoCount))
                    {
                        _ammoCount = newAmmoCount;
                    }

                    float newClipSize = PlayerWeaponRoot.GetClipSizeCurWeapon();
                    if (!Mathf.Approximately(_ammoTotalCount, newClipSize))
                    {
                        _ammoTotalCount = newClipSize;
                    }

                    SetReloadButtonState();
                }

                // Exact comparison, so after a reload resets _reloadTime to 0, the next frame
                // copies the weapon's value back in before the reload progress pass reads it.
                if (_reloadTime != PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadTime)
                {
                    _reloadTime = PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.ReloadTime;
                    MakeDirty(); 
                }
            }

            // Markers of the current vantage point are synced into HUD widgets and tutorial
            // arrows. An empty or missing array clears both, and without a vantage point both are
            // left as they are.
            if (PlayerRoot.CurrentVP != null)
            {
                VantagePoint.WarningMarker[] markers = PlayerRoot.CurrentVP.GetWarningMarkers();
                if (markers != null && markers.Length > 0)
                {
                    if (_warningMarkers.UpdateWarningMarkers(markers))
                    {
                        MakeDirty();
                    }

                    _liteTutorial.UpdateTutorial(markers, _cover);
                }
                else
                {
                    _warningMarkers.RemoveAllWarningMarkers();
                    _liteTutorial.HideAllArrows();
                }
            }

            if (PlayerWeaponRoot.CurrentWeaponBehaviour && _crosshair != null)
            {
                // Converts the weapon's spread to UI units. For example, a spread of 2, a doubled
                // camera size of 2 and a 1000 pixel screen give 50 * 2 * 2 / 1000 = 0.2, so the
                // top bound sits at _center.y + 0.2.
                float shootingRectGUIWidth = 50.0f * PlayerWeaponRoot.CurrentWeaponBehaviour.ShootingRectGUIWidth * _uiCameraDoubleSize / Screen.height;
                if (!Mathf.Approximately(_shootingRectGUIWidth, shootingRectGUIWidth))
                {
                    _shootingRectGUIWidth = shootingRectGUIWidth;
                    _topPos.y = _center.y + shootingRectGUIWidth;
                    _bottomPos.y = _center.y - shootingRectGUIWidth;
                    _rightPos.x = _center.x + shootingRectGUIWidth;
                    _leftPos.x = _center.x - shootingRectGUIWidth;
                    _crosshair.Dirty = true;
                }
            }

            // Powerup timers tick only while their powerup is running.
            if (!_extraDamageEnable)
            {
                _timerExtraDamage.Update();
            }

            if (!_airStrikeEnable)
            {
                _timerAirStrike.Update();
            }

            if (!_energyDrinkEnable)
            {
                _timerEnergyDrink.Update();
            }

            if (!_bulletCameraInAction)
            {
                _sniperWarningPoints.UpdateSniperWarningPoints();
            }
        }
        else if(_hide == false)
        {
            // Once the level is finished, the HUD is hidden a single time; SetVisible sets _hide,
            // which stops later frames from repeating this.
            SetVisible(false);
        }

        // A full pass clears both the general flag and, through SetState, the need for the
        // crosshair-only path. When no full pass is pending, a changed spread refreshes just the
        // crosshair.
        if (_dirty)
        {
            for (int i = 0; i < _hudElements.Count; ++i)
            {
                HUD_Element hudElement = _hudElements[i];

                if (hudElement != null)
                {
                    SetState(hudElement);
                }
            }

            _dirty = false;
        }
        else if (_crosshair != null && _crosshair.Dirty)
        {
            SetState( _crosshair );
            _crosshair.Dirty = false;
        }
    }

    /// <summary>
    /// Shared hide condition: no current blocking, a finished level, an explicit hide or a running
    /// bullet camera.
    /// </summary>
    private bool NeedHideHUDElement()
    {
        return _currentBlocking == null || _isLevelFinished || _hide || _bulletCameraInAction;
    }

    /// <summary>
    /// Pause hides everything, and tutorial text is left to the tutorial. Other elements get a
    /// state by type: most cases pass a hide condition and a disable condition to SetStateButton,
    /// and refresh their content only when the result is not Hidden.
    /// </summary>
    private void SetState(HUD_Element hudElement)
    {
        if (_pause)
        {
            SetVisibilityByTutorial(hudElement, EHUDElementState.Hidden);
        }
        else
        {
            if(hudElement.Type == EHUDElementType.TUTORIAL_TEXT)
            {
                return;
            }

            if (CommonElementSetState(hudElement) == true)
            {
              
                return;
            }

            switch (hudElement.Type)
            {
                case EHUDElementType.OBJECTIVE_INFO:
                    // While visible, the objective text is localized and written again on every
                    // full pass.
                    if(SetStateButton(hudElement, NeedHideHUDElement(), _fade))
                    {
                        HUD_Text text = hudElement as HUD_Text;
                        if(text)
                        {
                            text.SetText(Utils.GetLocalFormatString(_objectiveDescription, null));
                        }
                    }
                    break;

                case EHUDElementType.TARGET_NAME:
                    // Target name and info also hide when the tagging helper reports no target
                    // info to show.
                    if(SetStateButton(hudElement, NeedHideHUDElement() || !_enemiesTagging.ShowTargetInfo, _fade))
                    {
                        HUD_Text text = hudElement as HUD_Text;
                        if(text)
                        {
                            text.SetText(_enemiesTagging.TargetName);
                        }
                    }
                    break;

                case EHUDElementType.TARGET_INFO:
                    if(SetStateButton(hudElement, NeedHideHUDElement() || !_enemiesTagging.ShowTargetInfo, _fade))
                    {
                        HUD_Text text = hudElement as HUD_Text;
                        if(text)
                        {
                            text.SetText(_enemiesTagging.TargetInfo);
                        }
                    }
                    break;

                case EHUDElementType.MESSAGE:
                    // Messages ignore NeedHideHUDElement; only the bullet camera hides them, and
                    // fade disables them.
                    EHUDElementState _state = _fade ? EHUDElementState.Disabled : EHUDElementState.Active;
                    if( _bulletCameraInAction )
                    {
                        _state = EHUDElementState.Hidden;
                    }
                    SetVisibilityByTutorial(hudElement, _state);
                    break;

                case EHUDElementType.COUNTERS:
                    SetVisibilityByTutorial(hudElement, NeedHideHUDElement() ? EHUDElementState.Hidden : EHUDElementState.Active);
                    break;

                case EHUDElementType.TIMER_PANEL:
                    SetVisibilityByTutorial(hudElement, NeedHideHUDElement() ? EHUDElementState.Hidden : EHUDElementState.Active);
                    break;

                case EHUDElementType.COVER_BUTTON:
                    if (SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        PlayerWeaponRoot.WeaponHidesModel(),
                        _fade))
                    {
                        HUD_SwitchButton switchButton = hudElement as HUD_SwitchButton;
                        if(switchButton)
                        {
                            // State 0 means in cover. Both NOT_COVER and START_ENTER_COVER map to
                            // 1.
                            switchButton.SetState(_cover == ECoverState.IN_COVER ? 0 : 1, false);
                        }
                    }
                    break;

                case EHUDElementType.GRENADE_CROSSHAIR:
                    // Shown only in cover or while entering it; the regular crosshair below
                    // requires the opposite, so at most one of the two is visible.
                    SetStateButton(hudElement,
                       NeedHideHUDElement() ||
                       !PlayerRoot.IsAlive ||
                       _moving ||
                       _cover == ECoverState.NOT_COVER ||
                       _switchPose ||
                       _reloading ||
                       _scope,
                       _fade);
                    break;

                case EHUDElementType.CROSSHAIR:
                    if (SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        _cover != ECoverState.NOT_COVER ||
                        _switchPose ||
                        _reloading ||
                        _scope,
                        _fade))
                    {
                        HUD_Crosshair crosshair = hudElement as HUD_Crosshair;
                        
                        if (crosshair)
                        {
                            // Red while a non-ally enemy is targeted. The last argument tells the
                            // crosshair whether the current weapon is a rifle.
                            crosshair.SetColor(_haveTargetEnemy ? Color.red : Color.white);

                            crosshair.SetParams(
                                _bottomPos,
                                _topPos,
                                _leftPos,
                                _rightPos,
                                PlayerWeaponRoot.CurrentWeaponBehaviour != null && PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.RIFLE);
                        }
                    }
                    break;

                case EHUDElementType.SCOPE:
                    SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        !_scope ||
                        PlayerWeaponRoot.WeaponHidesModel(),
                        _fade);
                    break;

                case EHUDElementType.ZOOM_PANEL:
                    SetStateButton(hudElement, NeedHideHUDElement() || !PlayerRoot.IsAlive || !_scope, _fade);
                    break;

                // Listed so that enemy health bars keep the state their helper gives them; the
                // default branch would hide them.
                case EHUDElementType.ENEMY_HEALTH_BAR:
                    break;

                case EHUDElementType.EXTRADAMAGE_BUTTON:
                    // The first group of conditions hides the button and the second disables it,
                    // so a running boost greys the button out. The first text shows the stock, or
                    // "+" at zero, and while the boost runs the second text, where the timer
                    // writes, replaces it.
                    if (SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving,
                        _grenading ||
                        _switchPose ||
                        !_extraDamageEnable ||
                        _fade))
                    {
                        HUD_ComplexButton complexButton = hudElement as HUD_ComplexButton;

                        if (complexButton)
                        {
                            int extraDamageAmount = MainSingleton.PlayerData.DamageBoostAmount;
                            string result = extraDamageAmount > 0 ? extraDamageAmount.ToString() : "+";
                            complexButton.SetFirstText(result);

                            if (_extraDamageEnable)
                            {
                                complexButton.SetEnableFirstText(true);
                                complexButton.SetEnableSecondText(false);
                            }
                            else
                            {
                                complexButton.SetEnableFirstText(false);
                                complexButton.SetEnableSecondText(true);
                            }
                        }
                    }
                    break;

                case EHUDElementType.AIRSTRIKE_BUTTON:
                    if (SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        PlayerWeaponRoot.Type == WeaponType.STATIONARY_MAXON,
                        _grenading ||
                        _switchPose ||
                        !_airStrikeEnable ||
                        _fade))
                    {
                        HUD_ComplexButton complexButton = hudElement as HUD_ComplexButton;

                        if (complexButton)
                        {
                            int airStrikeAmount = MainSingleton.PlayerData.AirStrikeAmount;
                            string result = airStrikeAmount > 0 ? airStrikeAmount.ToString() : "+";
                            complexButton.SetFirstText(result);

                            // Unlike extra damage, a running air strike keeps the stock text
                            // visible alongside the timer text.
                            if (_airStrikeEnable)
                            {
                                complexButton.SetEnableFirstText(true);
                                complexButton.SetEnableSecondText(false);
                            }
                            else
                            {
                                complexButton.SetEnableFirstText(true);
                                complexButton.SetEnableSecondText(true);
                            }
                        }
                    }
                    break;

                case EHUDElementType.ENERGY_DRINK_BUTTON:
                    // Shown only while scoped, and hidden when the current weapon's sway is
                    // exactly zero. While ready, the stock is written into the second text but
                    // that text stays switched off; while running, the timer writes into its
                    // second part and it is switched on.
                    PlayerWeaponData wdata = MainSingleton.PlayerData.CurrentWeapon;
                    bool canScopeZoom = wdata != null && Mathf.Approximately(wdata.Sway, 0f);
                    if (SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        canScopeZoom ||
                        !_scope,
                        _grenading ||
                        _switchPose ||
                        !_energyDrinkEnable ||
                        _fade))
                    {
                        HUD_ComplexButton complexButton = hudElement as HUD_ComplexButton;

                        if (complexButton)
                        {
                            complexButton.SetEnableFirstText(false);

                            if (_energyDrinkEnable)
                            {
                                int plusNumber = MainSingleton.PlayerData.EnergyDrinkAmount;
                                string result = plusNumber.ToString();
                                complexButton.SetSecondText(result);

                                complexButton.SetEnableSecondText(false);
                            }
                            else
                            {
                                complexButton.SetEnableSecondText(true);
                            }
                        }
                    }
                    break;

                case EHUDElementType.FIRE_BUTTON:
                    SetStateButton(hudElement,
                       NeedHideHUDElement() ||
                       !PlayerRoot.IsAlive ||
                       _moving,
                       _grenading ||
                       _switchPose ||
                       _fade);
                    break;

                case EHUDElementType.GRENADE_BUTTON:
                    // Hidden without a weapon, with a rocket launcher, or when the weapon hides
                    // its model.
                    if (SetStateButton(hudElement, 
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        PlayerWeaponRoot.CurrentWeaponBehaviour == null ||
                        PlayerWeaponRoot.CurrentWeaponBehaviour.WeaponType == WeaponType.ROCKET_LAUNCHER ||
                        PlayerWeaponRoot.WeaponHidesModel(),
                        _grenading ||
                        _switchPose ||
                        _fade))
                    {
                        HUD_ComplexButton complexButton = hudElement as HUD_ComplexButton;
                        if (complexButton)
                        {
                            int grenadeAmount = MainSingleton.PlayerData.GrenadesAmount;
                            string result = grenadeAmount > 0 ? grenadeAmount.ToString() : "+";
                            complexButton.SetFirstText(result);
                        }
                    }
                    break;

                case EHUDElementType.MEDKIT_BUTTON:
                    if (SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving,
                        _fade))
                    {
                        HUD_ComplexButton complexButton = hudElement as HUD_ComplexButton;
                        if (complexButton)
                        {
                            int medkitsAmount = MainSingleton.PlayerData.MedkitsAmount;
                            string result = medkitsAmount > 0 ? medkitsAmount.ToString() : "+";
                            complexButton.SetFirstText(result);
                        }
                    }
                    break;

                // For the move buttons, fade hides the button instead of disabling it.
                case EHUDElementType.MOVE_RIGHT_BUTTON:
                    SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        !_haveRightVP ||
                        _fade);
                    break;

                case EHUDElementType.MOVE_LEFT_BUTTON:
                    SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        !_haveLeftVP ||
                        _fade);
                    break;

                case EHUDElementType.PAUSE_BUTTON:
                    // && binds tighter than ||, so the button hides when the shared condition
                    // holds and no exemption is set, or when the player is dead. For example,
                    // during a blocking change both _hide and its exemption are set, so the button
                    // stays unless the player is dead.
                    SetStateButton(hudElement, NeedHideHUDElement() && _ignorePauseForHide == false || !PlayerRoot.IsAlive, _fade && _ignorePauseForFade == false);
                    break;

                case EHUDElementType.PLAYER_HEALTH_BAR:
                    SetStateButton(hudElement, NeedHideHUDElement() || !PlayerRoot.IsAlive, _fade);
                    break;

                case EHUDElementType.RELOAD_PROGRESS:
                    // The animation starts once per reload. OnPlayerStartReloadWeapon zeroes
                    // _reloadTime and marks dirty, and the next Update restores the weapon's
                    // reload time before this pass, so the animation gets the real duration.
                    if(SetStateButton(hudElement, NeedHideHUDElement() || !PlayerRoot.IsAlive || _reloading == false, _fade))
                    {
                        HUD_SimpleView simpleView = hudElement as HUD_SimpleView;
                        if(simpleView && _needReloading)
                        {
                            _needReloading = false;
                            simpleView.SetTimeAnimAndPlay(_reloadTime);
                        }
                    }
                    break;

                case EHUDElementType.RELOAD_BUTTON:
                    SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        PlayerWeaponRoot.CurrentWeaponBehaviour == null ||
                        PlayerWeaponRoot.CurrentWeaponBehaviour.BaseWeaponData.Type == WeaponType.ROCKET_LAUNCHER,
                        _grenading ||
                        _switchPose ||
                        _fade);
                    break;

                case EHUDElementType.SCOPE_BUTTON:
                    SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        PlayerWeaponRoot.WeaponHidesModel(),
                        _grenading ||
                        _switchPose ||
                        _fade);
                    break;

                case EHUDElementType.LEAVE_BUTTON:
                    SetStateButton(hudElement, NeedHideHUDElement() || !PlayerRoot.IsAlive, _fade);
                    break;
					
				case EHUDElementType.STATIONARY_BUTTON:
                    // Needs a stationary gun placed at the vantage point, and hides while a scoped
                    // weapon is in scope.
                    SetStateButton(hudElement,
                        NeedHideHUDElement() ||
                        !PlayerRoot.IsAlive ||
                        _moving ||
                        !_placedStationaryGun ||
                        (_hasScope && _scope),
                        _grenading ||
                        _switchPose ||
                        _fade);
                    break;

                case EHUDElementType.WEAPON_SWITCH_BUTTON:
                    // Always hidden here, although the tutorial may still change the final state.
                    SetStateButton(hudElement, true, _fade);
                    break;

                case EHUDElementType.TAP_ANYWHERE:
                    SetVisibilityByTutorial(hudElement, _fade ? EHUDElementState.Disabled : EHUDElementState.Active);
                    break;

                case EHUDElementType.WARNING_MARKER:
                    // Markers with time left are shown only when nothing hides the HUD and the
                    // player is not moving or fading. An expired marker is removed from the helper
                    // instead.
                    HUD_WarningMarker element = hudElement as HUD_WarningMarker;
                    if (element != null)
                    {
                        VantagePoint.WarningMarker warningMarker = _warningMarkers.GetWarningMarkerByHud(element);
                        if (warningMarker != null)
                        {
                            if (warningMarker._time > 0)
                            {
                                SetVisibilityByTutorial(hudElement,
                                    !NeedHideHUDElement() && !_moving && !_fade ? EHUDElementState.Active : EHUDElementState.Disabled);
                            }
                            else
                            {
                                _warningMarkers.RemoveWarningMarker(warningMarker);
                            }
                        }
                    }
                    break;

                case EHUDElementType.ARROW:
                    // An arrow is Active only when it has a target transform to point at.
                    bool getArrowTransfrom = false;
                    HUD_TutorialArrow arrow = hudElement as HUD_TutorialArrow;
                    if (arrow != null)
                    {
                        getArrowTransfrom = arrow.GetTargetTransform() != null;
                    }
                    SetVisibilityByTutorial(hudElement,
                        !NeedHideHUDElement() && !_moving && !_fade && getArrowTransfrom ? EHUDElementState.Active : EHUDElementState.Disabled);
                    break;

                case EHUDElementType.ARCADE_TEXT_ARRAY:
                    // Returning early when hidden has the same effect as break, since nothing
                    // follows the switch.
                    if(SetStateButton(hudElement, NeedHideHUDElement() || !PlayerRoot.IsAlive, _fade) == false)
                    {
                        return;
                    }
                    break;

                case EHUDElementType.SPY_MARKER:
                case EHUDElementType.BOSS_MARKER:
                    SetVisibilityByTutorial(hudElement, NeedHideHUDElement() == false && _fade == false ? EHUDElementState.Active : EHUDElementState.Disabled);
                    break;

                case EHUDElementType.WEAPON_SELECTOR:
                case EHUDElementType.WEAPON_SELECTOR_ELEMENT:
                case EHUDElementType.HUD_LOCK:
                    // The selector, its elements and the lock share one rule: Active only while
                    // the selector is requested and no fade runs.
                    SetVisibilityByTutorial(hudElement, _showWeaponSelector && !_fade ? EHUDElementState.Active : EHUDElementState.Disabled);
                    break;

                default:
                    // Any type not handled above is hidden.
                    SetVisibilityByTutorial(hudElement, EHUDElementState.Hidden);
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the three survival-score element types and returns true; for any other type it returns
    /// false so SetState continues with its own switch.
    /// </summary>
    bool CommonElementSetState(HUD_Element hudElement)
    {
        switch (hudElement.Type)
        {
            case EHUDElementType.WAVE_COUNTER:
                SetVisibilityByTutorial(hudElement, EHUDElementState.Hidden);
                break;

            case EHUDElementType.SCORE_SURVIVAL_LABEL:
                SetVisibilityByTutorial(hudElement, EHUDElementState.Hidden);
                break;

            case EHUDElementType.MUL_SUR_SCORE_INDICATOR:
                SetVisibilityByTutorial(hudElement, EHUDElementState.Hidden);
                break;

            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Pushes the cached clip count and clip size to the reload button, if Awake found one.
    /// </summary>
    void SetReloadButtonState()
    {
        if (_reloadButton == null)
        {
            return;
        }

        _reloadButton.SetText(_ammoCount, _ammoTotalCount);
    }

    /// <summary>
    /// Hide wins over disable. The return value is false only when the final state, after the
    /// tutorial override, is Hidden, so callers refresh content whenever the element ends up shown.
    /// </summary>
    public bool SetStateButton(HUD_Element hudElement, bool hide, bool disable = false)
    {
        if (hide)
        {
            return SetVisibilityByTutorial(hudElement, EHUDElementState.Hidden);
        }

        if (disable)
        {
            return SetVisibilityByTutorial(hudElement, EHUDElementState.Disabled);
        }

        return SetVisibilityByTutorial(hudElement, EHUDElementState.Active);
    }

    bool SetVisibilityByTutorial(HUD_Element hudElement, EHUDElementState state)
    {
        // When a tutorial is running it may replace the requested state, for example revealing or
        // hiding a button for a tutorial step.
        state = MainSingleton.TutorialRoot != null ? MainSingleton.TutorialRoot.HUD.GetVisibleByTutorial(hudElement, state) : state;
        hudElement.Visibility = state;

        if (state == EHUDElementState.Hidden)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

#region Static methods

    /// <summary>
    /// These static message helpers do nothing when there is no HUD or no message element.
    /// </summary>
    public static void ShowMessage(HUD_Message.MessagePriority priority, string message)
    {
        if (Instance == null || Instance.Message == null)
        {
            return;
        }

        Instance.Message.ShowMessage(priority, message);
    }

    public static void ShowMessage(HUD_Message.MessagePriority priority, string message, float time)
    {
        if (Instance == null || Instance.Message == null)
        {
            return;
        }

        Instance.Message.ShowMessage(priority, message, time);
    }

    public static void ShowMessage(HUD_Message.MessagePriority priority, string message, float time, Color newColor)
    {
        if (Instance == null || Instance.Message == null)
        {
            return;
        }

        Instance.Message.ShowMessage(priority, message, time, newColor);
    }

    public static void HideMessage(HUD_Message.MessagePriority priority)
    {
        if (Instance == null || Instance.Message == null)
        {
            return;
        }

        Instance.Message.HideMessage(priority);
    }

    /// <summary>
    /// Only requests a full visibility pass; the text is not used here.
    /// </summary>
    public static void ShowSubtitles(string message)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.MakeDirty();
    }

    public static void HideSubtitles()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.MakeDirty();
    }

    public static void HideAllMessages()
    {
        if (Instance == null || Instance.Message == null)
        {
            return;
        }

        Instance.Message.HideAllMessages();
    }

    /// <summary>
    /// Sets the explicit hide flag, which NeedHideHUDElement reads, and marks dirty so the next
    /// Update applies it.
    /// </summary>
    public static void SetVisible(bool visible)
    {
        if (Instance == null)
        {
            return;
        }

        Instance._hide = visible == false;
        Instance.MakeDirty();
    }

    /// <summary>
    /// Spawns a damage number under the controller at scale 36, one unit above the hit point, and
    /// destroys it after its duration. Flamethrower and tesla hits turn the shared angle by 10
    /// degrees and machine gun hits by 60, so three machine gun hits from 0 give 60, 120 and 180;
    /// other weapons reuse the current angle. Damage is shown with one decimal, for example 12.345
    /// becomes "12.3".
    /// </summary>
    public static void AddFloatingText(Vector3 worldPos, float damage, float duration, WeaponType wType)
    {
        if (Instance == null)
        {
            return;
        }
        if (Instance.HUDFloatingTextPrefab == null)
        {
            return;
        }
		if (wType == WeaponType.FLAMETHROWER || wType == WeaponType.TESLA)
		{
			angle = Mathf.Repeat(angle + 10f, 360f);
		}
		else if (wType == WeaponType.MACHINE_GUN)
		{
			angle = Mathf.Repeat(angle + 60f, 360f);
		}

        GameObject obj = Instantiate(Instance.HUDFloatingTextPrefab.gameObject) as GameObject;
        obj.transform.parent = Instance.transform;
        obj.transform.localScale = Vector3.one * 36f;


        HUD_FloatingText flText = obj.GetComponent<HUD_FloatingText>();
		flText.Setup(worldPos + Vector3.up * 1f, string.Format("{0:F1}", damage), duration, angle);
        Destroy(obj, duration);
    }
#endregion

#region Methods for listen messages


    /// <summary>
    /// Hides the movement-sensitive buttons until a vantage point is occupied.
    /// </summary>
    void OnPlayerStartMoveBetweenVantagePoints()
    {
        _moving = true;
        MakeDirty();
    }

    /// <summary>
    /// Ends movement and records what the new vantage point offers: neighbors for the move buttons
    /// and a placed gun for the stationary button.
    /// </summary>
    void OnPlayerOccupiedVantagePoint(VantagePoint TargetVantagePoint)
    {
        _moving = false;

        _haveLeftVP = TargetVantagePoint.LeftVantagePoint != null;
        _haveRightVP = TargetVantagePoint.RightVantagePoint != null;
        _placedStationaryGun = TargetVantagePoint.PlacedStationaryGun != null;

        MakeDirty();
    }

    void OnFirstBlockingStarted()
    {
        MakeDirty();
    }

    /// <summary>
    /// Removes all enemy bars and tags and hides each message priority below NUMBER. No dirty mark
    /// is set here.
    /// </summary>
    void OnBlockingFinished()
    {
        _enemiesHealthBars.ClearAllEnemyHealthBar(this);
        _enemiesTagging.ClearAllEnemyTags(this);
        for (int i = 0; i < (int)HUD_Message.MessagePriority.NUMBER; ++i)
        {
            if (i != (int)HUD_Message.MessagePriority.NUMBER)
            {
                HideMessage((HUD_Message.MessagePriority)i);
            }
        }
    }

    /// <summary>
    /// Starts a reload. The progress animation is requested once, and zeroing _reloadTime makes
    /// Update reload it from the weapon before the next pass.
    /// </summary>
    void OnPlayerStartReloadWeapon()
    {
        _reloading = true;
        _needReloading = true;
        _reloadTime = 0;
        MakeDirty();
    }

    /// <summary>
    /// Both outcomes end the reload the same way.
    /// </summary>
    void OnPlayerCompleteReloadWeapon(bool positive)
    {
        _reloadTime = 0;
        _reloading = false;
        MakeDirty();
    }

    /// <summary>
    /// Ignored for weapons without a HUD scope, so the scope overlay never shows for them.
    /// </summary>
    void OnPlayerEnterScope()
    {
        if (!_hasScope)
        {
            return;
        }

        _scope = true;
        MakeDirty();
    }

    void OnPlayerLeaveScope()
    {
        _scope = false;
        MakeDirty();
    }

    /// <summary>
    /// Refreshes _playerAlive so Update's life check compares against the current value, hides the
    /// current tutorial arrow and marks the start of entering cover.
    /// </summary>
    void OnPlayerStartEnterCover()
    {
        _playerAlive = PlayerRoot.IsAlive;
        _liteTutorial.HideArrow();
        _cover = ECoverState.START_ENTER_COVER;
        MakeDirty();
    }

    void OnPlayerEnterCover()
    {
        _playerAlive = PlayerRoot.IsAlive;
        _cover = ECoverState.IN_COVER;
        MakeDirty();
    }

    void OnPlayerExitCover()
    {
        _playerAlive = PlayerRoot.IsAlive;
        _cover = ECoverState.NOT_COVER;
        MakeDirty();
    }

    void OnPlayerStartThrowGrenade()
    {
        _grenading = true;
        MakeDirty();
    }

    void OnPlayerEndThrowGrenade()
    {
        _grenading = false;
        MakeDirty();
    }

    /// <summary>
    /// Replaces the scope and crosshair of the previous weapon with those of the new one. New
    /// elements start Hidden, and the final MakeDirty lets the next pass decide their state.
    /// </summary>
    void OnWeaponInstalled(PlayerWeaponBehaviour playerWeaponBehaviour)
    {
        if (!playerWeaponBehaviour)
            return;

        // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
        for (int i = _hudElements.Count - 1; i >= 0; --i)
        {
            // Destroyed entries compare equal to null and are skipped.
            if (!_hudElements[i])
                continue;

            if (_hudElements[i].Type == EHUDElementType.SCOPE || _hudElements[i].Type == EHUDElementType.CROSSHAIR)
            {
                Destroy(_hudElements[i].gameObject);
                _hudElements.RemoveAt(i);
            }
        }

        // Cleared before the new weapon is inspected, so a weapon without a HUD scope leaves
        // scoping disabled.
        _hasScope = false;

        if (playerWeaponBehaviour.ScopeModel)
        {
            GameObject obj = Instantiate(playerWeaponBehaviour.ScopeModel) as GameObject;
            obj.transform.parent = _screenCenterTransform;
            obj.transform.localPosition = _scopeLocalPosition;
            obj.transform.localScale = Vector3.one;

            HUD_Scope scope = obj.GetComponent<HUD_Scope>();

            if (scope)
            {
                scope.WeaponInstalled(playerWeaponBehaviour);
                _hudElements.Add(scope);
                scope.Visibility = EHUDElementState.Hidden;
                _hasScope = true;

                // The zoom panel is the child named Zoom of the scope model. It joins the list on
                // its own and is destroyed along with its parent on the next weapon change.
                HUD_SimpleView zoom = Util.FindChild(scope, "Zoom").GetComponent<HUD_SimpleView>();
                _hudElements.Add(zoom);
                zoom.Visibility = EHUDElementState.Hidden;
            }
        }

        if (playerWeaponBehaviour.CrosshairModel)
        {
            GameObject obj = Instantiate(playerWeaponBehaviour.CrosshairModel) as GameObject;
            obj.transform.parent = _screenCenterTransform;
            obj.transform.localPosition = _crosshairLocalPosition;
            obj.transform.localScale = Vector3.one;

            HUD_Crosshair crosshair = (obj.GetComponent<HUD_Crosshair>());
            
            if (crosshair)
            {
                _hudElements.Add(crosshair);
                _crosshair = crosshair;
                crosshair.Visibility = EHUDElementState.Hidden;
            }
        }

        MakeDirty();
    }

    /// <summary>
    /// Acts only when the powerup is a T and the button exists: it plays the sound, arms the timer
    /// with the powerup's action time, routes the timer text to the button, and clears the ready
    /// flag. Without the button nothing changes and the flag stays true.
    /// </summary>
    void TryStartUsePowerup <T>(PowerupBase powerup, EHUDElementType elementType, HUD_Timer hudTimer, string soundId, bool firstPartText, ref bool powerupEnable) where T : PowerupBase
    {
        if (powerup as T != null)
        {
            HUD_ComplexButton hudComplexButton = GetHUDElement<HUD_ComplexButton>(elementType);
            if (hudComplexButton != null)
            {
                MainSingleton.SoundManager.PlaySound(soundId);

                hudTimer.SetTimer(powerup.ActionTime);
                // The cast gives the conditional a delegate type, since both branches are method
                // groups.
                hudTimer.SetDelegate(firstPartText ? hudComplexButton.SetSecondText : (HUD_Timer.ApplyTime)hudComplexButton.SetSecondTextSecondPart);

                powerupEnable = false;
                MakeDirty();
            }
        }
    }

    /// <summary>
    /// Stops the timer and marks the button ready again, but only for a powerup of type T.
    /// </summary>
    void TryStopUsePowerup<T>(PowerupBase powerup, HUD_Timer hudTimer, ref bool powerupEnable) where T : PowerupBase
    {
        if (powerup as T != null)
        {
            hudTimer.SetTimer(0);

            powerupEnable = true;
            MakeDirty();
        }
    }

    /// <summary>
    /// Each powerup matches at most one of the three calls; air strike reuses the extra damage
    /// sound.
    /// </summary>
    void OnPlayerStartUsePowerup(PowerupBase powerup)
    {
        TryStartUsePowerup<PowerupExtraDamage>(powerup, EHUDElementType.EXTRADAMAGE_BUTTON, _timerExtraDamage, SoundManager.SOUND_EXTRA_DAMAGE_USE, true, ref _extraDamageEnable);
        TryStartUsePowerup<PowerupAirStrike>(powerup, EHUDElementType.AIRSTRIKE_BUTTON, _timerAirStrike, SoundManager.SOUND_EXTRA_DAMAGE_USE, true, ref _airStrikeEnable);
        TryStartUsePowerup<PowerupEnergyDrink>(powerup, EHUDElementType.ENERGY_DRINK_BUTTON, _timerEnergyDrink, SoundManager.SOUND_COMBO_LEVEL_UP, false, ref _energyDrinkEnable);
    }

    void OnPlayerEndUsePowerup(PowerupBase powerup)
    {
        TryStopUsePowerup<PowerupExtraDamage>(powerup, _timerExtraDamage, ref _extraDamageEnable);
        TryStopUsePowerup<PowerupAirStrike>(powerup, _timerAirStrike, ref _airStrikeEnable);
        TryStopUsePowerup<PowerupEnergyDrink>(powerup, _timerEnergyDrink, ref _energyDrinkEnable);
    }

    /// <summary>
    /// Reveals enemy tags once the peace period is over.
    /// </summary>
    void OnFinishPeaceTime()
    {
        _enemiesTagging.ShowEnemiesTagging(this);
    }

    /// <summary>
    /// Each spawned AI gets a health bar and a tag; died, parked and escaped AIs all lose both.
    /// </summary>
    void OnAISpawned(AIBehaviour aiBehaviour)
    {
		_enemiesHealthBars.AddEnemyHealthBar(this, aiBehaviour);
        _enemiesTagging.AddEnemyTagging(this, aiBehaviour);
    }

    void OnAIDied(AIBehaviour aiBehaviour)
    {
        _enemiesHealthBars.ClearEnemyHealthBar(this, aiBehaviour);
        _enemiesTagging.ClearEnemyTag(this, aiBehaviour);
    }

    void OnAIParked(AIBehaviour aiBehaviour)
    {
        _enemiesHealthBars.ClearEnemyHealthBar(this, aiBehaviour);
        _enemiesTagging.ClearEnemyTag(this, aiBehaviour);
    }

    void OnAIEscape(AIBehaviour aiBehaviour)
    {
        _enemiesHealthBars.ClearEnemyHealthBar(this, aiBehaviour);
        _enemiesTagging.ClearEnemyTag(this, aiBehaviour);
    }

    /// <summary>
    /// Fades and hides the HUD during a blocking change while keeping the pause button available.
    /// </summary>
    void OnChangeBlocking()
    {
        _fade = true;
        _ignorePauseForFade = true;
        _hide = true;
        _ignorePauseForHide = true;
        MakeDirty();
    }

    /// <summary>
    /// Undoes OnChangeBlocking, asks for the new objective text and hides the timer panel, which
    /// Awake must have found.
    /// </summary>
    void OnCurrentBlockingSwitched()
    {
        _needCheckObjectiveDescription = true;
        _fade = false;
        _ignorePauseForFade = false;
        _hide = false;
        _ignorePauseForHide = false;
        MakeDirty();

        _timerPanel.Hide();
    }

    /// <summary>
    /// Sniper warning points are drawn and updated by their helper each Update, except during the
    /// bullet camera.
    /// </summary>
    void OnEnemyWarning(EnemyWarningPointInfo wpi)
    {
        _sniperWarningPoints.AddPoint(wpi);
    }

    /// <summary>
    /// Hides tags and sniper points at once. There is no dirty mark here, so other elements pick up
    /// the hidden state at the next full pass.
    /// </summary>
    void OnBulletCameraStarted()
    {
        _bulletCameraInAction = true;
        _enemiesTagging.HideEnemyTags();
        _sniperWarningPoints.HidePoints();
    }

    void OnBulletCameraFinished()
    {
        StartCoroutine(WaitAndBulletCameraFinished());
    }

    /// <summary>
    /// Two end-of-frame waits keep the flag set for about two more frames after the camera
    /// finishes, so tagging and sniper updates resume afterwards.
    /// </summary>
    IEnumerator WaitAndBulletCameraFinished()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        _bulletCameraInAction = false;
    }

#endregion

    void OnDestroy()
    {
        Close();
    }

	/// <summary>
	/// Drops the prefab references, removes the amount callbacks while MainSingleton still exists,
	/// and unsubscribes every message that Init subscribed.
	/// </summary>
	public void Close()
	{
        if (HUDEnemyHealthBarPrefab != null)
        {
            HUDEnemyHealthBarPrefab = null;
        }

        if (HUDEnemyTaggingPrefab != null)
        {
            HUDEnemyTaggingPrefab = null;
        }

        if (HUDEnemySniperWarningPointPrefab != null)
        {
            HUDEnemySniperWarningPointPrefab = null;
        }

        if (HUDWarningMarkerPrefab != null)
        {
            HUDWarningMarkerPrefab = null;
        }

        if (HUDTutorialArrowPrefab != null)
        {
            HUDTutorialArrowPrefab = null;
        }

        if (HUDTutorialArrowGrenadePrefab != null)
        {
            HUDTutorialArrowGrenadePrefab = null;
        }

        if(MainSingleton.Exists)
        {
            MainSingleton.PlayerData.RemoveAmountChangedDelegate(PlayerData.AmountType.MEDKIT, MakeDirty);
            MainSingleton.PlayerData.RemoveAmountChangedDelegate(PlayerData.AmountType.GRENADE, MakeDirty);
            MainSingleton.PlayerData.RemoveAmountChangedDelegate(PlayerData.AmountType.DAMAGE_BOOST, MakeDirty);
            MainSingleton.PlayerData.RemoveAmountChangedDelegate(PlayerData.AmountType.AIR_STRIKE, MakeDirty);
            MainSingleton.PlayerData.RemoveAmountChangedDelegate(PlayerData.AmountType.ENERGY_DRINK, MakeDirty);
        }

        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartMoveBetweenVantagePoints, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerOccupiedVantagePoint, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartReloadWeapon, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerCompleteReloadWeapon, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEnterScope, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerLeaveScope, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartEnterCover, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEnterCover, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerExitCover, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartThrowGrenade, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEndThrowGrenade, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.WeaponInstalled, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerStartUsePowerup, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEndUsePowerup, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerEnterStationary, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.PlayerLeaveStationary, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.ScoreSurvivleChange, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.MulLevelScoreSurvivalChange, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AISpawned, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIDied, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIParked, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.AIEscape, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.FirstBlockingStarted, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.StartCutscenePlayer, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.EndCutscenePlayer, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.FinishPeaceTime, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BlockingFinished, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.ChangeBlocking, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.CurrentBlockingSwitched, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.EnemyWarning, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraStarted, this);
        GameMessenger.Unsubscribe(GameMessenger.Messages.BulletCameraFinished, this);
    }
}
