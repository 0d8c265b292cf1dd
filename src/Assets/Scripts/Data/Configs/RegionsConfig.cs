/*
 * Container for the RegionData rows in Regions.xml, which LoadInstance deserializes. In binary
 * form the whole list is written in one call, and the serialization constructor copies what the
 * reader returns into a fresh List<RegionData>.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class RegionsConfig : ISerializable
{
	public List<RegionData> items = new List<RegionData>();

	public RegionsConfig()
	{
	}

	public RegionsConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		// Copies the reader's result into a new list that this config owns.
		this.items = new List<RegionData>(reader.ReadList<RegionData>());
	}

	public static RegionsConfig LoadInstance()
	{
		return Utils.DeserializeObject<RegionsConfig>("Assets/Configs/XML/Regions.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}
