// Part of the Zenmetor Localization plugin (the game maker's in-house library), written from the game's callers:
// opens a string table shipped as a Resources text asset (ResourceSource.Resources).
using System.IO;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Zenmetor.Localization
{
	public class ResourcesStreamGetter : IStreamGetter
	{
		readonly string _folder;

		public ResourcesStreamGetter(string folder)
		{
			_folder = folder;
		}

		public Stream GetStream(string name)
		{
			TextAsset asset = Resources.Load(_folder + name, typeof(TextAsset)) as TextAsset;
			return asset != null ? new MemoryStream(asset.bytes, false) : null;
		}
	}
}
