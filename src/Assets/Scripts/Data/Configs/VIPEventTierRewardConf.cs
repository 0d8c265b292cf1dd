/*
 * One reward granted at a VIP event tier, linked by tierID, with a reward type, id, amount and
 * exclusive flag. Besides XML and binary serialization of those six fields, it implements IReward
 * so reward code can handle it like other rewards. It leaves name, prefab and shop item lookups to
 * RewardHelper.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class VIPEventTierRewardConf : ISerializable, IReward
{
	// Reward data
	[XmlAttribute("id")] public string id;
	[XmlAttribute("tierID")] public string tierID;
	[XmlAttribute("rewardType")] public RewardType rewardType;
	[XmlAttribute("rewardId")] public string rewardId;
	[XmlAttribute("exclusive")] public bool exclusive;
	[XmlAttribute("rewardAmount")] public int rewardAmount;
	
	/// <summary>
	/// Not serialized; it is passed by ref to RewardHelper.GetCommonShopItem, which can store a
	/// result here between calls. Clone copies this reference along with the rest.
	/// </summary>
	[NonSerialized] private CommonShopItem _commonShopItem;

	public VIPEventTierRewardConf(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.id = reader.ReadString();
		this.tierID = reader.ReadString();
		this.rewardType = (RewardType)((int)reader.ReadObject());
		this.rewardId = reader.ReadString();
		// exclusive is read with ReadBoolean to match the typed bool write in GetObjectData.
		this.exclusive = reader.ReadBoolean();
		this.rewardAmount = reader.ReadInt32();
	}

	public VIPEventTierRewardConf()
	{
	}

	public VIPEventTierRewardConf Clone()
	{
		return (VIPEventTierRewardConf)this.MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.id);
		writer.Write(this.tierID);
		writer.WriteObject(this.rewardType);
		writer.Write(this.rewardId);
		writer.Write(this.exclusive);
		writer.Write(this.rewardAmount);

		writer.AddToInfo(info);
	}

	// IReward properties
	public float RewardWeight
	{
		// Fixed weight of 1 and, below, a fixed order of 0, so every tier reward weighs and sorts
		// the same.
		get { return 1f; }
	}

	public RewardType RewardType
	{
		get { return rewardType; }
	}

	public string RewardId
	{
		get { return rewardId; }
	}

	public int BaseRewardAmount
	{
		// There is no separate base amount, so BaseRewardAmount and RewardAmount both return
		// rewardAmount.
		get { return rewardAmount; }
	}

	public int RewardAmount
	{
		get { return rewardAmount; }
	}

	public int RewardOrder
	{
		get { return 0; }
	}

	public string ContainerId
	{
		// The tier id serves as the reward's container id.
		get { return tierID; }
	}

	public CommonShopItem CommonShopItem
	{
		get	{ return RewardHelper.GetCommonShopItem(this, ref _commonShopItem);	}
	}

	public string RewardName
	{
		get { return RewardHelper.GetRewardName(this);	}
	}

	public string RewardPrefab
	{
		get { return RewardHelper.GetRewardPrefab(this); }
	}
}
