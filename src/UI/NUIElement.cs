using UnityEngine;

// A piece of the UI made from a prefab of Resources (or, without one, from code). The NUI's element manager makes it and,
// when it is removed, keeps it for the next Create of the same prefab unless it is not cached.
public class NUIElement : MonoBehaviour
{
	[SerializeField]
	protected ENUIElementType _type = ENUIElementType.NONE;
	private string _prefabPath;
	private Transform _cachedTransform;
	private bool _activated;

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
