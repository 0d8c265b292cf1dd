/*
 * Controls which map-scene view is shown. Awake registers a static instance and starts a coroutine
 * that builds the BriefView, finds the MapView and StoreView children, prefetches several NUI
 * screens, then opens the view held in _lastView. Static methods switch views by disabling the
 * current view and enabling the target through GetViewByType, which maps many TypeView values onto
 * one StoreView. _currentView and _lastView are static, so they outlive this component, and
 * SetViewToGoOnStart can pick the first view before initialization runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Script CONTROLADOR de flujo de las vistas del mapa.
/// </summary>
public class MapFlowScript : InitializationMonoBehaviour {
	/// <summary>
	/// Enumeracion de las vistas del mapa.
	/// </summary>
	public enum TypeView {
		Map,
		Brief,
		Store,
		UpgradeCurrentWeaponFromBrief,
		UpgradeCurrentWeaponFromMap,
		Items,
		Weapons,
		RiflesFromBrief,
		RiflesFromMap,
		MachunegunsFromBrief,
		MachunegunsFromMap,
		BazookasFromBrief,
		BazookasFromMap,
		SpecopsFromBrief,
		SpecopsFromMap,
		PacksFromBrief,
		PacksFromMap
	}

	private BriefView _brief;
	private MapView _map;
	private StoreView _store;
	private static MapFlowScript _instance;
	/// <summary>
	/// Static, so it survives scene reloads; initialization resets it to Store before the first
	/// GoToView.
	/// </summary>
	private static TypeView _currentView = TypeView.Store;
	private static TypeView _lastView = TypeView.Store; // mantener ultima vista para pintarla al escena cargar.
	private bool _showLoading = true;

	#region Inicializacion
	protected override void Awake() {
		base.Awake();
		// Set before the coroutine starts so the static view methods can reach this component.
		_instance = this;
		_initializationStepsCount = 5;
		StartCoroutine(InitializationCoroutine());
	}

	public IEnumerator InitializationCoroutine() {
		AnnoyingPopupsHelper.CVADlgState = AnnoyingPopupsHelper.CVADialogState.UNKNOWN;
		
		gameObject.AddComponent<MapComponents>();
				
		if (_showLoading){
			Loading.GetInitializationProgressDelegate = GetInitializationProgress;
			yield return StartCoroutine(WaitForDelay());
		}
		
		// Because of this reset, the closing GoToView(_lastView) disables the StoreView and
		// overwrites _lastView with Store when another view was requested; if Store was requested,
		// it is simply enabled.
		_currentView = TypeView.Store;
		
		GameObject brief = new GameObject("BriefView");
        brief.transform.parent = transform;
		_brief = brief.gameObject.AddComponent<BriefView>();

		_map = GetComponentInChildren(typeof(MapView)) as MapView;
		_store = GetComponentInChildren(typeof(StoreView)) as StoreView;

		// Solo activamos el audio listener de este nivel, cuando no hay player en escena(fuera de mision)
		GetComponent<AudioListener>().enabled = !SingletonMonoBehaviour<PlayerRoot>.Exists;

        if (_showLoading)
        {
            yield return StartCoroutine(WaitForDelay());
        }

        // Each missing screen is opened and closed once so a later Open can reuse the pooled
        // element if it is cached on close; ElementCreated checks only that pool, so screens
        // already pooled are skipped.
        BaseHomeScreen.prefetching = true;
		if (!MainSingleton.NUI.elementManager.ElementCreated(typeof(MissionsScreen))) {
			MissionsScreen.Open().Close();
            if (_showLoading) yield return StartCoroutine(WaitForDelay());
        }
		if (!MainSingleton.NUI.elementManager.ElementCreated(typeof(ShopScreen))) {
			ShopScreen.Open().Close();
            if (_showLoading) yield return StartCoroutine(WaitForDelay());
        }
        if (!MainSingleton.NUI.elementManager.ElementCreated(typeof(HomeScreen))) {
			HomeScreen.Open().Close();
            if (_showLoading) yield return StartCoroutine(WaitForDelay());
        }
		if (!MainSingleton.NUI.elementManager.ElementCreated(typeof(UpgradeScreen))) {
			UpgradeScreen.Open().Close();
            if (_showLoading) yield return StartCoroutine(WaitForDelay());
        }
        if (!MainSingleton.NUI.elementManager.ElementCreated(typeof(HeroicPopup)))
        {
            HeroicPopup.Open().Close();
            if (_showLoading) yield return StartCoroutine(WaitForDelay());
        }
        BaseHomeScreen.prefetching = false;

        GameMessenger.Send(GameMessenger.Messages.Init_LevelRootReady);
		
		GoToView(_lastView);
	}

	/// <summary>
	/// Clearing _instance stops GoToViewWithoutOpen from disabling views once this object is gone.
	/// </summary>
	protected override void OnDestroy(){
		base.OnDestroy();
		_instance = null;
		GetComponent<AudioListener>().enabled = false;
	}
	#endregion
		
	#region Manejo de vistas
	public static void GoToViewWithoutOpen(TypeView toType) {
		// Only a real change records _lastView and disables the outgoing view; with no instance
		// the static fields are still updated.
		if (_instance && _currentView != toType){
			_lastView = _currentView;
			_instance.GetViewByType(_currentView).EnableView(false, _currentView, null);
		}
		
		// Entering Brief forces _lastView to Map. Example: from Store, GoToView(Brief) first sets
		// _lastView to Store, then this replaces it with Map.
		if (toType == TypeView.Brief && _lastView != TypeView.Map) {
			_lastView = TypeView.Map;
		}
		
		_currentView = toType;
	}
	
	public static void GoToView(TypeView toType) {
		GoToView(toType, null);
	}
	
	public static void GoToView(TypeView toType, object param) {
		GoToViewWithoutOpen(toType);
		// If toType equals the current view, nothing is disabled and the same view is enabled
		// again with the new param.
		_instance.GetViewByType(toType).EnableView(true, toType, param);
	}
	
	public static void SetViewToGoOnStart(TypeView type) {
		_lastView = type;
	}
	
	/// <summary>
	/// Map and Brief have their own views; every other declared value shares the single StoreView,
	/// which receives the exact TypeView through EnableView. Values outside the enum return null.
	/// </summary>
	private BaseView GetViewByType(TypeView type) {
		switch(type) {
			case TypeView.Map:
				return _map;
			case TypeView.Brief:
				return _brief;
			case TypeView.Store:
			case TypeView.UpgradeCurrentWeaponFromBrief:
			case TypeView.UpgradeCurrentWeaponFromMap:
			case TypeView.Items:
			case TypeView.Weapons:
			case TypeView.RiflesFromBrief:
			case TypeView.RiflesFromMap:
			case TypeView.MachunegunsFromBrief:
			case TypeView.MachunegunsFromMap:
			case TypeView.BazookasFromBrief:
			case TypeView.BazookasFromMap:
			case TypeView.SpecopsFromBrief:
			case TypeView.SpecopsFromMap:
			case TypeView.PacksFromBrief:
			case TypeView.PacksFromMap:
				return _store;
		}
		return null;
	}
	#endregion
	
	public static bool IsView(TypeView type){
		return _currentView == type;
	}
}
