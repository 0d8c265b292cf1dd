using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using FastSerializer;

[Serializable]
public class MysteryBoxPartData : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("boxId")]
	public string boxId;

	[XmlAttribute("shopClass")]
	public string shopClass;

	[XmlAttribute("rewardType")]
	public RewardType rewardType;

	[XmlAttribute("rewardId")]
	public string rewardId;

	[XmlAttribute("rewardAmount")]
	public int? rewardAmount;

	[XmlAttribute("rewardWeight")]
	public float? rewardWeight;

	[XmlAttribute("featured")]
	public bool? featured;

	[XmlAttribute("order")]
	public int? order;

	//Constructor----------------------------------------------------------
	public MysteryBoxPartData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		id = reader.ReadString();
		boxId = reader.ReadString();
		shopClass = reader.ReadString();
		rewardType = (RewardType)((int)reader.ReadObject());
		rewardId = reader.ReadString();
		rewardAmount = (int?)reader.ReadObject();
		rewardWeight = (float?)reader.ReadObject();
		featured = (bool?)reader.ReadObject();
		order = (int?)reader.ReadObject();
	}

	public MysteryBoxPartData()
	{
	}

	//Methods--------------------------------------------------------------
	public MysteryBoxPartData Clone()
	{
		return (MysteryBoxPartData)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(id);
		writer.Write(boxId);
		writer.Write(shopClass);
		writer.WriteObject(rewardType);
		writer.Write(rewardId);
		writer.WriteObject(rewardAmount);
		writer.WriteObject(rewardWeight);
		writer.WriteObject(featured);
		writer.WriteObject(order);
		writer.AddToInfo(info);
	}
}
