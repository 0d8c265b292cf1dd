/*
 * Holds the list of purchase entries loaded from a fixed XML asset path, and serializes that whole
 * list as one value through FastSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class IAPConfig : ISerializable
{
	//Fields---------------------------------------------------------------
	public List<IAPData> items = new List<IAPData>();

	//Constructor----------------------------------------------------------
	public IAPConfig()
	{
	}

	public IAPConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		// Copies the deserialized entries into a new List, so this config owns its own list
		// instance.
		items = new List<IAPData>(reader.ReadList<IAPData>());
	}

	//Methods--------------------------------------------------------------
	public static IAPConfig LoadInstance()
	{
		// Returns whatever Utils.DeserializeObject produces for this literal path. Moving or
		// renaming the XML file means editing this string.
		return Utils.DeserializeObject<IAPConfig>("Assets/Configs/XML/IAPs.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(items);
		writer.AddToInfo(info);
	}
}
