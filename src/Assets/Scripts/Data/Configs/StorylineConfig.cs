/*
 * Container for the StorylineData rows in Storyline.xml, which LoadInstance deserializes. In
 * binary form the list is written by one call and read back into a new List<StorylineData> by the
 * serialization constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class StorylineConfig : ISerializable
{
	public List<StorylineData> items = new List<StorylineData>();

	public StorylineConfig()
	{
	}

	public StorylineConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.items = new List<StorylineData>(reader.ReadList<StorylineData>());
	}

	public static StorylineConfig LoadInstance()
	{
		// This class keeps nothing from the call, so holding on to and reusing the result is up to
		// the caller.
		return Utils.DeserializeObject<StorylineConfig>("Assets/Configs/XML/Storyline.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}
