/*
 * Holds one notification entry with an id, a name id and a delay in whole seconds, read from XML
 * attributes and serialized in a fixed three-field order.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class LocalNotificationsData : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("id")]
	public string id;

	[XmlAttribute("nameId")]
	public string nameId;

	[XmlAttribute("delaySec")]
	public int delaySec;

	//Constructor----------------------------------------------------------
	public LocalNotificationsData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);

		id = reader.ReadString();
		nameId = reader.ReadString();
		// Read with ReadInt32 to match writer.Write(delaySec). No check here rejects zero or
		// negative delays.
		delaySec = reader.ReadInt32();
	}

	public LocalNotificationsData()
	{
	}

	//Methods--------------------------------------------------------------
	public LocalNotificationsData Clone()
	{
		// All three fields are immutable strings or an int, so the copy is independent of the
		// original.
		return (LocalNotificationsData)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(id);
		writer.Write(nameId);
		writer.Write(delaySec);
		writer.AddToInfo(info);
	}
}
