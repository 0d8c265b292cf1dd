/*
 * Holds one purchasable shop entry read from XML attributes: identifiers, shop placement, a reward
 * description, a default price and badge data. GetObjectData and the serialization constructor
 * move the fields through FastSerializer in the same fixed order, so a change to one must be
 * repeated in the other at the same position.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class IAPData : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("nameId")]
	public string nameId;

	[XmlAttribute("shopClass")]
	public string shopClass;

	[XmlAttribute("shopGroup")]
	public string shopGroup;

	[XmlAttribute("visible")]
	public string visible;

	[XmlAttribute("shopModel")]
	public string shopModel;

	[XmlAttribute("productId")]
	public string productId;

	/// <summary>
	/// Nullable, so an entry with no order stays distinct from order 0. It is written with
	/// WriteObject to preserve that.
	/// </summary>
	[XmlAttribute("order")]
	public int? order;

	[XmlAttribute("rewardType")]
	public RewardType rewardType;

	[XmlAttribute("rewardAmount")]
	public int rewardAmount;

	[XmlAttribute("rewardId")]
	public string rewardId;

	[XmlAttribute("bonusPercent")]
	public int bonusPercent;

	[XmlAttribute("defaultPrice")]
	public float defaultPrice;

	[XmlAttribute("defaultCurrencySymbol")]
	public string defaultCurrencySymbol;

	[XmlAttribute("badgeId")]
	public string badgeId;

	[XmlAttribute("badgeColor")]
	public string badgeColor;

	//Constructor----------------------------------------------------------
	public IAPData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);

		id = reader.ReadString();
		nameId = reader.ReadString();
		shopClass = reader.ReadString();
		shopGroup = reader.ReadString();
		visible = reader.ReadString();
		shopModel = reader.ReadString();
		productId = reader.ReadString();
		order = (int?)reader.ReadObject();
		// The enum is written as an object. The value read is unboxed to int before conversion to
		// RewardType, so the stream must hold a non-null value at this position or the unboxing
		// throws.
		rewardType = (RewardType)(int)reader.ReadObject();
		// Unlike order, rewardAmount is non-nullable and uses ReadInt32, so it carries no null
		// marker in the stream.
		rewardAmount = reader.ReadInt32();
		rewardId = reader.ReadString();
		bonusPercent = reader.ReadInt32();
		// Read as a float to match writer.Write(defaultPrice).
		defaultPrice = reader.ReadSingle();
		defaultCurrencySymbol = reader.ReadString();
		badgeId = reader.ReadString();
		badgeColor = reader.ReadString();
	}

	public IAPData()
	{
	}

	//Methods--------------------------------------------------------------
	public IAPData Clone()
	{
		// Every field is a string, a value type or a nullable value, so this shallow copy shares
		// nothing mutable with the original.
		return (IAPData)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(id);
		writer.Write(nameId);
		writer.Write(shopClass);
		writer.Write(shopGroup);
		writer.Write(visible);
		writer.Write(shopModel);
		writer.Write(productId);
		writer.WriteObject(order);
		writer.WriteObject(rewardType);
		writer.Write(rewardAmount);
		writer.Write(rewardId);
		writer.Write(bonusPercent);
		writer.Write(defaultPrice);
		writer.Write(defaultCurrencySymbol);
		writer.Write(badgeId);
		writer.Write(badgeColor);
		writer.AddToInfo(info);
	}
}
