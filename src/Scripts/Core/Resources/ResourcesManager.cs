using System.IO;
using UnityEngine;

/// <summary>
/// Loads the game's assets by path: a full asset path ("Assets/Resources/3D/X.prefab") or a Resources path, with or
/// without the file's extension ("3D/X", "Shared/Projectiles/Prefabs/Grenade.prefab").
/// An asset that a loaded pack (asset bundle) holds under its full asset path comes from the pack; one of the project
/// outside Resources that no pack holds comes from its project file, as in the editor.
/// </summary>
public static class ResourcesManager
{
	private const string RESOURCES_FOLDER = "Assets/Resources/";

	public static Object Load(string path)
	{
		return Load<Object>(path);
	}

	public static T Load<T>(string path) where T : Object
	{
		// an empty name (a weapon without that effect) asks for nothing, as Resources.Load("") gives nothing
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		if (Zenmetor.AssetBundles.AssetBundles.Contains(path))
		{
			return Zenmetor.AssetBundles.AssetBundles.Load<T>(path);
		}
		T asset = Resources.Load<T>(ToResourcesPath(path));
		if (asset == null && path.StartsWith("Assets/") && !path.StartsWith(RESOURCES_FOLDER))
		{
			// an asset of the project that no pack holds (the tanks' scripts...): from its project file, as in the editor
			asset = Resources.LoadAssetAtPath(path, typeof(T)) as T;
		}
		if (asset == null)
		{
			Debug.LogWarning("ResourcesManager: no asset " + path);
		}
		return asset;
	}

	public static T LoadAndInstantiateAsset<T>(string path) where T : Object
	{
		T asset = Load<T>(path);
		return asset != null ? Object.Instantiate(asset) : null;
	}

	public static void Unload(Object asset)
	{
		Resources.UnloadAsset(asset);
	}

	private static string ToResourcesPath(string path)
	{
		if (path.StartsWith(RESOURCES_FOLDER))
		{
			path = path.Substring(RESOURCES_FOLDER.Length);
		}
		return Path.ChangeExtension(path, null);
	}
}
