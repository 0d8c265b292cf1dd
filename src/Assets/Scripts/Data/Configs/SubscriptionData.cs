/*
 * One subscription offer: an id, an iapId, a length in days, an int reward and a description. It
 * is filled from XML attributes or from the binary ISerializable pair, whose constructor reads the
 * five fields in the same order GetObjectData writes them.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class SubscriptionData : ISerializable
{
	[XmlAttribute("id")] public string id;
	[XmlAttribute("iapId")] public string iapId;
	[XmlAttribute("days")] public int days;
	[XmlAttribute("reward")] public int reward;
	[XmlAttribute("description")] public string description;

	public SubscriptionData(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.id = reader.ReadString();
		this.iapId = reader.ReadString();
		// days and reward use the typed Int32 read, matching the typed int writes below; a missing
		// value in XML is left at 0, not null.
		this.days = reader.ReadInt32();
		this.reward = reader.ReadInt32();
		this.description = reader.ReadString();
	}

	public SubscriptionData()
	{
	}

	public SubscriptionData Clone()
	{
		// Shallow copy; with only strings and ints, the clone's fields can be changed without
		// affecting the original.
		return (SubscriptionData)this.MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.id);
		writer.Write(this.iapId);
		writer.Write(this.days);
		writer.Write(this.reward);
		writer.Write(this.description);

		writer.AddToInfo(info);
	}
}
