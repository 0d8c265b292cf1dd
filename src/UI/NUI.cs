using System.Collections.Generic;
using UnityEngine;

// The hub of the UI, on the "UIRoot" prefab (UIRoot/Camera holds the UICamera under which the windows live): its window
// and element managers, colours, effects and the current screen. The fader and the Open*/Show* calls for the screens
// and popups are in the partial files NUI.*.cs, grouped by the windows they need.
public partial class NUI : MonoBehaviour
{
	public UICamera uiCamera;

	private NUIWindowManager _windowManager;
	private NUIElementManager _elementManager;
	private NUIScreen _screen;
	private UIColors _colors;
	private NUIEffectsManager _effectsManager;

	public UICamera mapUICamera { get; set; }

	public bool NoNetworkWarningWasShown { get; set; }

	public NUIWindowManager windowManager
	{
		get { Init(); return _windowManager; }
	}

	public NUIElementManager elementManager
	{
		get { Init(); return _elementManager; }
	}

	// The screen open now (a window of DepthOrderPriority.Screen); opening another screen closes it.
	public NUIScreen screen
	{
		get { return _screen; }
	}

	public UIColors colors
	{
		get
		{
			if (_colors == null)
				_colors = gameObject.GetOrAddComponent<UIColors>();
			return _colors;
		}
	}

	public NUIEffectsManager effectsManager
	{
		get
		{
			if (_effectsManager == null)
				_effectsManager = gameObject.GetOrAddComponent<NUIEffectsManager>();
			return _effectsManager;
		}
	}

	void Awake()
	{
		Init();
	}

	void Init()
	{
		if (_windowManager != null)
			return;
		if (uiCamera == null)
			uiCamera = GetComponentInChildren<UICamera>();
		_windowManager = new NUIWindowManager(uiCamera);
		_elementManager = new NUIElementManager(uiCamera);
		_windowManager.onWindowOpen += OnWindowOpen;
		_windowManager.onWindowClose += OnWindowClose;
	}

	void Update()
	{
		windowManager.CheckScreenSizeChanged();
	}

	void OnWindowOpen(NUIWindow window)
	{
		NUIScreen newScreen = window as NUIScreen;
		if (newScreen == null || newScreen == _screen)
			return;
		NUIScreen oldScreen = _screen;
		_screen = newScreen;
		if (oldScreen != null)
			oldScreen.Close();
	}

	void OnWindowClose(NUIWindow window)
	{
		if (window == _screen)
			_screen = null;
		AnnoyingPopupsHelper.TryShowDeferredDialogs();
	}

	public void CloseCurrentScreen()
	{
		if (_screen != null)
			_screen.Close();
	}

	public T FindChildWithComponent<T>() where T : Component
	{
		return GetComponentInChildren<T>();
	}

	// The first open element of this type (for the tutorial's pointers).
	public NUIElement GetUIElement(ENUIElementType type)
	{
		List<NUIElement> elements = GetUIElements(type);
		return elements.Count > 0 ? elements[0] : null;
	}

	// The open elements of this type in the windows, the top window first.
	public List<NUIElement> GetUIElements(ENUIElementType type)
	{
		List<NUIElement> result = new List<NUIElement>();
		foreach (NUIWindow window in windowManager.activeWindows)
		{
			if (window != null && window.gameObject.activeInHierarchy)
				CollectElements(window.gameObject, type, result);
		}
		return result;
	}

	// The elements of this type on the map (under the map's UI camera).
	public List<NUIElement> GetMapElements(ENUIElementType type)
	{
		List<NUIElement> result = new List<NUIElement>();
		if (mapUICamera != null)
			CollectElements(mapUICamera.gameObject, type, result);
		return result;
	}

	static void CollectElements(GameObject root, ENUIElementType type, List<NUIElement> result)
	{
		foreach (NUIElement e in root.GetComponentsInChildren<NUIElement>())
		{
			if (e.Type == type && !result.Contains(e))
				result.Add(e);
		}
	}
}
