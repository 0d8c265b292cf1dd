/*
 * Container for the VIPEventTierRewardConf entries in VIPEventTierRewards.xml, which LoadInstance
 * deserializes. The ISerializable pair stores the whole list with one write and rebuilds it into a
 * new List on read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class VIPEventTierRewardsConfig : ISerializable
{
	/// <summary>
	/// A new instance starts with an empty list, never null.
	/// </summary>
	public List<VIPEventTierRewardConf> items = new List<VIPEventTierRewardConf>();

	public VIPEventTierRewardsConfig()
	{
	}

	public VIPEventTierRewardsConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.items = new List<VIPEventTierRewardConf>(reader.ReadList<VIPEventTierRewardConf>());
	}

	public static VIPEventTierRewardsConfig LoadInstance()
	{
		return Utils.DeserializeObject<VIPEventTierRewardsConfig>("Assets/Configs/XML/VIPEventTierRewards.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}
