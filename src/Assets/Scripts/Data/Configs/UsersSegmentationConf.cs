/*
 * Holds user segment definitions loaded from UsersSegmentation.xml. The container keeps a list of
 * UserSegmentConf, each with an id, a spend amount, arrays of owned and not-owned item ids, a
 * region number and a largestIAP string. Both classes round-trip through their binary
 * ISerializable pair, which reads fields in the order they are written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class UsersSegmentationConf : ISerializable 
{
	/// <summary>
	/// Starts as an empty list rather than null.
	/// </summary>
	public List<UserSegmentConf> items = new List<UserSegmentConf>();

	public UsersSegmentationConf()
	{
	}

	public UsersSegmentationConf(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.items = new List<UserSegmentConf>(reader.ReadList<UserSegmentConf>());
	}

	public static UsersSegmentationConf LoadInstance()
	{
		return Utils.DeserializeObject<UsersSegmentationConf>("Assets/Configs/XML/UsersSegmentation.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}

[Serializable]
public class UserSegmentConf : ISerializable
{
	[XmlAttribute("id")] public string id;
	[XmlAttribute("spendAmount")] public int spendAmount;
	/// <summary>
	/// XmlArray maps each array to a child element wrapping one element per entry, unlike the
	/// attribute-mapped fields.
	/// </summary>
	[XmlArray("ownedItems")] public string[] ownedItems;
	[XmlArray("notOwnedItems")] public string[] notOwnedItems;
	[XmlAttribute("region")] public int region;
	[XmlAttribute("largestIAP")] public string largestIAP;

	public UserSegmentConf(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.id = reader.ReadString();
		this.spendAmount = reader.ReadInt32();
		// The arrays are read back with ReadArray<string>, matching the Write calls on the string
		// arrays in GetObjectData.
		this.ownedItems = reader.ReadArray<string>();
		this.notOwnedItems = reader.ReadArray<string>();
		this.region = reader.ReadInt32();
		this.largestIAP = reader.ReadString();
	}

	public UserSegmentConf()
	{
	}

	public UserSegmentConf Clone()
	{
		// Shallow copy: the clone shares the same ownedItems and notOwnedItems arrays, so changing
		// an element through either object changes both; assign a new array to change one alone.
		return (UserSegmentConf)this.MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.id);
		writer.Write(this.spendAmount);
		writer.Write(this.ownedItems);
		writer.Write(this.notOwnedItems);
		writer.Write(this.region);
		writer.Write(this.largestIAP);

		writer.AddToInfo(info);
	}
}
