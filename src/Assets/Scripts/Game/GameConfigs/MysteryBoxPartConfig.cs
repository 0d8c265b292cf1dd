/*
 * Holds a list of MysteryBoxPartData entries loaded from a fixed XML asset path, and serializes
 * that list as one value through FastSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class MysteryBoxPartConfig : ISerializable
{
	//Fields---------------------------------------------------------------
	public List<MysteryBoxPartData> items = new List<MysteryBoxPartData>();

	//Constructor----------------------------------------------------------
	public MysteryBoxPartConfig()
	{
	}

	public MysteryBoxPartConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		// Copies the deserialized entries into a new List, so the config owns its own list
		// instance.
		items = new List<MysteryBoxPartData>(reader.ReadList<MysteryBoxPartData>());
	}

	//Methods--------------------------------------------------------------
	public static MysteryBoxPartConfig LoadInstance()
	{
		// Returns the result of Utils.DeserializeObject for the literal MysteryBoxParts.xml path.
		// Moving the file means editing this string.
		return Utils.DeserializeObject<MysteryBoxPartConfig>("Assets/Configs/XML/MysteryBoxParts.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(items);
		writer.AddToInfo(info);
	}
}
