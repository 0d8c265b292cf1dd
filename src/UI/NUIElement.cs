using System.Collections.Generic;
using UnityEngine;

// A piece of the UI made from a prefab of Resources (or, without one, from code). The NUI's element manager makes it and,
// when it is removed, keeps it for the next Create of the same prefab unless it is not cached. What it attaches while
// active (prefabs, elements, labels, components) is removed when it deactivates.
public class NUIElement : MonoBehaviour
{
	[SerializeField]
	protected ENUIElementType _type = ENUIElementType.NONE;
	private string _prefabPath;
	private Transform _cachedTransform;
	private bool _activated;
	private List<GameObject> _attached = new List<GameObject>();
	private List<Component> _tempComponents = new List<Component>();

	public string prefabPath
	{
		get { return _prefabPath; }
		set { _prefabPath = value; }
	}

	// What the element is for the tutorial's pointers.
	public ENUIElementType Type
	{
		get { return _type; }
		set { _type = value; }
	}

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
				_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	// Whether the element is active (between OnActivate and OnDeactivate).
	public bool isActivated
	{
		get { return _activated; }
	}

	public virtual bool IsCached()
	{
		return true;
	}

	public static T Create<T>() where T : NUIElement
	{
		return Create<T>(typeof(T).Name);
	}

	public static T Create<T>(string prefab) where T : NUIElement
	{
		T element = NUIRoot.NUI.elementManager.CreateElement<T>(prefab);
		if (element == null)
		{
			Debug.LogError("NUIElement: no prefab " + prefab + " for " + typeof(T).Name);
			return null;
		}
		element.prefabPath = prefab;
		element.Activate();
		return element;
	}

	public void Remove()
	{
		Remove(false);
	}

	// Deactivates the element and hands it back to the element manager (destroyed when forced or not cached).
	public virtual void Remove(bool forceDestroy)
	{
		Deactivate();
		NUIRoot.NUI.elementManager.RemoveElement(this, forceDestroy);
	}

	internal void Activate()
	{
		if (_activated)
			return;
		_activated = true;
		OnActivate();
	}

	internal void Deactivate()
	{
		if (!_activated)
			return;
		_activated = false;
		OnDeactivate();
		DetachAll();
	}

	// A copy of the prefab under parent, removed when the element deactivates.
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

	// An element (from its prefab, or a plain one for a null prefab) under parent, removed when the element deactivates.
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

	// A plain label (font size as its scale, wrapped at lineWidth) under the element.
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

	// A component added to a child for the time the element is active.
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

	protected virtual void OnActivate()
	{
	}

	protected virtual void OnDeactivate()
	{
	}

	// The component T of the child at path (the element itself for an empty path), looked up once into c.
	public T GetComponent<T>(ref T c, string path) where T : Component
	{
		if (c == null)
		{
			c = Find<T>(path);
			if (c == null)
				Debug.LogError(name + ": no " + typeof(T).Name + " at " + path);
		}
		return c;
	}

	public bool TryGetComponent<T>(ref T c, string path) where T : Component
	{
		if (c == null)
			c = Find<T>(path);
		return c != null;
	}

	// The out forms look the component up every time (logIfMissing tells whether a missing one is an error).
	public T GetComponent<T>(out T c, string path, bool logIfMissing = true) where T : Component
	{
		c = Find<T>(path);
		if (c == null && logIfMissing)
			Debug.LogError(name + ": no " + typeof(T).Name + " at " + path);
		return c;
	}

	public bool TryGetComponent<T>(out T c, string path, bool logIfMissing = false) where T : Component
	{
		return GetComponent<T>(out c, path, logIfMissing) != null;
	}

	private T Find<T>(string path) where T : Component
	{
		Transform t = string.IsNullOrEmpty(path) ? cachedTransform : cachedTransform.Find(path);
		if (t == null)
			return null;
		return typeof(T) == typeof(Transform) ? t as T : t.GetComponent<T>();
	}
}
