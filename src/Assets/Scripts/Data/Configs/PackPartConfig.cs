/*
 * Wraps the PackPartData rows read from PackParts.xml by LoadInstance. The binary form writes the
 * whole list in one call and reads it back into a new List.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class PackPartConfig : ISerializable
{
	/// <summary>
	/// Starts as an empty list, so a config made with the default constructor has no entries rather
	/// than a null list.
	/// </summary>
	public List<PackPartData> items = new List<PackPartData>();

	public PackPartConfig()
	{
	}

	public PackPartConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.items = new List<PackPartData>(reader.ReadList<PackPartData>());
	}

	public static PackPartConfig LoadInstance()
	{
		return Utils.DeserializeObject<PackPartConfig>("Assets/Configs/XML/PackParts.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}
