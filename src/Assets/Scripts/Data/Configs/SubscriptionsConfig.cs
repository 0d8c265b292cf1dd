/*
 * Container for the SubscriptionData rows in Subscriptions.xml, which LoadInstance deserializes.
 * The binary form writes the whole list in one call, and the serialization constructor copies it
 * into a new List<SubscriptionData>.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class SubscriptionsConfig : ISerializable
{
	public List<SubscriptionData> items = new List<SubscriptionData>();

	public SubscriptionsConfig()
	{
	}

	public SubscriptionsConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		// Wraps the reader's result in a new list, so this config owns its own collection.
		this.items = new List<SubscriptionData>(reader.ReadList<SubscriptionData>());
	}

	public static SubscriptionsConfig LoadInstance()
	{
		return Utils.DeserializeObject<SubscriptionsConfig>("Assets/Configs/XML/Subscriptions.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}
