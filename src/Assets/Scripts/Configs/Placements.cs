/*
 * Holds placement settings loaded from an XML asset and answers lookups by placement ID.
 * PlacementsConfig keeps a list of PlacementData entries, and each query runs a linear search that
 * treats a null or empty ID as not found. Every class here implements ISerializable through a
 * FastSerializer writer and reader, so each deserializing constructor must read fields in exactly
 * the order GetObjectData writes them. FeatureData follows the same pattern for a name and version
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using UnityEngine;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class PlacementsConfig : ISerializable
{
	public List<PlacementData> items = new List<PlacementData>();

	public PlacementsConfig() {}

	public PlacementsConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		items = new List<PlacementData>(reader.ReadList<PlacementData>());
	}	

	public static PlacementsConfig LoadInstance()
	{
		return Utils.DeserializeObject<PlacementsConfig>("Assets/Configs/XML/Placements.xml");
	}

	/// <summary>
	/// True only when an entry with this ID exists and its Type is not NONE; with duplicate IDs,
	/// List.Find uses the first match.
	/// </summary>
	public bool IsPlacementAvailable(string placementID)
	{
		bool result = false;
		if (!string.IsNullOrEmpty(placementID))
		{
			PlacementData outData = items.Find(data => data.PlacementID == placementID);
			if (outData != null)
			{
				result = outData.Type != PlacementType.NONE;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns NONE both for an unknown or empty ID and for an entry whose Type is NONE, so use
	/// IsPlacementExist to tell these cases apart.
	/// </summary>
	public PlacementType GetPlacementType(string placementID)
	{
		PlacementType result = PlacementType.NONE;
		if (!string.IsNullOrEmpty(placementID))
		{
			PlacementData outData = items.Find(data => data.PlacementID == placementID);
			if (outData != null)
			{
				result = outData.Type;
			}
		}
		return result;
	}

	/// <summary>
	/// Unlike IsPlacementAvailable, an entry counts here even when its Type is NONE.
	/// </summary>
	public bool IsPlacementExist(string placementID)
	{
		bool result = false;
		if (!string.IsNullOrEmpty(placementID))
		{
			result = (items.FindIndex(data => data.PlacementID == placementID) >= 0);
		}
		return result;
	}

	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write<PlacementData>(items);
		writer.AddToInfo(info);
	}

	#endregion
}

[Serializable]
public class PlacementData : ISerializable
{
	[XmlAttribute("PlacementID")]
	public string PlacementID;
	[XmlAttribute("Type")]
	public PlacementType Type;
	public PlacementData() {}

	public PlacementData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		PlacementID = reader.ReadString();
		// Type is written with WriteObject and read back as an object and cast, so both sides must
		// keep using the object form.
		Type = (PlacementType)reader.ReadObject();
	}

	/// <summary>
	/// Shallow copy; with only a string and an enum field, the clone shares nothing mutable.
	/// </summary>
	public PlacementData Clone()
	{
		return (PlacementData)this.MemberwiseClone();
	}

	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(PlacementID);
		writer.WriteObject(Type);
		writer.AddToInfo(info);
	}

	#endregion	
}

[Serializable]
public class FeatureData : ISerializable
{
	[XmlAttribute("name")]
	public string name;
	[XmlAttribute("version")]
	public int version;

	public FeatureData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		name = reader.ReadString();
		version = reader.ReadInt32();
	}

	public FeatureData()
	{
	}

	public FeatureData Clone()
	{
		return (FeatureData)this.MemberwiseClone();
	}

	#region ISerializable Members

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(name);
		writer.Write(version);
		writer.AddToInfo(info);
	}

	#endregion	
}
