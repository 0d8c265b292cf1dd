using UnityEngine;

/// <summary>
/// A settings asset with one instance, loaded from Resources by its type name; without the asset, its defaults.
/// </summary>
public class SingletonAsset<T> where T : ScriptableObject
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Resources.Load<T>(typeof(T).Name) ?? ScriptableObject.CreateInstance<T>();
			}
			return _instance;
		}
	}
}
