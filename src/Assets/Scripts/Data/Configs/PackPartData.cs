/*
 * Describes one entry inside a pack: the packId it belongs to, a shop class, the reward type and
 * id, an optional amount and a display order. XML attributes fill it from configuration, and the
 * ISerializable pair stores the same seven fields in a fixed sequence.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class PackPartData : ISerializable
{
	[XmlAttribute("id")] public string id;
	[XmlAttribute("packId")] public string packId;
	[XmlAttribute("shopClass")] public string shopClass;
	[XmlAttribute("rewardType")] public RewardType rewardType;
	[XmlAttribute("rewardId")] public string rewardId;
	/// <summary>
	/// rewardAmount and order are nullable, so an entry can leave them unset; both travel through
	/// WriteObject/ReadObject so the cast back to int? can take null.
	/// </summary>
	[XmlAttribute("rewardAmount")] public int? rewardAmount;
	[XmlAttribute("order")] public int? order;

	public PackPartData(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.id = reader.ReadString();
		this.packId = reader.ReadString();
		this.shopClass = reader.ReadString();
		// The enum is written as an object and comes back boxed; it is unboxed to int first, then
		// cast to RewardType.
		this.rewardType = (RewardType)((int)reader.ReadObject());
		this.rewardId = reader.ReadString();
		this.rewardAmount = (int? )reader.ReadObject();
		this.order = (int? )reader.ReadObject();
	}

	public PackPartData()
	{
	}

	public PackPartData Clone()
	{
		return (PackPartData)this.MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.id);
		writer.Write(this.packId);
		writer.Write(this.shopClass);
		writer.WriteObject(this.rewardType);
		writer.Write(this.rewardId);
		writer.WriteObject(this.rewardAmount);
		writer.WriteObject(this.order);

		writer.AddToInfo(info);
	}
}
