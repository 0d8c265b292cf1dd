/*
 * Holds the list of mystery box shop entries loaded from a fixed XML asset path, and serializes
 * the list as one value through FastSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class MysteryBoxConfig : ISerializable
{
	//Fields---------------------------------------------------------------
	public List<MysteryBoxData> items = new List<MysteryBoxData>();

	//Constructor----------------------------------------------------------
	public MysteryBoxConfig()
	{
	}

	public MysteryBoxConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		// Wraps the deserialized entries in a new List owned by this config.
		items = new List<MysteryBoxData>(reader.ReadList<MysteryBoxData>());
	}

	//Methods--------------------------------------------------------------
	public static MysteryBoxConfig LoadInstance()
	{
		// Returns the result of Utils.DeserializeObject for the literal MysteryBoxes.xml path.
		return Utils.DeserializeObject<MysteryBoxConfig>("Assets/Configs/XML/MysteryBoxes.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(items);
		writer.AddToInfo(info);
	}
}
