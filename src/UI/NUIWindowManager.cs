/*
 * Keeps the list of open NUI windows, stacks them by priority and open order, and raises events
 * when windows open or close or the screen size changes. OpenWindow gives each new window a
 * depthOrder one above the current highest. RefreshOrder, run after closing, sorts the list top
 * first, spreads the windows over z from -500 toward 1500 and hides windows covered by a
 * full-screen or special overlap above them.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Linq;
using UnityEngine;

public class NUIWindowManager
{
	const float windowMaxDepth = 1500f;
	const float windowMinDepth = -500f;

	public event Action<NUIWindow> onWindowOpen;
	public event Action<NUIWindow> onWindowClose;
	public event Action onScreenSizeChanged;

	Vector2 _lastScreenSize = Vector2.one;
	List<NUIWindow> _activeWindows = new List<NUIWindow>(32);
	public List<NUIWindow> activeWindows {get {return _activeWindows;}}
	
	/// <summary>
	/// _lastScreenSize starts at (1, 1), so this first check records the real screen size.
	/// </summary>
	public NUIWindowManager (UICamera uiCamera) {
		CheckScreenSizeChanged();
	}
	
	public T FindActiveWindowOfType<T>() where T : NUIWindow
	{
		foreach (var win in _activeWindows.ToArray())
		{
			if (win is T)
			{
				return win as T;
			}
		}

		return null;
	}

	public void OpenWindow(NUIWindow window)
	{
		GameObject go = window.gameObject;

		BoxCollider collider = go.collider as BoxCollider;
		// Input-blocking windows without a collider get a large thin BoxCollider centred on the
		// window.
		if (window.IsBlockingInput() && collider == null) {
			
			collider = go.AddComponent<BoxCollider>();
			collider.size = new Vector3(5000, 3000, 0.01f);
			collider.center = Vector3.zero;
		}
		
		_activeWindows.Add(window);
		// OpenWindow does not re-sort or reposition; that waits for RefreshOrder.
		window.depthOrder = GetTopDepthOrder() + 1;

		if (onWindowOpen != null) {
			onWindowOpen(window);
		}
		
	}

	public void CloseAllPopus()
	{
		// Iterating a copy keeps the loop valid if closing a popup changes _activeWindows.
		List<NUIWindow> activeWindowsCopy = new List<NUIWindow>(_activeWindows);
		
		foreach (var win in activeWindowsCopy)
		{
			if (win.GetDepthOrderPriority() == NUIWindow.DepthOrderPriority.Popup)
			{
				win.Close();
			}
		}
	}
	
	public bool IsActiveWindowClosed(NUIWindow window)
	{
		return !_activeWindows.Contains(window);
	}

	public void CloseWindow(NUIWindow window)
	{
		_activeWindows.Remove(window);
		RefreshOrder();
		if (onWindowClose != null) onWindowClose(window);
	}
	
	public int GetActiveWindowsCount()
	{
		return _activeWindows.Count;
	}
	
	public int GetActiveWindowsCount(Predicate<NUIWindow> match)
	{
		var count = 0;
		foreach (var win in _activeWindows)
		{
			if (match(win))
			{
				++count;
			}
		}
		
		return count;
	}

	int GetTopDepthOrder () {
		int maxOrder = 0;
		foreach (var win in _activeWindows) {
			maxOrder = Mathf.Max(win.depthOrder, maxOrder);
		}
		return maxOrder;
	}

	public void RefreshOrder()
	{
		if (_activeWindows.Count == 0) {
			return;
		}

		// sort from top to bottom
		_activeWindows.Sort(delegate(NUIWindow x, NUIWindow y) {
			if(x == y)
			{
				return 0;
			}
			else if(x.GetDepthOrderPriority() > y.GetDepthOrderPriority() || 
			        (x.GetDepthOrderPriority() == y.GetDepthOrderPriority() && x.depthOrder > y.depthOrder))
			{
				return -1;
			}
			else
			{
				return 1;
			}
		});

        float zDepth = windowMinDepth;
	    // With 4 windows, deltaDepth is (1500 - -500) / 4 = 500, giving z of -500, 0, 500 and 1000
	    // from top to bottom.
	    float deltaDepth = (windowMaxDepth - windowMinDepth)/_activeWindows.Count;

	    bool hasFullScreenOverlapAbove = false;
		bool hasSpecialOverlapAbove = false;

		foreach (var win in new List<NUIWindow>(_activeWindows)) {
			if (win != null && _activeWindows.Contains(win))
			{
				Util.SetLocalZ(win.transform, zDepth);
				zDepth += deltaDepth;
				
				// Here enable means the window should be hidden, and SetActive runs only when its
				// state differs; a window's own overlap flags affect only the windows after it.
				bool enable = hasFullScreenOverlapAbove || (hasSpecialOverlapAbove && win.IsSpecialOverlapedScreen());
				if ( win.gameObject.activeSelf == enable )
				{
					win.gameObject.SetActive(!enable);
				}
				
				if (win.IsFullScreenOverlap()) hasFullScreenOverlapAbove = true;	
				if (win.IsSpecialScreenOverlap()) hasSpecialOverlapAbove = true;	
			}
		}
	}
	
	public void CheckScreenSizeChanged () {
		var newSize = new Vector2(Screen.width, Screen.height);
		if (_lastScreenSize != newSize) {
			foreach (var win in _activeWindows) {
				win.OnScreenSizeChanged();
			}

			if (onScreenSizeChanged != null) onScreenSizeChanged();
			_lastScreenSize = newSize;
		}
	}
}
