/*
 * Holds the list of objective entries loaded from a fixed XML asset path, and serializes that list
 * as a single value through FastSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class Mission3DObjectivesConfig : ISerializable
{
	//Fields---------------------------------------------------------------
	public List<Mission3DObjectiveData> items = new List<Mission3DObjectiveData>();

	//Constructor----------------------------------------------------------
	public Mission3DObjectivesConfig()
	{
	}

	public Mission3DObjectivesConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);
		// Copies the deserialized entries into a new List, so the config owns its list instance.
		items = new List<Mission3DObjectiveData>(reader.ReadList<Mission3DObjectiveData>());
	}

	//Methods--------------------------------------------------------------
	public static Mission3DObjectivesConfig LoadInstance()
	{
		// Returns whatever Utils.DeserializeObject gives for the literal Mission3DObjectives.xml
		// path.
		return Utils.DeserializeObject<Mission3DObjectivesConfig>("Assets/Configs/XML/Mission3DObjectives.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(items);
		writer.AddToInfo(info);
	}
}
