/*
 * Container for the SuitData rows in SuitItems.xml, which LoadInstance deserializes. The list is
 * written in one call and rebuilt into a new List<SuitData> by the serialization constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class SuitConfig : ISerializable
{
	public List<SuitData> items = new List<SuitData>();

	public SuitConfig()
	{
	}

	public SuitConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.items = new List<SuitData>(reader.ReadList<SuitData>());
	}

	public static SuitConfig LoadInstance()
	{
		// The file is SuitItems.xml, whose name does not follow the class name.
		return Utils.DeserializeObject<SuitConfig>("Assets/Configs/XML/SuitItems.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}
