/*
 * Defines SuitFlagsConfig, the list of flags loaded from SuitFlags.xml, and SuitFlag, which holds
 * an id and an image path. SuitFlag asks AssetBundlePacksProvider which packs its id depends on
 * and checks whether those packs are loaded. Only then does it load the image texture through
 * ResourcesManager, keeping each result in fields that are not serialized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class SuitFlagsConfig : ISerializable
{
	public List<SuitFlag> items = new List<SuitFlag>();

	public SuitFlagsConfig()
	{
	}

	public SuitFlagsConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.items = new List<SuitFlag>(reader.ReadList<SuitFlag>());
	}

	public static SuitFlagsConfig LoadInstance()
	{
		return Utils.DeserializeObject<SuitFlagsConfig>("Assets/Configs/XML/SuitFlags.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}

[Serializable]
public class SuitFlag : ISerializable
{
	[XmlAttribute("id")] public string id;
	[XmlAttribute("image")] public string image;
	
	/// <summary>
	/// Caches for GetDependancies, ArePacksReady and ImageTexture. GetObjectData writes only id and
	/// image, so these start empty on each new or deserialized flag, while Clone copies them as
	/// they stand.
	/// </summary>
	[NonSerialized] private IList<string> _cachedDependancies;
	[NonSerialized] private bool _cachedArePacksReady;
	[NonSerialized] private Texture _loadedTexture;

	public SuitFlag(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.id = reader.ReadString();
		this.image = reader.ReadString();
	}

	public SuitFlag()
	{
	}

	public SuitFlag Clone()
	{
		return (SuitFlag)this.MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.id);
		writer.Write(this.image);

		writer.AddToInfo(info);
	}

	public IList<string> GetDependancies()
	{
		if (_cachedDependancies == null)
		{
			// Looked up only while the cache is null, so a null result from the provider is looked
			// up again on the next call.
			_cachedDependancies = AssetBundlePacksProvider.GetAllPacksForEntity(id);
		}

		return _cachedDependancies;
	}
	
	public bool ArePacksReady()
	{
		// A flag with no image needs no packs and reports ready immediately.
		if (string.IsNullOrEmpty(image))
		{
			return true;
		}

		// Only a true result is cached: while the packs are not loaded the check reruns on every
		// call, and once true it is never rechecked.
		if (!_cachedArePacksReady)
		{
			_cachedArePacksReady = AssetBundlePacksProvider.ArePacksAlreadyLoaded(AssetBundlePacksProvider.GetPackUrlsForPacks(GetDependancies()));
		}

		return _cachedArePacksReady;
	}

	[XmlIgnore]
	public Texture ImageTexture
	{
		get
		{
			// Returns null until the packs are ready. Unity's null check means a texture that was
			// never loaded or has been destroyed is loaded again.
			if (ArePacksReady())
			{
				if (_loadedTexture == null)
				{
					_loadedTexture = ResourcesManager.Load<Texture>(image);
				}
				return _loadedTexture;
			}
			return null;
		}
	}
}
