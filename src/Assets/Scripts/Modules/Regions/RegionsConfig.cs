/*
 * Defines region config records loaded from XML assets. Flag entries carry a spot centre and scale
 * and a texture UV rectangle stored as comma-separated text; preload-image entries carry a map
 * background path; two list wrappers load each set. Textures load lazily through
 * RegionPreloadImages.GetTexture, which returns null until the asset bundle entity with the
 * record's id is loaded and caches the result in a non-serialized field. Each class implements
 * ISerializable via FastSerializer, with its deserializing constructor reading fields in the order
 * GetObjectData writes them.
 */
using System;
using FastSerializer;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


[Serializable]
public class RegionFlag : ISerializable
{
	/// <summary>
	/// Texture cache excluded from serialization, so each deserialized instance starts with an
	/// empty cache and reloads on first access.
	/// </summary>
	[NonSerialized]
	Texture _loadedTexture = null;

	[XmlAttribute("id")]
	public string id;
	[XmlAttribute("regionId")]
	public string regionId;
	[XmlAttribute("image")]
	public string image;
	[XmlAttribute("spotCenterAndScale")]
	public string spotCenterAndScale;
	[XmlAttribute("spotTextureUV")]
	public string spotTextureUV;

	public RegionFlag(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		id = reader.ReadString();
		regionId = reader.ReadString();
		image = reader.ReadString();
		spotCenterAndScale = reader.ReadString();
		spotTextureUV = reader.ReadString();
	}

	public RegionFlag()
	{
	}

	[XmlIgnore]
	public Texture ImageTexture
	{
		get 
		{
			// The flag's own id gates the load, and image is the resource path; the result is
			// cached in _loadedTexture.
			return RegionPreloadImages.GetTexture(ref _loadedTexture, id, image);
		}
	}

	[XmlIgnore]
	public Vector4 SpotCenterAndScale
	{
		get
		{
			// Components missing from the string keep these defaults. Parsing is positional, so
			// "0.3,0.4" gives (0.3, 0.4, 1, 1).
			Vector4 res = new Vector4(0.5f,0.525f,1f,1f);
			string[] parts = Util.Split(spotCenterAndScale, new string[]{","});
			if(parts.Length > 0)
			{
                // Invariant culture keeps the dot as decimal separator regardless of device
                // locale.
                res.x = Convert.ToSingle(parts[0], CultureInfo.InvariantCulture);
			}
			if(parts.Length > 1)
			{
                res.y = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
			}
			if(parts.Length > 2)
			{
                res.z = Convert.ToSingle(parts[2], CultureInfo.InvariantCulture);
			}
			if(parts.Length > 3)
			{
                res.w = Convert.ToSingle(parts[3], CultureInfo.InvariantCulture);
			}
			return res;
		}
	}

	[XmlIgnore]
	public Rect SpotTextureUV
	{
		get
		{
			// Same positional parsing as SpotCenterAndScale, defaulting to the full unit
			// rectangle; "0,0.5" gives x 0, y 0.5, width 1, height 1.
			Rect res = new Rect(0,0,1,1);
			string[] parts = Util.Split(spotTextureUV, new string[]{","});
			if(parts.Length > 0)
			{
				res.x = Convert.ToSingle(parts[0], CultureInfo.InvariantCulture);
			}
			if(parts.Length > 1)
			{
				res.y = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
			}
			if(parts.Length > 2)
			{
				res.width = Convert.ToSingle(parts[2], CultureInfo.InvariantCulture);
			}
			if(parts.Length > 3)
			{
				res.height = Convert.ToSingle(parts[3], CultureInfo.InvariantCulture);
			}
			return res;
		}
	}

	/// <summary>
	/// Shallow copy; the cached texture reference is copied into the clone as well.
	/// </summary>
	public RegionFlag Clone()
	{
		return (RegionFlag)this.MemberwiseClone();
	}

	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(id);
		writer.Write(regionId);
		writer.Write(image);
		writer.Write(spotCenterAndScale);
		writer.Write(spotTextureUV);
		writer.AddToInfo(info);
	}
	#endregion	
}

[Serializable]
public class RegionPreloadImages : ISerializable
{
	[NonSerialized]
	Texture _loadedTexture = null;

	[XmlAttribute("id")]
	public string id;
	[XmlAttribute("regionId")]
	public string regionId;
	[XmlAttribute("image")]
	public string image;
	[XmlAttribute("MapBackgroundPath")]
	public string MapBackgroundPath;

	public RegionPreloadImages(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		id = reader.ReadString();
		regionId = reader.ReadString();
		image = reader.ReadString();
		MapBackgroundPath = reader.ReadString();
	}

	public RegionPreloadImages()
	{
	}

	[XmlIgnore]
	public Texture ImageTexture
	{
		get 
		{
			return RegionPreloadImages.GetTexture(ref _loadedTexture, id, image);
		}
	}

	public Texture2D GetMapBackground()
	{
		return GetMapBackground(MapBackgroundPath);
	}

	/// <summary>
	/// Falls back to the helper's default background when the entity is not loaded or the lookup
	/// yields null.
	/// </summary>
	public Texture2D GetMapBackgroundOrDefault()
	{
		Texture2D bg = GetMapBackground();
		if(null == bg)
		{
			bg = Singleton<RegionsHelper>.Instance.GetDefaultMapBackground();
		}
		return bg;
	}

	Texture2D GetMapBackground(string path)
	{
		// The background is fetched only after the asset bundle entity for this record's id has
		// loaded; otherwise null is returned.
		if (AssetBundlePacksProvider.IsEntityLoaded(this.id))
		{
			return RegionsHelper.GetMapBackground(path);
		}
		return null;
	}

	/// <summary>
	/// Static so RegionFlag can share it, with the cache held in the caller's field via ref. A null
	/// cache causes a load attempt on every call until one succeeds, and null is returned while the
	/// entity is not loaded even if a texture was cached earlier.
	/// </summary>
	public static Texture GetTexture(ref Texture loadedTexture, string id, string path)
	{
		if (AssetBundlePacksProvider.IsEntityLoaded(id))
		{
			if (loadedTexture == null)
			{
				loadedTexture = ResourcesManager.Load<Texture>(path);
			}
			return loadedTexture;
		}
		return null;
	}

	public RegionPreloadImages Clone()
	{
		return (RegionPreloadImages)this.MemberwiseClone();
	}

	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(id);
		writer.Write(regionId);
		writer.Write(image);
		writer.Write(MapBackgroundPath);
		writer.AddToInfo(info);
	}

	#endregion	
}

[Serializable]
public class RegionFlagsConfig : ISerializable
{
	public List<RegionFlag> items = new List<RegionFlag>();
	
	public RegionFlagsConfig() {}

	public RegionFlagsConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		items = new List<RegionFlag>(reader.ReadList<RegionFlag>());
	}
		
	/// <summary>
	/// Loads the flag list from its XML asset path through Utils.DeserializeObject.
	/// </summary>
	public static RegionFlagsConfig LoadInstance()
	{
		return Utils.DeserializeObject<RegionFlagsConfig>("Assets/Configs/XML/RegionFlags.xml");
	}
	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write<RegionFlag>(items);
		writer.AddToInfo(info);
	}

	#endregion
}

[Serializable]
public class RegionPreloadImagesConfig : ISerializable
{
	public List<RegionPreloadImages> items = new List<RegionPreloadImages>();
	
	public RegionPreloadImagesConfig() {}

	public RegionPreloadImagesConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		items = new List<RegionPreloadImages>(reader.ReadList<RegionPreloadImages>());
	}
	
	/// <summary>
	/// Same loading pattern as RegionFlagsConfig, for the preload image asset.
	/// </summary>
	public static RegionPreloadImagesConfig LoadInstance()
	{
		return Utils.DeserializeObject<RegionPreloadImagesConfig>("Assets/Configs/XML/RegionPreloadImages.xml");
	}

	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write<RegionPreloadImages>(items);
		writer.AddToInfo(info);
	}

	#endregion
}
