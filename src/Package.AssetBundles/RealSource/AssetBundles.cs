using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Zenmetor.AssetBundles
{
	// The loaded packs, where the game finds assets by their full asset path ("Assets/Configs/XML/X.xml").
	public static class AssetBundles
	{
		private static readonly List<IPack> _packs = new List<IPack>();

		public static void RegisterPack(IPack pack)
		{
			if (pack != null && !_packs.Contains(pack))
			{
				_packs.Add(pack);
			}
		}

		public static void UnregisterPack(IPack pack)
		{
			_packs.Remove(pack);
		}

		public static bool Contains(string path)
		{
			return Find(path) != null;
		}

		// The asset from the last loaded pack that has it; null if no loaded pack has it.
		public static T Load<T>(string path) where T : Object
		{
			IPack pack = Find(path);
			return pack != null ? pack.Load<T>(path) : null;
		}

		// Unloads every loaded pack with its assets (include_persistent: packs are not kept apart, all go).
		public static void UnloadAll(bool include_persistent)
		{
			foreach (IPack pack in _packs.ToArray())
			{
				try
				{
					pack.Unload(true);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
			_packs.Clear();
		}

		private static IPack Find(string path)
		{
			if (path == null)
			{
				return null;
			}
			for (int i = _packs.Count - 1; i >= 0; i--)
			{
				if (_packs[i].Contains(path))
				{
					return _packs[i];
				}
			}
			return null;
		}
	}
}
