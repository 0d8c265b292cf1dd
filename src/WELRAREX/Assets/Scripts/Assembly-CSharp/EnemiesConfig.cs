/*
 * Holds the list of enemy settings loaded from the Enemies XML config. It also supports fast
 * binary serialization of that list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class EnemiesConfig : ISerializable
{
	public List<EnemySetting> items = new List<EnemySetting>();

	public EnemiesConfig()
	{
	}

	public EnemiesConfig(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationReader reader = FastSerializer.SerializationReader.GetReader(info);
		// Copies the items into a new List, so the field is a list that can be changed.
		items = new List<EnemySetting>(reader.ReadList<EnemySetting>());
	}

	public static EnemiesConfig LoadInstance()
	{
		return Utils.DeserializeObject<EnemiesConfig>("Assets/Configs/XML/Enemies.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(items);
		writer.AddToInfo(info);
	}
}
