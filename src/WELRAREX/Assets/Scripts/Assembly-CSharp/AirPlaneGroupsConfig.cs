/*
 * Holds the list of airplane groups loaded from the AirPlaneGroups XML config. It also supports
 * fast binary serialization of that list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class AirPlaneGroupsConfig : ISerializable
{
	public List<AirPlaneGroup> items = new List<AirPlaneGroup>();

	public AirPlaneGroupsConfig()
	{
	}

	public AirPlaneGroupsConfig(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);
		// Copies the items into a new List, so the field is a list that can be changed.
		items = new List<AirPlaneGroup>(reader.ReadList<AirPlaneGroup>());
	}

	public static AirPlaneGroupsConfig LoadInstance()
	{
		return Utils.DeserializeObject<AirPlaneGroupsConfig>("Assets/Configs/XML/AirPlaneGroups.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(items);
		writer.AddToInfo(info);
	}
}
