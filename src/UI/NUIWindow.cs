using UnityEngine;

// A window of the NUI: a screen, a popup or an overlay. Open<T> makes it from its prefab (the type's name, or code for a
// null prefab), the window manager orders it by depth and OpenWindow activates it; Close hands it back to the element
// manager (what the window attached while open is removed on its deactivation).
public class NUIWindow : NUIElement
{
	public enum DepthOrderPriority
	{
		Screen,
		Popup,
		RegularWindow,
		Overlay,
		TopOverlay,
		EventOverlay,
		Tutorial
	}

	public int depthOrder;

	private bool _opened;

	public static T Open<T>() where T : NUIWindow
	{
		return Open<T>(typeof(T).Name);
	}

	public static T Open<T>(string prefab) where T : NUIWindow
	{
		NUI nui = NUIRoot.NUI;
		T window = nui.elementManager.CreateElement<T>(prefab);
		if (window == null)
		{
			Debug.LogError("NUIWindow: no prefab " + prefab + " for " + typeof(T).Name);
			return null;
		}
		window.prefabPath = prefab;
		window._opened = true;
		nui.windowManager.OpenWindow(window);
		window.OpenWindow();
		nui.windowManager.RefreshOrder();
		return window;
	}

	public static bool IsOpened<T>() where T : NUIWindow
	{
		return NUIRoot.NUI.windowManager.FindActiveWindowOfType<T>() != null;
	}

	public bool isOpened
	{
		get { return _opened; }
	}

	protected virtual void OpenWindow()
	{
		Activate();
		OnLayout();
	}

	public virtual void Close()
	{
		Remove(false);
	}

	public override void Remove(bool forceDestroy)
	{
		if (_opened)
		{
			_opened = false;
			Deactivate();
			NUIRoot.NUI.windowManager.CloseWindow(this);
		}
		NUIRoot.NUI.elementManager.RemoveElement(this, forceDestroy);
	}

	protected virtual void OnLayout()
	{
	}

	public virtual void OnScreenSizeChanged()
	{
		OnLayout();
	}

	public virtual DepthOrderPriority GetDepthOrderPriority()
	{
		return DepthOrderPriority.RegularWindow;
	}

	public virtual bool IsBlockingInput()
	{
		return true;
	}

	public virtual bool IsFullScreenOverlap()
	{
		return false;
	}

	public virtual bool IsSpecialScreenOverlap()
	{
		return false;
	}

	public virtual bool IsSpecialOverlapedScreen()
	{
		return false;
	}

	public static void SetZOrder(Component c, float z)
	{
		Transform t = c.transform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(p.x, p.y, z);
	}

	public void LayoutAbsolute(Component c, UIAnchorCustom.Side side)
	{
		LayoutAbsolute(c, side, 0f, 0f, null);
	}

	public void LayoutAbsolute(Component c, UIAnchorCustom.Side side, float x, float y)
	{
		LayoutAbsolute(c, side, x, y, null);
	}

	// Places c at a side of the widget (its size being its scale) or, without one, of the screen, moved by x, y.
	public void LayoutAbsolute(Component c, UIAnchorCustom.Side side, float x, float y, UIWidget relativeTo)
	{
		Vector2 f = UIAnchorCustom.GetSideFactor(side);
		Vector3 pos;
		if (relativeTo != null)
		{
			Vector3 size = relativeTo.cachedTransform.localScale;
			Vector2 pivot = relativeTo.pivotOffset;
			Vector3 origin = cachedTransform.InverseTransformPoint(relativeTo.cachedTransform.position);
			pos = new Vector3(origin.x + (pivot.x + f.x) * size.x, origin.y + (pivot.y - 1f + f.y) * size.y, 0f);
		}
		else
		{
			pos = new Vector3((f.x - 0.5f) * UIUtil.ScreenWidth(), (f.y - 0.5f) * UIUtil.ScreenHeight(), 0f);
		}
		Transform t = c.transform;
		Vector3 local = t.parent == cachedTransform || t.parent == null ? pos : t.parent.InverseTransformPoint(cachedTransform.TransformPoint(pos));
		t.localPosition = new Vector3(local.x + x, local.y + y, t.localPosition.z);
	}

	// A window draws through a panel of its own.
	public void CheckPanelExists()
	{
		if (GetComponent<UIPanel>() == null)
			gameObject.AddComponent<UIPanel>();
	}

	public void RefreshPanel()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.Refresh();
	}
}
