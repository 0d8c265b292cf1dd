/*
 * Container for the SpeakerData rows in Speakers.xml, which LoadInstance deserializes. The binary
 * form is the whole list written by one call, and the serialization constructor rebuilds it into a
 * new List<SpeakerData>.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
public class SpeakerConfig : ISerializable
{
	/// <summary>
	/// Initialized empty, so code reading items before any load sees zero entries, not null.
	/// </summary>
	public List<SpeakerData> items = new List<SpeakerData>();

	public SpeakerConfig()
	{
	}

	public SpeakerConfig(SerializationInfo info, StreamingContext context)
	{
		var reader = FastSerializer.SerializationReader.GetReader(info);
		this.items = new List<SpeakerData>(reader.ReadList<SpeakerData>());
	}

	public static SpeakerConfig LoadInstance()
	{
		return Utils.DeserializeObject<SpeakerConfig>("Assets/Configs/XML/Speakers.xml");
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FastSerializer.SerializationWriter writer = FastSerializer.SerializationWriter.GetWriter();
		writer.Write(this.items);
		writer.AddToInfo(info);
	}
}
