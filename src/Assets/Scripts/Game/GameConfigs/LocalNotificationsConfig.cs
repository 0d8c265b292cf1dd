/*
 * Holds the list of notification entries loaded from a fixed XML asset path, and serializes the
 * whole list as one value through FastSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class LocalNotificationsConfig : ISerializable
{
	//Fields---------------------------------------------------------------
	public List<LocalNotificationsData> items = new List<LocalNotificationsData>();

	//Constructor----------------------------------------------------------
	public LocalNotificationsConfig()
	{
	}

	public LocalNotificationsConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		// Builds a new List from the deserialized entries, so the config owns its own list
		// instance.
		items = new List<LocalNotificationsData>(reader.ReadList<LocalNotificationsData>());
	}

	//Methods--------------------------------------------------------------
	public static LocalNotificationsConfig LoadInstance()
	{
		// Returns the result of Utils.DeserializeObject for this literal path. Moving the XML file
		// means changing the string.
		return Utils.DeserializeObject<LocalNotificationsConfig>("Assets/Configs/XML/LocalNotifications.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(items);
		writer.AddToInfo(info);
	}
}
