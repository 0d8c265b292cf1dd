using System.Collections.Generic;
using UnityEngine;

// A window of the NUI: a screen, a popup or an overlay. Open<T> makes it from its prefab (the type's name, or code for a
// null prefab), the window manager orders it by depth and OpenWindow activates it; Close hands it back to the element
// manager after removing what it attached while open.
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
	private List<GameObject> _attached = new List<GameObject>();
	private List<Component> _tempComponents = new List<Component>();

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
			DetachAll();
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

	// A copy of the prefab under parent, removed when the window closes.
	public T AttachPrefab<T>(string prefab, Transform parent) where T : Component
	{
		if (typeof(NUIElement).IsAssignableFrom(typeof(T)))
			return AttachElementOfType(prefab, typeof(T), parent) as T;
		GameObject go = Util.CreateGameObject(prefab);
		if (go == null)
		{
			Debug.LogError(name + ": no prefab " + prefab);
			return null;
		}
		Attach(go, parent);
		T c = go.GetComponent<T>();
		if (c == null)
			c = go.GetComponentInChildren<T>();
		return c;
	}

	public T AttachPrefab<T>(string prefab, Component parent) where T : Component
	{
		return AttachPrefab<T>(prefab, parent.transform);
	}

	// An element (from its prefab, or a plain one for a null prefab) under parent, removed when the window closes.
	public T AttachElement<T>(string prefab, Transform parent) where T : NUIElement
	{
		return AttachElementOfType(prefab, typeof(T), parent) as T;
	}

	public T AttachElement<T>(string prefab, Component parent) where T : NUIElement
	{
		return AttachElement<T>(prefab, parent.transform);
	}

	private NUIElement AttachElementOfType(string prefab, System.Type type, Transform parent)
	{
		NUIElement element = NUIRoot.NUI.elementManager.CreateElement(prefab, type);
		if (element == null)
		{
			Debug.LogError(name + ": no prefab " + prefab + " for " + type.Name);
			return null;
		}
		element.prefabPath = prefab;
		Attach(element.gameObject, parent);
		element.Activate();
		return element;
	}

	private void Attach(GameObject go, Transform parent)
	{
		go.transform.SetParent(parent != null ? parent : cachedTransform, false);
		Util.SetLayer(go, gameObject.layer);
		_attached.Add(go);
	}

	public UILabel AttachLabel()
	{
		return AttachLabel(40f, 0);
	}

	// A plain label (font size as its scale, wrapped at lineWidth) under the window.
	public UILabel AttachLabel(float fontSize, int lineWidth)
	{
		GameObject go = new GameObject("Label");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<NUIElement>();
		Attach(go, cachedTransform);
		label.lineWidth = lineWidth;
		label.SetFontSize(fontSize);
		return label;
	}

	// Stops tracking an attached element; the caller disposes of it.
	public void DetachElement(NUIElement element)
	{
		if (element != null)
			_attached.Remove(element.gameObject);
	}

	// A component added to a child for the time the window is open.
	public void RegisterTempComponent(Component component)
	{
		if (component != null)
			_tempComponents.Add(component);
	}

	private void DetachAll()
	{
		foreach (Component c in _tempComponents)
		{
			if (c != null)
				Destroy(c);
		}
		_tempComponents.Clear();
		List<GameObject> attached = new List<GameObject>(_attached);
		_attached.Clear();
		foreach (GameObject go in attached)
		{
			if (go == null)
				continue;
			NUIElement element = go.GetComponent<NUIElement>();
			if (element != null && !string.IsNullOrEmpty(element.prefabPath))
				element.Remove();
			else
				Destroy(go);
		}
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
