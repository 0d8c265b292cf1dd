/*
 * Holds one mission's objective setup read from XML: a mission id, a root name, and two string
 * arrays of targets and sitters. The four fields are serialized in a fixed order that the
 * serialization constructor repeats.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using FastSerializer;

[Serializable]
public class Mission3DObjectiveData : ISerializable
{
	//Fields---------------------------------------------------------------
	[XmlAttribute("missionId")]
	public string missionId;

	[XmlAttribute("rootName")]
	public string rootName;

	[XmlArray("targets")]
	public string[] targets;

	[XmlArray("sitters")]
	public string[] sitters;

	//Constructor----------------------------------------------------------
	public Mission3DObjectiveData(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader(info);

		missionId = reader.ReadString();
		rootName = reader.ReadString();
		// Two arrays of the same element type are read in a row. Swapping the writes of targets
		// and sitters without swapping these reads would silently exchange their contents.
		targets = reader.ReadArray<string>();
		sitters = reader.ReadArray<string>();
	}

	public Mission3DObjectiveData()
	{
	}

	//Methods--------------------------------------------------------------
	public Mission3DObjectiveData Clone()
	{
		// MemberwiseClone copies the array references, so the clone and the original share targets
		// and sitters. Editing an element through one shows in the other.
		return (Mission3DObjectiveData)MemberwiseClone();
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write(missionId);
		writer.Write(rootName);
		writer.Write(targets);
		writer.Write(sitters);
		writer.AddToInfo(info);
	}
}
