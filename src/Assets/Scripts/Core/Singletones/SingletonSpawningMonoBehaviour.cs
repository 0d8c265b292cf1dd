using UnityEngine;

/// <summary>
/// A MonoBehaviour with one instance that spawns itself on a GameObject of its own, kept across scene loads,
/// the first time it is asked for. Subclasses set themselves up in Initialize.
/// </summary>
public class SingletonSpawningMonoBehaviour<T> : MonoBehaviour where T : SingletonSpawningMonoBehaviour<T>
{
	private static T _instance;

	public static bool Exists
	{
		get { return _instance != null; }
	}

	public static T Instance
	{
		get { return Get(); }
	}

	public static T Get()
	{
		if (_instance == null)
		{
			new GameObject(typeof(T).Name).AddComponent<T>();
		}
		return _instance;
	}

	public static void DestroyInstance()
	{
		if (_instance != null)
		{
			Destroy(_instance.gameObject);
			_instance = null;
		}
	}

	public static void DestroyInstanceSafely()
	{
		if (Exists)
		{
			DestroyInstance();
		}
	}

	protected virtual void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = (T)this;
		DontDestroyOnLoad(gameObject);
		Initialize();
	}

	protected virtual void Initialize()
	{
	}

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	protected virtual void OnApplicationQuit()
	{
	}
}
