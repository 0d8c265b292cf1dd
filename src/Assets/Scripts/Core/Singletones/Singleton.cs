/// <summary>
/// A plain class with one lazily created instance.
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
	}

	public static bool Exists
	{
		get { return _instance != null; }
	}

	public static void DestroyInstance()
	{
		_instance = null;
	}
}
