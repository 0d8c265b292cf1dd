/*
 * Holds the mission list and an int array, powerDeltas. They can be filled by XML deserialization
 * of the missions config asset. They can also be filled by the FastSerializer binary path, which
 * reads and writes the two fields in one fixed order: the array first, then the list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using FastSerializer;

[System.Serializable]
public class MissionsConfig : ISerializable
{
	
	[XmlArrayAttribute("powerDeltas")]
	public int[] powerDeltas;
	
	public List<MissionData> items = new List<MissionData>();
	
	public MissionsConfig()
	{
	}
		
	/// <summary>
	/// Binary deserialization constructor. It must read in exactly the order GetObjectData writes,
	/// or the list would be decoded from the array's bytes.
	/// </summary>
	public MissionsConfig(SerializationInfo info, StreamingContext context)
	{
		SerializationReader reader = SerializationReader.GetReader((System.Runtime.Serialization.SerializationInfo) info);			
		this.powerDeltas = reader.ReadArray<int>();			
		this.items = new List<MissionData>((System.Collections.Generic.IEnumerable<MissionData>) reader.ReadList<MissionData>());			
	}		
	
	/// <summary>
	/// Each call deserializes a new instance from the fixed XML asset path; nothing is cached here.
	/// </summary>
	public static MissionsConfig LoadInstance() {
		return Utils.DeserializeObject<MissionsConfig>("Assets/Configs/XML/Missions.xml");
	}
		
	public void GetObjectData(SerializationInfo info,StreamingContext context)
	{			
		SerializationWriter writer = SerializationWriter.GetWriter();
		writer.Write<int>(this.powerDeltas);			
		writer.Write<MissionData>(this.items);			
		writer.AddToInfo((System.Runtime.Serialization.SerializationInfo) info);
	}
}
